/*
 * Wraps a list of Ck4001TipoNotaFiscal entries for invoice cancellation.
 */
namespace MelveLin.DTO.Models.Fabrica.VW.Ck91
{
    public class CancelamentoNotaFiscalModel
    {
        public List<Ck4001TipoNotaFiscal> ListaCk4001 { get; set; }
    }
}
