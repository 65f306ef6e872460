/*
 * Builds the SelRegistro that lists the cargos of one empresa from CAC_CARGO for single selection.
 */
using System.Data;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;

namespace MelveLin.Modulos.Geral.Cadastro
{
    public class SelRegistroCargoModulo : BuscaSelRegistro
    {
        public DataSet dataSet { get; private set; }

        public int empresa { get; set; }
        /// <summary>
        /// The empresa given here is the only filter that SelRegistroListaCargos applies.
        /// </summary>
        public SelRegistroCargoModulo(int empresa)
        {
            this.empresa = empresa;
        }

        public static SelRegistro SelRegistroListaCargos(SelRegistroCargoModulo pFiltro)
        {
            SelRegistro retorno = new SelRegistro();

            retorno.fChaveTipoString = false;
            retorno.fCampoChave = "Código";
            retorno.fSeparadorCampo = ".";
            retorno.fSeparadorRegistro = ", ";
            // The empresa int is appended as plain digits, so empresa 3 gives "where EMPRESA = 3";
            // no ordering is requested.
            retorno.fCommandText = " select CARGO, "
                                 + "                     DES_CARGO "
                                 + "             from CAC_CARGO " 
                                 + " where EMPRESA = " + pFiltro.empresa;

            retorno.Colunas = new string[] { "Código", "Descrição" };
            retorno.fIndice = 0;
            // Only one cargo can be chosen, unlike the department list.
            retorno.fMultiplaEscolha = false;
            retorno.fSelecionados = pFiltro.Selecionados;

            return retorno;
        }
    }
}
