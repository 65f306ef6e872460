/*
 * Holds one stock item's quantity, discount, unit and adjusted values in double, an integer rate
 * and two single-character codes, one of them nullable.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class DadosAuxiliarModel
    {
        public int ItemEstoque { get; set; }
        public double Quantidade { get; set; }
        public double ValorDesconto { get; set; }
        public double ValorUnitario { get; set; }
        public double ValorAjustado { get; set; }
        public int AliquotaAPI { get; set; }
        public char? IPIVenda { get; set; }
        public char TipoServicoOS { get; set; }
    }
}
