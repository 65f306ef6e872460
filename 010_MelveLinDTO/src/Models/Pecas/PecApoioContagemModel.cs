/*
 * Support row for inventory counting: item, count sequence, client item id and a grouping
 * expression in plain and line-broken form.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecApoioContagemModel
    {
        public string DesItemEstoque { get; set; }
        public string GroupExpression { get; set; }
        public int IdClienteItensCws { get; set; }
        public string GroupExpressionLineBreak { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int ItemEstoque { get; set; }
        public int SeqContagem { get; set; }
    }
}
