/*
 * Holds the keys of one stock item entry, plus its new Quantidade, QtdComprometa and Comprometido
 * flag, as plain properties with no logic.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class AtualizaPecPecaBalcao
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int ItemEstoque { get; set; }
        public int NroLancamento { get; set; }
        public char? Comprometido { get; set; }
        public double Quantidade { get; set; }
        public double QtdComprometa { get; set; }
    }
}
