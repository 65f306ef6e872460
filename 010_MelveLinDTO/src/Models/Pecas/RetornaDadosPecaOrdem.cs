/*
 * Holds an item's Ordem, its quantities, and its Comprometido and Romaneio flags. EnvioPecaBalcao
 * inherits these fields and adds Empresa, Revenda and Contato.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RetornaDadosPecaOrdem
    {
        public int? Ordem { get; set; }
        public double Quantidade { get; set; }
        public double? QtdRomaneio { get; set; }
        public double? QtdComprometida { get; set; }
        public double QtdDisponivel { get; set; }
        public char? Comprometido { get; set; }
        public char? Romaneio { get; set; }
    }
}
