/*
 * Configures a SelRegistro window over LANRERIA_STATUS_LEAD, keyed by the numeric STATUS_LEAD and
 * showing its LANRERIA description. It seeds the window with pFiltro.Selecionados, runs it and
 * returns it to the caller.
 */
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Fabrica.Ralretor.Modulo
{
    /// <summary>
    /// Builds the lead status picker from LANRERIA_STATUS_LEAD.
    /// </summary>
    public class LanreriaStatusLeadModulo
    {
        public SelRegistro SelRegistroLeadsLANRERIA(SelRegistroLeadsLANRERIA pFiltro, bool MutiplaEscolha = true)
        {
            var window = new SelRegistro();

            window.fSeparadorCampo = ".";
            window.fSeparadorRegistro = ",";
            window.fChaveTipoString = false;
            window.fCampoChave = "Status";
            window.fCampoDescricao = "";
            window.Colunas = new string[] { "Status", "Descrição" };
            window.fCommandText = "select STATUS_LEAD as Status, DESCRICAO_LANRERIA as Descrição from LANRERIA_STATUS_LEAD";
            window.fIndice = 0;
            // Multiple choice is on unless the caller passes false. The window returned is the
            // same object after execute() has run, for the caller to read.
            window.fMultiplaEscolha = MutiplaEscolha;
            window.fSelecionados = pFiltro.Selecionados;

            window.execute();

            return window;
        }
    }
}
