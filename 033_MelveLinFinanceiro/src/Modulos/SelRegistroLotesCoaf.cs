/*
 * Builds and executes a selector over every FIN_COAF lot, with no filter and no separator,
 * key-type or choice settings.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Financeiro.Modulos
{
    public class SelRegistroLotesCoaf
    {
        public SelRegistro SelRegistroCoafLotes()
        {
            SelRegistro sel = new SelRegistro();
            sel.Colunas = new[] { "Lote" };
            sel.fCampoChave = "Lote";
            // There is no DISTINCT, so a lot number repeats once per row that carries it.
            sel.fCommandText = "SELECT fc.LOTE NumeroDoLote FROM FIN_COAF fc";
            sel.execute();
            return sel;
        }

    }
}
