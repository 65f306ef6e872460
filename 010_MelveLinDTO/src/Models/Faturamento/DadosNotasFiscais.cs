/*
 * Extends FatMovimentoCapaModel with a Status text and a nullable double TotNotaFiscal.
 */
using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.Faturamento
{
    public class DadosNotasFiscais : FatMovimentoCapaModel
    {
        public string Status { get; set; }
        public double? TotNotaFiscal { get; set; }
    }
}
