/*
 * Fills a SelRegistro with column titles, key settings and a query listing the company's traffic
 * origins by code, with several choices allowed and Selecionados copied into fSelecionados.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Compartilhado
{
    public class SelRegistroOrigemTrafegoAcompanhamentoProvidencias
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }

        /// <summary>
        /// Leaves out origins flagged INATIVO_CONSULTAS = 'S'. Empresa is an int, so interpolating
        /// it only adds digits, and the key column Código is the first of the two returned columns.
        /// </summary>
        public static SelRegistro SelecionarOrigemTrafego(SelRegistroOrigemTrafegoAcompanhamentoProvidencias pFiltro)
        {

            SelRegistro selReg = new SelRegistro();

            selReg.fChaveTipoString = false;
            selReg.fCampoChave = "Código";
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ",";

            selReg.Colunas = new string[2] { "Código", "Descrição" };

            string sCommandText = ""
                    + "SELECT ORIGEM_TRAFEGO, DES_ORIGEM_TRAFEGO "
                    + "FROM CAC_ORIGEM_TRAFEGO "
                    + $"WHERE EMPRESA = {pFiltro.Empresa} "
                    + "AND INATIVO_CONSULTAS <> 'S' "
                    + "ORDER BY ORIGEM_TRAFEGO ";

            selReg.fCommandText = sCommandText;
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = true;
            selReg.fSelecionados = pFiltro.Selecionados;

            return selReg;
        }
    }
}
