/*
 * Request to save retained ICMS totals for an item in a month: Mes and Ano as strings, integer
 * company, dealer, value and base, a string item, and two confirmation flags, one for changing and
 * one for inserting.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class SalvarICMSRetidoTotalRequestModel
    {
        public string Mes { get; set; }
        public string Ano { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string ItemEstoque { get; set; }
        public int ValorICMSRetido { get; set; }
        public int BaseICMSRetidoTotal { get; set; }
        public bool PerguntaConfirmaAlteracaoIcmsRetido { get; set; }
        public bool PerguntaConfirmaInclusaoIcmsRetido { get; set; }
    }
}
