/*
 * Selection request for payment conditions: company, dealer, a NovoUsado char and a Selecionados
 * string.
 */
namespace MelveLin.DTO.Models.Geral.Request
{
    public class SelRegistroFatCondicaoPagamentoPropostaFinanceiraModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public char NovoUsado { get; set; }
        public string Selecionados { get; set; }
    }
}
