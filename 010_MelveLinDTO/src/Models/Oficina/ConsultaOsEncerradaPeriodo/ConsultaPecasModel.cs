/*
 * One part line: a double Quantidade with nullable PrecoVenda and ItemEstoque, which stay null
 * when absent.
 */
namespace MelveLin.DTO.Models.Oficina.ConsultaOsEncerradaPeriodo
{
    public class ConsultaPecasModel
    {
        public double Quantidade { get; set; }
        public decimal? PrecoVenda { get; set; }
        public int? ItemEstoque { get; set; }
    }
}
