/*
 * Fills a SelRegistro for choosing traffic subtypes, limited to the company and to the origin
 * codes in OrigemTrafego. Several choices are allowed, and Selecionados is copied into
 * fSelecionados.
 */
using System.Text.RegularExpressions;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.CRM.Compartilhado
{
    public class SelRegistroSubtipoTrafegoAcompanhamentoProvidencias
    {
        public int Empresa { get; set; }
        public string OrigemTrafego { get; set; }
        public string Selecionados { get; set; }

        public static SelRegistro SelecionarSubtipoTrafego(SelRegistroSubtipoTrafegoAcompanhamentoProvidencias pFiltro)
        {

            SelRegistro selReg = new SelRegistro();

            selReg.fChaveTipoString = false;
            // The two-part key Origem;Subtipo mirrors the CAC.ORIGEM_TRAFEGO;CAC.SUBTIPO_TRAFEGO
            // pair used by the providência search.
            selReg.fCampoChave = "Origem;Subtipo";
            selReg.fSeparadorCampo = ".";
            selReg.fSeparadorRegistro = ",";

            selReg.Colunas = new string[3] { "Origem", "Subtipo", "Descrição" };

            // Same filter as ApenasCodigos: only digits, commas, hyphens and whitespace survive,
            // and a null OrigemTrafego becomes "".
            string origemTrafego = Regex.Replace(pFiltro.OrigemTrafego ?? "", @"[^0-9,\-\s]", "");

            string sCommandText = ""
                    + "SELECT ORIGEM_TRAFEGO, SUBTIPO, DES_SUBTIPO "
                    + "FROM CAC_SUBTIPO_TRAFEGO "
                    + $"WHERE EMPRESA = {pFiltro.Empresa} "
                    + $"AND ORIGEM_TRAFEGO IN({origemTrafego}) "
                    + "ORDER BY ORIGEM_TRAFEGO, SUBTIPO ";

            selReg.fCommandText = sCommandText;
            selReg.fIndice = 0;
            selReg.fMultiplaEscolha = true;
            selReg.fSelecionados = pFiltro.Selecionados;

            return selReg;
        }
    }
}
