/*
 * Bundles the inputs of one fulfillment call for a note: the header and customer models from the
 * billing and general namespaces, the raw XML text, and two free-text item settings that are
 * parsed by whoever reads them.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Fulfillment
{
    public class NotaFiscalFulfillmentRequest
    {
        public FatMovimentoCapaDadosModel CapaNotaFiscal { get; set; }
        public FatClienteModel ClienteNotaFiscal { get; set; }
        public string XmlNotaFiscal { get; set; }
        public string CampoQuantidadeMovimentacaoItem { get; set; }
        public string OpcaoSetorMovimetacaoItem { get; set; }
    }
}
