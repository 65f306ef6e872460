/*
 * Groups a user name, a MovimentacaoFinanceiraConsultaModel result and a header model into one
 * object.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class MovimentacaoFinanceiraImpParamModel
    {
        public string NomeUsuario { get; set; }
        public MovimentacaoFinanceiraConsultaModel Consulta { get; set; }
        public MovimentacaoFinanceiraCabecalhoModel Cabecalho { get; set; }
    }
}
