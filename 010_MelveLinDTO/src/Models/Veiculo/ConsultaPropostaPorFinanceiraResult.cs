/*
 * Carries one row of a proposals-by-finance-company lookup: note, proposal, client, seller and
 * finance-company fields with their amounts. All are plain settable properties with no checks. The
 * one computed member, EmpresaRevenda, joins two of them.
 */
using MelveLin.DTO.Models.Veiculo;
namespace MelveLin.DTO.Models.Veiculo
{
    public class ConsultaPropostaPorFinanceiraResult
    {
        public int Empresa { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public int Proposta { get; set; }
        public string NotaSaida { get; set; }
        public string Veiculo { get; set; }
        public DateTime DtaEntradaSaida { get; set; }
        public DateTime DtaDocumento { get; set; }
        public int Revenda { get; set; }
        public decimal TotNotaFiscal { get; set; }
        public string NomeDepartamento { get; set; }
        public string DesCaixa { get; set; }
        public string NomeCliente { get; set; }
        public string Cliente { get; set; }
        public string NomeVendedor { get; set; }
        public string NomeFinanceira { get; set; }
        public decimal ValFinanciado { get; set; }
        public int Financeira { get; set; }
        public string Quebra { get; set; }
        public string TotalNota { get; set; }
        /// <summary>
        /// RetornoF, PlusF, SeguroF and TacF are strings, while Retorno, Plus, Tac and Seguro are
        /// decimals; nothing in this class derives one from the other, so each must be set on its
        /// own.
        /// </summary>
        public string RetornoF { get; set; }
        public string PlusF { get; set; }
        public string SeguroF { get; set; }
        public string TacF { get; set; }
        public string ValOperacao { get; set; }
        public decimal Retorno { get; set; }
        public decimal Plus { get; set; }
        public decimal Tac { get; set; }
        public decimal Seguro { get; set; }
        public int TotalPropostas { get; set; }
        /// <summary>
        /// Built on each read from the current Empresa and Revenda and never stored: Empresa 12 and
        /// Revenda 3 give "12/3".
        /// </summary>
        public string EmpresaRevenda => $"{Empresa}/{Revenda}";
    }
}
