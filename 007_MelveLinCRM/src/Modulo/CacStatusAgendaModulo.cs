/*
 * Manages CAC_STATUS_AGENDA rows for a company through the inherited DbContext. Every insert,
 * update and delete is followed by a GravaLogAlteracao call with an operation letter (I, A or E),
 * the table name, a "company-status" key and before/after models. Update and delete read the
 * current row first so the log receives its prior state. GetSelectString supplies the shared
 * column list for every read.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class CacStatusAgendaModulo : BaseModulo
    {
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// Ends in a space so callers can append a where clause directly.
        /// </summary>
        static string GetSelectString()
        {
            return @"select EMPRESA AS Empresa,
                            STATUS_AGENDA AS StatusAgenda,
                            DES_STATUS_AGENDA AS DesStatusAgenda,
                            COR AS Cor,
                            TIPO AS Tipo,
                            ATIVO AS Ativo 
                       from CAC_STATUS_AGENDA ";
        }
        public List<CacStatusAgendaModel> GetStatusAgenda(int empresa)
        {
            // Filters by company and sorts by the status code.
            string sql = $@"{CacStatusAgendaModulo.GetSelectString()} where EMPRESA = {empresa} order by STATUS_AGENDA";
            return DbContext.ObterLista<CacStatusAgendaModel>(sql);
        }

        public void PostStatusAgenda(CacStatusAgendaModel statusAgenda)
        {
            string sql = @"insert into CAC_STATUS_AGENDA (EMPRESA, STATUS_AGENDA, DES_STATUS_AGENDA, COR, TIPO, ATIVO) values (:Empresa, :StatusAgenda, :DesStatusAgenda, :Cor, :Tipo, :Ativo)";
            DbContext.Execute(sql, statusAgenda);

            // For an insert there is no prior state, so the new model is logged as both before and
            // after.
            _funcoesGerais.GravaLogAlteracao(statusAgenda.Empresa, 1, "I", "CAC_STATUS_AGENDA", $"{statusAgenda.Empresa}-{statusAgenda.StatusAgenda}", statusAgenda, statusAgenda);
        }

        /// <summary>
        /// statusAgendaAntigo identifies the row to change, which lets the status code itself be
        /// renamed.
        /// </summary>
        public void PutStatusAgenda(CacStatusAgendaModel statusAgenda, int statusAgendaAntigo)
        {
            // Must run before the UPDATE, or the log would capture the new values instead of the
            // old ones.
            CacStatusAgendaModel statusAgendaEditar =
            DbContext.Obter<CacStatusAgendaModel>($@"{CacStatusAgendaModulo.GetSelectString()} where EMPRESA = {statusAgenda.Empresa} and STATUS_AGENDA = {statusAgendaAntigo}");

            string sql = $@"update CAC_STATUS_AGENDA set
                                   STATUS_AGENDA = :StatusAgenda,
                                   DES_STATUS_AGENDA = :DesStatusAgenda,
                                   COR = :Cor,
                                   TIPO = :Tipo,
                                   ATIVO = :Ativo where EMPRESA = :Empresa and STATUS_AGENDA = {statusAgendaAntigo}";

            DbContext.Execute(sql, statusAgenda);
            // The log key uses the new code. For example, moving status 3 to 7 in company 1 logs
            // "1-7" with the old row and the new model.
            _funcoesGerais.GravaLogAlteracao(statusAgenda.Empresa, 1, "A", "CAC_STATUS_AGENDA", $"{statusAgenda.Empresa}-{statusAgenda.StatusAgenda}", statusAgendaEditar, statusAgenda);
        }

        public void DeleteStatusAgenda(int empresa, int statusAgenda)
        {
            // Read before the DELETE because the row no longer exists afterward. The same object
            // is logged as both before and after.
            CacStatusAgendaModel statusAgendaExcluir = 
            DbContext.Obter<CacStatusAgendaModel>($@"{CacStatusAgendaModulo.GetSelectString()} where EMPRESA = {empresa} and STATUS_AGENDA = {statusAgenda}");

            string sql = $@"delete from CAC_STATUS_AGENDA where EMPRESA = {empresa} and STATUS_AGENDA = {statusAgenda}";

            DbContext.Execute(sql, statusAgenda);
            _funcoesGerais.GravaLogAlteracao(empresa, 1, "E", "CAC_STATUS_AGENDA", $"{empresa}-{statusAgenda}", statusAgendaExcluir, statusAgendaExcluir);
        }

        /// <summary>
        /// True when a row exists for the company and status pair, used as an existence check.
        /// </summary>
        public bool VerificaBanco(int empresa, int statusAgenda)
        {
            return DbContext.Obter<CacStatusAgendaModel>($"{CacStatusAgendaModulo.GetSelectString()} where EMPRESA = {empresa} and STATUS_AGENDA = {statusAgenda}") != null;
        }
    }
}
