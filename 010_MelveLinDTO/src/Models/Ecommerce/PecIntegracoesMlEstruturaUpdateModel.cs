/*
 * Pairs the new Ml integration values with the key of the row to update.
 */
namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesMlEstruturaUpdateModel
    {
        public PecIntegracoesMlModel NovosDadosRegistro { get; set; }
        public PecIntegracoesMlBaseModel IdentificadorRegistro { get; set; }
    }
}
