/*
 * Maintains SCA_CANCELAMENTO_LABOUR_DD, whose rows pair LABOURID_OLD with LABOURID_NEW and carry
 * ID_CANCELA_JOB_DD, the column name that keys SCA_CANCELAMENTO_JOB_DD. Rows can be listed,
 * fetched by key or by old labour id, inserted, rewritten, or deleted, or they can be given a new
 * labour id with a fresh event time. PossuiLabourIdAntigo checks whether an old labour id is
 * already stored. The optional transaction is forwarded to every DbContext call, and every write
 * except the insert converts failures to BeltaroException with the inner exception text appended.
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
    public class ScaCancelamentoLabourDdModulo : BaseModulo
    {
        // Construtores
        public ScaCancelamentoLabourDdModulo() : this(null) { }
        public ScaCancelamentoLabourDdModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #region[Métodos públicos]
        public List<ScaCancelamentoLabourDdModel> ObterListaScaCancelamentoLabourDd(IDbTransaction transaction = null)
        {
            var sqlStmt = @"SELECT 
						ID_CANCELA_LABOUR_DD IdCancelaLabourDd,
						ID_CANCELA_JOB_DD IdCancelaJobDd,
						LABOURID_OLD LabouridOld,
						LABOURID_NEW LabouridNew,
						DTA_EVENTO DtaEvento
					FROM SCA_CANCELAMENTO_LABOUR_DD";

            // An empty parameter object is passed because the statement has no placeholders; it
            // returns all rows.
            return this.DbContext.ObterLista<ScaCancelamentoLabourDdModel>(sqlStmt, new { }, transaction);
        }

        public ScaCancelamentoLabourDdModel ObterRegistroScaCancelamentoLabourDd(ScaCancelamentoLabourDdBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sqlStmt = @"SELECT 
						ID_CANCELA_LABOUR_DD IdCancelaLabourDd,
						ID_CANCELA_JOB_DD IdCancelaJobDd,
						LABOURID_OLD LabouridOld,
						LABOURID_NEW LabouridNew,
						DTA_EVENTO DtaEvento
					FROM SCA_CANCELAMENTO_LABOUR_DD 
					WHERE 
						ID_CANCELA_LABOUR_DD = :IdCancelaLabourDd";

            // The identifier contributes only IdCancelaLabourDd, through the :IdCancelaLabourDd
            // placeholder.
            return this.DbContext.Obter<ScaCancelamentoLabourDdModel>(sqlStmt, identificadorRegistro, transaction);
        }

        public ScaCancelamentoLabourDdModel ObterRegistroScaCancelamentoLabourDdPorLabourId(string labouridOld, IDbTransaction transaction = null)
        {
            var sqlStmt = @"SELECT ID_CANCELA_LABOUR_DD IdCancelaLabourDd,
						       ID_CANCELA_JOB_DD IdCancelaJobDd,
						       LABOURID_OLD LabouridOld,
						       LABOURID_NEW LabouridNew,
						       DTA_EVENTO DtaEvento
					      FROM SCA_CANCELAMENTO_LABOUR_DD 
					     WHERE LABOURID_OLD = :LabouridOld";

            // Matches on LABOURID_OLD alone; this class offers no lookup by LABOURID_NEW.
            return this.DbContext.Obter<ScaCancelamentoLabourDdModel>(sqlStmt, new { LabouridOld = labouridOld }, transaction);
        }

        public String CriaRegistroScaCancelamentoLabourDd(ScaCancelamentoLabourDdModel registro, IDbTransaction transaction = null)
        {
            // The insert takes the key from registro, so the caller must fill
            // ID_CANCELA_LABOUR_DD. Errors from this insert propagate unwrapped.
            var sqlStmt = @"INSERT INTO SCA_CANCELAMENTO_LABOUR_DD (
					ID_CANCELA_LABOUR_DD,
					ID_CANCELA_JOB_DD,
					LABOURID_OLD,
					LABOURID_NEW,
					DTA_EVENTO)
					VALUES (
					:IdCancelaLabourDd,
					:IdCancelaJobDd,
					:LabouridOld,
					:LabouridNew,
					:DtaEvento)";


            var linhasAfetadas = this.DbContext.Execute(sqlStmt, registro, transaction);
            return linhasAfetadas > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }

        public String AlteraRegistroScaCancelamentoLabourDd(ScaCancelamentoLabourDdModel registro, ScaCancelamentoLabourDdBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The key itself is in the SET list. The row is chosen by :OriginalIdCancelaLabourDd,
            // which the update model built from registro and identificadorRegistro has to provide.
            var sqlStmt = @"UPDATE SCA_CANCELAMENTO_LABOUR_DD SET 
						ID_CANCELA_LABOUR_DD = :IdCancelaLabourDd,
						ID_CANCELA_JOB_DD = :IdCancelaJobDd,
						LABOURID_OLD = :LabouridOld,
						LABOURID_NEW = :LabouridNew,
						DTA_EVENTO = :DtaEvento
					WHERE
						ID_CANCELA_LABOUR_DD = :OriginalIdCancelaLabourDd";

            try
            {
                var linhasAfetadas = this.DbContext.Execute(sqlStmt, new ScaCancelamentoLabourDdUpdateModel(registro, identificadorRegistro), transaction);
                return linhasAfetadas > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {

                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CANCELAMENTO_LABOUR_DD'. " +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }
        }


        public string AtualizaLabourIdNew(long idCancelaLabourDd, string labouridNew, IDbTransaction transaction = null)
        {
            // Changes only LABOURID_NEW and DTA_EVENTO, leaving ID_CANCELA_JOB_DD and LABOURID_OLD
            // unchanged.
            var sqlStmt = @"UPDATE SCA_CANCELAMENTO_LABOUR_DD SET LABOURID_NEW = :LabouridNew,
						                                          DTA_EVENTO = :DtaEvento
					     WHERE ID_CANCELA_LABOUR_DD = :IdCancelaLabourDd";

            try
            {
                // DTA_EVENTO takes DateTime.Now, the local time of the call, not a caller-supplied
                // value.
                var linhasAfetadas = this.DbContext.Execute(sqlStmt, new { LabouridNew = labouridNew, DtaEvento = DateTime.Now, IdCancelaLabourDd = idCancelaLabourDd }, transaction);
                return linhasAfetadas > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {

                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CANCELAMENTO_LABOUR_DD'. " +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }
        }


        public String ExcluiRegistroScaCancelamentoLabourDd(Int64 IdCancelaLabourDd, IDbTransaction transaction = null)
        {
            var sqlStmt = @"DELETE FROM SCA_CANCELAMENTO_LABOUR_DD WHERE ID_CANCELA_LABOUR_DD = :IdCancelaLabourDd";

            try
            {
                // Only IdCancelaLabourDd is set on the model because the DELETE reads no other
                // placeholder. One deleted row reports "1 registro(s) excluído(s) com sucesso".
                int linhasAfetadas = this.DbContext.Execute(sqlStmt, new ScaCancelamentoLabourDdModel { IdCancelaLabourDd = IdCancelaLabourDd }, transaction);
                return linhasAfetadas > 0 ? linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_CANCELAMENTO_LABOUR_DD'." + ex.ToString());
            }
            
        }

        public bool PossuiLabourIdAntigo(string labouridOld, IDbTransaction transaction = null)
        {
            var sqlStmt = @"SELECT LABOURID_OLD
                        FROM SCA_CANCELAMENTO_LABOUR_DD
                        WHERE LABOURID_OLD = :LabouridOld";

            // Here the anonymous property is named explicitly so that it matches the :LabouridOld
            // placeholder.
            var resultado = this.DbContext.ObterScalar<string>(sqlStmt, new { LabouridOld = labouridOld }, transaction);

            // String equality decides the result: a stored match returns true and any other scalar
            // returns false. A null argument returns true only when the scalar is also null.
            return labouridOld == resultado;
        }

        #endregion
    }

}
