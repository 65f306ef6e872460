/*
 * Fills a SelRegistro with column titles, key settings and a query listing the company's
 * CAC_LISTA_EVENTOS rows by event code, with several choices allowed and Selecionados copied into
 * fSelecionados.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Compartilhado
{
    public class SelRegistroListaEventosAcompanhamentoProvidencias
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }

        /// <summary>
        /// Empresa is an int, so interpolating it only adds digits to the SQL. The key column
        /// Código is the first of the two columns that the query returns.
        /// </summary>
        public static SelRegistro SelecionarListaEventos(SelRegistroListaEventosAcompanhamentoProvidencias pFiltro)
        {

            SelRegistro selReg = new SelRegistro();

            selReg.fChaveTipoString = false;
            selReg.fCampoChave = "Código";
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ",";

            selReg.Colunas = new string[2] { "Código", "Descrição" };

            string sCommandText = ""
                    + "SELECT EVENTO, DESCRICAO "
                    + "FROM CAC_LISTA_EVENTOS "
                    + $"WHERE EMPRESA = {pFiltro.Empresa} "
                    + "ORDER BY EVENTO ";

            selReg.fCommandText = sCommandText;
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = true;
            selReg.fSelecionados = pFiltro.Selecionados;

            return selReg;
        }
    }
}
