/*
 * Pairs the new data of one FatNotasVendedorModel record with its identifying base values.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatNotasVendedorEstruturaUpdateModel
    {
        public FatNotasVendedorModel NovosDadosRegistro { get; set; }
        public FatNotasVendedorBaseModel IdentificadorRegistro { get; set; }
    }
}
