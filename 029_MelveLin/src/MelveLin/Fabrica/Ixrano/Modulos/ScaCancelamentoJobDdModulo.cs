/*
 * Maintains SCA_CANCELAMENTO_JOB_DD, whose rows pair a JOBID_OLD with a JOBID_NEW and carry an
 * ID_CANCELA_DD value, the same column name that keys SCA_CANCELAMENTO_DD. Rows can be listed,
 * fetched by their own key or by either job id, inserted, fully rewritten, or deleted, or they can
 * have only the new job id and event time refreshed. PossuiJobIdAntigo tells whether an old job id
 * is already recorded. Every method forwards the optional transaction to the DbContext without
 * committing it, and the write methods other than the insert wrap failures in a BeltaroException.
 */
using System;
using System.Collections.Generic;
using System.Data;

using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaCancelamentoJobDdModulo : BaseModulo
    {
        // Construtores
        public ScaCancelamentoJobDdModulo() : this(null) { }
        public ScaCancelamentoJobDdModulo(IMelveLinDbContext dbContext) : base(dbContext) { }


        #region[Métodos públicos]
        public List<ScaCancelamentoJobDdModel> ObterListaScaCancelamentoJobDd(IDbTransaction transaction = null)
        {
            var sqlStmt = @"SELECT 
						ID_CANCELA_JOB_DD IdCancelaJobDd,
						ID_CANCELA_DD IdCancelaDd,
						JOBID_OLD JobidOld,
						JOBID_NEW JobidNew,
						DTA_EVENTO DtaEvento
					FROM SCA_CANCELAMENTO_JOB_DD";

            // An empty anonymous object is passed as the parameter set because the statement has
            // no placeholders; all rows come back.
            return this.DbContext.ObterLista<ScaCancelamentoJobDdModel>(sqlStmt, new { }, transaction);
        }

        public ScaCancelamentoJobDdModel ObterRegistroScaCancelamentoJobDd(ScaCancelamentoJobDdBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sqlStmt = @"SELECT 
						ID_CANCELA_JOB_DD IdCancelaJobDd,
						ID_CANCELA_DD IdCancelaDd,
						JOBID_OLD JobidOld,
						JOBID_NEW JobidNew,
						DTA_EVENTO DtaEvento
					FROM SCA_CANCELAMENTO_JOB_DD 
					WHERE 
						ID_CANCELA_JOB_DD = :IdCancelaJobDd";

            // Only the IdCancelaJobDd property of the identifier is read, through the
            // :IdCancelaJobDd placeholder.
            return this.DbContext.Obter<ScaCancelamentoJobDdModel>(sqlStmt, identificadorRegistro, transaction);
        }

        public ScaCancelamentoJobDdModel ObterRegistroScaCancelamentoJobDdPorJobId(string jobidOld, IDbTransaction transaction = null)
        {
            var sqlStmt = @"SELECT ID_CANCELA_JOB_DD IdCancelaJobDd,
						       ID_CANCELA_DD IdCancelaDd,
						       JOBID_OLD JobidOld,
						       JOBID_NEW JobidNew,
						       DTA_EVENTO DtaEvento
					      FROM SCA_CANCELAMENTO_JOB_DD 
					     WHERE JOBID_OLD = :JobidOld";

            // Matches on JOBID_OLD alone, with no restriction by ID_CANCELA_DD.
            return this.DbContext.Obter<ScaCancelamentoJobDdModel>(sqlStmt, new { JobidOld = jobidOld }, transaction);
        }

        public String CriaRegistroScaCancelamentoJobDd(ScaCancelamentoJobDdModel registro, IDbTransaction transaction = null)
        {
            // All five columns, the key included, come from registro, so the caller must set
            // ID_CANCELA_JOB_DD. Failures from this insert are not wrapped.
            var sqlStmt = @"INSERT INTO SCA_CANCELAMENTO_JOB_DD (
					ID_CANCELA_JOB_DD,
					ID_CANCELA_DD,
					JOBID_OLD,
					JOBID_NEW,
					DTA_EVENTO)
					VALUES (
					:IdCancelaJobDd,
					:IdCancelaDd,
					:JobidOld,
					:JobidNew,
					:DtaEvento)";


            var linhasAfetadas = this.DbContext.Execute(sqlStmt, registro, transaction);
            return linhasAfetadas > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }

        public String AlteraRegistroScaCancelamentoJobDd(ScaCancelamentoJobDdModel registro, ScaCancelamentoJobDdBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key itself can be rewritten here because the WHERE reads
            // :OriginalIdCancelaJobDd, which the update model built from registro and the
            // identifier has to provide.
            var sqlStmt = @"UPDATE SCA_CANCELAMENTO_JOB_DD SET 
						ID_CANCELA_JOB_DD = :IdCancelaJobDd,
						ID_CANCELA_DD = :IdCancelaDd,
						JOBID_OLD = :JobidOld,
						JOBID_NEW = :JobidNew,
						DTA_EVENTO = :DtaEvento
					WHERE
						ID_CANCELA_JOB_DD = :OriginalIdCancelaJobDd";

            try
            {
                var linhasAfetadas = this.DbContext.Execute(sqlStmt, new ScaCancelamentoJobDdUpdateModel(registro, identificadorRegistro), transaction);
                return linhasAfetadas > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CANCELAMENTO_JOB_DD'. " +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }
        }

		public string AtualizaJobIdNew(long idCancelaJobDd, string jobidNew, IDbTransaction transaction = null)
        {
            // Changes only JOBID_NEW and DTA_EVENTO, leaving ID_CANCELA_DD and JOBID_OLD as they
            // were.
            var sqlStmt = @"UPDATE SCA_CANCELAMENTO_JOB_DD SET JOBID_NEW = :JobidNew,
						                                       DTA_EVENTO = :DtaEvento
					     WHERE ID_CANCELA_JOB_DD = :IdCancelaJobDd";

            try
            {
                // DTA_EVENTO is stamped with the local clock at call time rather than with a value
                // from the caller.
                var linhasAfetadas = this.DbContext.Execute(sqlStmt, new { JobidNew = jobidNew, DtaEvento = DateTime.Now, IdCancelaJobDd = idCancelaJobDd }, transaction);
                return linhasAfetadas > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CANCELAMENTO_JOB_DD'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }

		}

        public String ExcluiRegistroScaCancelamentoJobDd(Int64 IdCancelaJobDd, IDbTransaction transaction = null)
        {
            var sqlStmt = @"DELETE FROM SCA_CANCELAMENTO_JOB_DD WHERE ID_CANCELA_JOB_DD = :IdCancelaJobDd";

            try
            {
                // A model with only IdCancelaJobDd set is enough, since the DELETE reads just that
                // placeholder. A count of 1 produces "1 registro(s) excluído(s) com sucesso".
                int linhasAfetadas = this.DbContext.Execute(sqlStmt, new ScaCancelamentoJobDdModel { IdCancelaJobDd = IdCancelaJobDd }, transaction);
                return linhasAfetadas > 0 ? linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Unlike the updates, this uses the single-argument BeltaroException constructor
                // and adds no hint text.
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_CANCELAMENTO_JOB_DD'." + ex.ToString());
            }
        }

        public bool PossuiJobIdAntigo(string jobidOld, IDbTransaction transaction = null)
        {
            var sqlStmt = @"SELECT JOBID_OLD 
                        FROM SCA_CANCELAMENTO_JOB_DD
                        WHERE JOBID_OLD = :jobidOld";

            // The anonymous member takes the parameter's own name, jobidOld, which is why the
            // placeholder is the lowercase :jobidOld.
            var resultado = this.DbContext.ObterScalar<string>(sqlStmt, new { jobidOld }, transaction);

            // The result is true only when the scalar read back equals the argument by string
            // equality. Any other result gives false, including a null result for a non-null
            // argument, and two nulls compare equal.
            return jobidOld == resultado;
        }

        /// <summary>
        /// Obtém o registro de JOB de Cancelamento DD pelo JobId gerado no processo (workorder new).
        /// </summary>
        /// <param name="jobidNew">JobId novo gerado no processo</param>
        /// <param name="transaction">Transação opcional</param>
        /// <returns>Registro encontrado ou null caso não exista</returns>
        public ScaCancelamentoJobDdModel ObterRegistroScaCancelamentoJobDdPorJobIdNew(string jobidNew, IDbTransaction transaction = null)
        {
            // Reverse of ObterRegistroScaCancelamentoJobDdPorJobId, matching on JOBID_NEW alone.
            var sqlStmt = @"SELECT ID_CANCELA_JOB_DD IdCancelaJobDd,
						       ID_CANCELA_DD IdCancelaDd,
						       JOBID_OLD JobidOld,
						       JOBID_NEW JobidNew,
						       DTA_EVENTO DtaEvento
					      FROM SCA_CANCELAMENTO_JOB_DD 
					     WHERE JOBID_NEW = :JobidNew";

            return this.DbContext.Obter<ScaCancelamentoJobDdModel>(sqlStmt, new { JobidNew = jobidNew }, transaction);
        }

        #endregion
    }

}
