/*
 * Decimal tax totals for closing a service order: IPI, withheld ISS, INSS and ICMS, ICMS as
 * discount, PCC, FCP ST and ValIrReinf.
 */
namespace MelveLin.DTO.Results.Oficina.OrdemServico
{
    public class DadosImpostosFechamentoOSResult
    {
        public decimal ValIpi { get; set; }
        public decimal ValIssRetido { get; set; } 
        public decimal ValIcmsComoDesconto { get; set; }
        public decimal ValInssRetido { get; set; }
        public decimal ValPcc { get; set; }
        public decimal ValFcpSt { get; set; }
        public decimal ValIcmsRetido { get; set; }
        public decimal ValIrReinf { get; set; }
    }
}
