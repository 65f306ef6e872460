/*
 * Reads and maintains CAC_LISTA_EVENTOS, a list of events per EMPRESA, and builds a SelRegistro
 * selection dialog over it. Key values in the reads and the delete are interpolated into the SQL
 * text, while the insert and update bind named parameters from the model. Insert, update and
 * delete each write a change-log entry through FuncoesGerais after the statement, with operation
 * code I, A or E and a key of the form empresa-evento. Update and delete read the old row first so
 * the log can hold it.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class CacListaEventosModulo : BaseModulo
    {
        /// <summary>
        /// One FuncoesGerais per module instance, used only to write the change log.
        /// </summary>
        private readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Returns the events of one empresa ordered by EVENTO, converting the list from ObterLista
        /// into an array.
        /// </summary>
        public CacListaEventosModel[] GetListaEventos(int empresa)
        {
            var query = $@"SELECT EMPRESA AS empresa,
                                       EVENTO AS evento,
                                       DESCRICAO AS descricao
                                       FROM CAC_LISTA_EVENTOS
                                       WHERE EMPRESA = {empresa} ORDER BY EVENTO";
            return DbContext.ObterLista<CacListaEventosModel>(query).ToArray();
        }

        public void PostListaEventos(CacListaEventosModel listaEventos)
        {
            var insert = @"INSERT INTO CAC_LISTA_EVENTOS ( EMPRESA, EVENTO, DESCRICAO )
                                    VALUES ( :empresa, :evento, :descricao )";

            // The affected-row count is not checked, and the log entry passes the same model as
            // both the before and the after state.
            DbContext.Execute(insert, listaEventos);

            _funcoesGerais.GravaLogAlteracao(listaEventos.empresa, 1, "I", "CAC_LISTA_EVENTOS", $"{listaEventos.empresa}-{listaEventos.evento}", listaEventos, listaEventos);
        }

        /// <summary>
        /// Returns true when a row with this empresa and evento exists, judging by whether Obter
        /// returns a non-null model.
        /// </summary>
        public bool VerificaBanco(int empresa, int evento)
        {
            var query = $"{GetSelectString()} WHERE EMPRESA = {empresa} AND EVENTO = {evento}";
            return DbContext.Obter<CacListaEventosModel>(query) != null;
        }

        /// <summary>
        /// Shared column list for the lookups in this class; each caller appends its own WHERE
        /// clause.
        /// </summary>
        private static string GetSelectString()
        {
            return @"SELECT EMPRESA AS empresa,
                                       EVENTO AS evento,
                                       DESCRICAO AS descricao
                                       FROM CAC_LISTA_EVENTOS";
        }

        /// <summary>
        /// eventoUpdate is the current event number and model.evento the new one, so this method
        /// can renumber an event. The old row is read before the UPDATE so the log gets the values
        /// from before the change, but the log key uses the new evento. Example: empresa 1,
        /// eventoUpdate 4 and model.evento 9 reads row 4, renumbers it to 9 and logs key 1-9.
        /// </summary>
        public void PutListaEventos(CacListaEventosModel model, int eventoUpdate)
        {
            var valorOriginal = DbContext.Obter<CacListaEventosModel>($"{GetSelectString()} where EMPRESA = {model.empresa} and EVENTO = {eventoUpdate}");

            var update = $@"UPDATE CAC_LISTA_EVENTOS SET EVENTO = :evento,
                                                             DESCRICAO = :descricao
                                                             WHERE EMPRESA = :empresa
                                                             AND EVENTO = {eventoUpdate}";

            DbContext.Execute(update, model);

            _funcoesGerais.GravaLogAlteracao(model.empresa, 1, "A", "CAC_LISTA_EVENTOS", $"{model.empresa}-{model.evento}", valorOriginal, model);
        }

        public void DeleteListaEventos(int empresa, int evento)
        {
            var valorOriginal = DbContext.Obter<CacListaEventosModel>($"{GetSelectString()} where EMPRESA = {empresa} and EVENTO = {evento}");

            var delete = $@"DELETE FROM CAC_LISTA_EVENTOS WHERE EMPRESA = {empresa} AND EVENTO = {evento}";

            // Only the original row is logged, as both the before and the after state, because no
            // row remains after the delete.
            DbContext.Execute(delete);

            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "CAC_LISTA_EVENTOS", $"{empresa}-{evento}", valorOriginal, valorOriginal);
        }

        /// <summary>
        /// Configures a SelRegistro with fixed separators, key field and columns, picks the query
        /// by indice, then calls execute() and returns the object. indice 1 also filters by REVENDA
        /// and sorts by DESCRICAO under its own caption. indice 2 sorts by EVENTO and names the key
        /// field Evento, with Descrição as the description field. Any other value leaves
        /// fCommandText unassigned here.
        /// </summary>
        public SelRegistro SelRegistroEmpresaEventos(SelRegistroEventos pFiltro, int indice = 0, bool MutiplaEscolha = true)
        {
            SelRegistro selRegistro = new SelRegistro();
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Código";
            selRegistro.fCampoDescricao = "";
            selRegistro.fCaption = "Seleção de Lista de Eventos";
            selRegistro.Colunas = new[] { "Código", "Descrição" };
            switch (indice)
            {
                case 0:
                    selRegistro.fCommandText = $@"Select EVENTO, DESCRICAO from CAC_LISTA_EVENTOS
                    where EMPRESA = {pFiltro.Empresa}
                    order by EVENTO";
                    break;
                case 1:

                    selRegistro.fCaption = "Seleção de Eventos";
                    selRegistro.fCommandText = $@"Select EVENTO, DESCRICAO from CAC_LISTA_EVENTOS
                    where EMPRESA = {pFiltro.Empresa}
                       and REVENDA = {pFiltro.Revenda}
                    order by DESCRICAO";
                    break;

                case 2:
                    selRegistro.fCommandText = $@"Select EVENTO, DESCRICAO from CAC_LISTA_EVENTOS
                    where EMPRESA = {pFiltro.Empresa}
                    order by EVENTO";

                    selRegistro.fCampoDescricao = "Descrição";
                    selRegistro.fCampoChave = "Evento";
                    selRegistro.Colunas = new[] { "Evento", "Descrição" };
                    break;

            }

            // fIndice is reset to 0 whatever indice was passed, and the preselected items come in
            // through pFiltro.Selecionados.
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = MutiplaEscolha;
            selRegistro.fSelecionados = pFiltro.Selecionados;
            selRegistro.execute();
            return selRegistro;
        }
    }
}
