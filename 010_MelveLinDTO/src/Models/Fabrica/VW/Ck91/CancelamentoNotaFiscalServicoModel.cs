/*
 * Wraps a list of Ck4001TipoOrdemServico entries for service cancellation.
 */
namespace MelveLin.DTO.Models.Fabrica.VW.Ck91
{
    public class CancelamentoNotaFiscalServicoModel
    {
        public List<Ck4001TipoOrdemServico> ListaCk4001 { get; set; }
    }
}
