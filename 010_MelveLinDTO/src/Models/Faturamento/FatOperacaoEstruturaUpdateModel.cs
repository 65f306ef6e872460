/*
 * Bundles new operation data with the key of the row being updated.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatOperacaoEstruturaUpdateModel
    {
        public FatOperacaoModel NovosDadosRegistro { get; set; }

        public FatOperacaoBaseModel IdentificadorRegistro { get; set; }
    }
}
