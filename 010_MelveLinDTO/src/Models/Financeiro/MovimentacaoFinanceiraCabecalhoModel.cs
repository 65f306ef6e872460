/*
 * Holds the header text of a financial movement report; every value, including the CNPJ/CPF and
 * the period, is kept as preformatted text.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class MovimentacaoFinanceiraCabecalhoModel
    {
        public string RazaoSocial { get; set; }
        public string Tipo { get; set; }
        public string Cliente { get; set; }
        public string CnpjCpf { get; set; }
        public string Periodo { get; set; }
    }
}
