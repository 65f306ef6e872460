/*
 * Builds a configured SelRegistro lookup over TOY_CLASSE_ESPECIAL for one empresa and revenda
 * pair. The constructor stores the pair, and the static SelRegistroClasseEspecial reads it from
 * the filter object it is given to assemble the query, headers and key settings, passing the
 * filter's Selecionados through.
 */
using System.Data;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class SelRegistroClasseEspecialModulo : Utils.CNPComponentes.BuscaSelRegistro
    {
        public DataSet dataSet { get; private set; }

        public int empresa { get; set; }
        public int revenda { get; set; }

        public SelRegistroClasseEspecialModulo(int empresa, int revenda)
        {
            this.empresa = empresa;
            this.revenda = revenda;
        }

        public static Utils.CNPComponentes.SelRegistro SelRegistroClasseEspecial(SelRegistroClasseEspecialModulo pFiltro, bool considerarAutomaticas)
        {
            // When considerarAutomaticas is false, the codes N1, N2 and N3 are left out; when it
            // is true, the fragment is empty and every code for the pair is listed.
            string filtroClasseEspecial = !considerarAutomaticas ?
                    "and CLASSE_ESPECIAL != 'N1' and CLASSE_ESPECIAL != 'N2' and CLASSE_ESPECIAL != 'N3'" :
                    "";

            Utils.CNPComponentes.SelRegistro selRegistro = new Utils.CNPComponentes.SelRegistro();
            selRegistro.fChaveTipoString = true;
            selRegistro.fCampoChave = "CLASSE_ESPECIAL";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ", ";
            selRegistro.fCommandText = @" select CLASSE_ESPECIAL,
                                     DES_CLASSE_ESPECIAL,
                                 FAZ_SUGESTAO
                                    from TOY_CLASSE_ESPECIAL 
                                    where EMPRESA = " + pFiltro.empresa + " and REVENDA = " + pFiltro.revenda + $" {filtroClasseEspecial}" +
                                    @" order by CLASSE_ESPECIAL";
            selRegistro.Colunas = new string[] { "Clase Especial", "Descrição", "Faz Sugestao" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            return selRegistro;
        }
    }
}
