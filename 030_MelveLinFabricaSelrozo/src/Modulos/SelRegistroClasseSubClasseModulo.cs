/*
 * Builds a single-choice SelRegistro lookup over TOY_CLASSE_SUBCLASSE, keyed by the string column
 * CLASSE_SUBCLASSE, for the empresa and revenda stored on the filter object passed to the static
 * SelRegistroClasseSubClasse. Unlike the special-class lookup, it has no optional filter and shows
 * two columns.
 */
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class SelRegistroClasseSubClasseModulo : Utils.CNPComponentes.BuscaSelRegistro
    {
        public DataSet dataSet { get; private set; }

        public int empresa { get; set; }
        public int revenda { get; set; }

        public SelRegistroClasseSubClasseModulo(int empresa, int revenda)
        {
            this.empresa = empresa;
            this.revenda = revenda;
        }

        public static Utils.CNPComponentes.SelRegistro SelRegistroClasseSubClasse(SelRegistroClasseSubClasseModulo pFiltro)
        {
            Utils.CNPComponentes.SelRegistro selRegistro = new Utils.CNPComponentes.SelRegistro();
            selRegistro.fChaveTipoString = true;
            selRegistro.fCampoChave = "CLASSE_SUBCLASSE";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ", ";
            selRegistro.fCommandText = @" select CLASSE_SUBCLASSE,
                                     FAZ_SUGESTAO
                                    from TOY_CLASSE_SUBCLASSE 
                                    where EMPRESA = " + pFiltro.empresa + " and REVENDA = " + pFiltro.revenda + "" +
                                @" order by CLASSE_SUBCLASSE";
            // The two headers match the two selected columns in order.
            selRegistro.Colunas = new string[] { "Clase SubClasse", "Faz Sugestao" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            return selRegistro;
        }
    }
}
