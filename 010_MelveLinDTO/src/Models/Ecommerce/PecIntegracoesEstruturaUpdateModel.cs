/*
 * Pairs the replacement integration values with the key of the row to update.
 */
namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesEstruturaUpdateModel
    {
        public PecIntegracoesModel NovosDadosRegistro { get; set; }
        public PecIntegracoesBaseModel IdentificadorRegistro { get; set; }
    }
}
