/*
 * Holds base percentages for taxes, expenses and contribution margin. One subclass adds an
 * optional FormulaPadrao flag, and another adds TipoCusto and ConsiReposQtdZero flags.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiPrecoMinimo
    {
        public double PctImpostos { get; set; }
        public double PctDespesas { get; set; }
        public double MargemContrib { get; set; }
    }

    public class SelPecaPaiPrecoMinimoFormula : SelPecaPaiPrecoMinimo
    {

        public char? FormulaPadrao { get; set; }
    }

    public class SelPecaPaiPrecoMinimoExtend : SelPecaPaiPrecoMinimo
    {
        public char TipoCusto { get; set; }
        public char ConsiReposQtdZero { get; set; }
    }
}
