/*
 * Report request that bundles Ordenacao and Totalizacao options with the
 * ResumoVeiVendidosFIFiltroRequestModel filters, which may be null.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class RelatorioResumoVeiVendidosFIRequestModel
    {
        public string? Ordenacao { get; set; }
        public string? Totalizacao { get; set; }
        public ResumoVeiVendidosFIFiltroRequestModel? Filtros { get; set; }
    }
}
