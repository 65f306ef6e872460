/*
 * Reads and writes rows of SCA_CANCELAMENTO_PART_DD, each keyed by ID_CANCELA_PART_DD and holding
 * ID_CANCELA_JOB_DD, an old and a new part id, and an event date. Every method hands its SQL and a
 * parameter object to DbContext, which binds the :Name placeholders to properties of the same
 * name, and passes the optional transaction straight through so a caller can group several calls.
 * The write methods turn the affected-row count into a Portuguese status message instead of
 * returning the count. The update and delete methods also wrap any failure in a BeltaroException
 * carrying the original exception text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    #region DataEntry

    public class ScaCancelamentoPartDdModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the context constructor with null, so the choice of context is left to
        /// BaseModulo.
        /// </summary>
        public ScaCancelamentoPartDdModulo()
            : this(null)
        {
        }

        public ScaCancelamentoPartDdModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        #region RetornaDadosTabela

        /// <summary>
        /// Obter Lista [Lista] SCA_CANCELAMENTO_PART_DD
        /// </summary>
        public List<ScaCancelamentoPartDdModel> ObterListaScaCancelamentoPartDd(IDbTransaction transaction = null)
        {
            #region Query

            // Each column is aliased to a model property name so ObterLista can map rows by name;
            // there is no WHERE, so the whole table is returned.
            string sql = @"SELECT 
						ID_CANCELA_PART_DD IdCancelaPartDd,
						ID_CANCELA_JOB_DD IdCancelaJobDd,
						PARTID_OLD PartidOld,
						PARTID_NEW PartidNew,
						DTA_EVENTO DtaEvento
					FROM SCA_CANCELAMENTO_PART_DD";

            #endregion Query

            // There are no placeholders, so an empty anonymous object is enough as the parameter
            // source.
            return DbContext.ObterLista<ScaCancelamentoPartDdModel>(sql, new { }, transaction);
        }

        /// <summary>
        /// Obter Registro [Select] SCA_CANCELAMENTO_PART_DD
        /// </summary>
        public ScaCancelamentoPartDdModel ObterRegistroScaCancelamentoPartDd(ScaCancelamentoPartDdBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            #region Query

            string sql = @"SELECT 
						ID_CANCELA_PART_DD IdCancelaPartDd,
						ID_CANCELA_JOB_DD IdCancelaJobDd,
						PARTID_OLD PartidOld,
						PARTID_NEW PartidNew,
						DTA_EVENTO DtaEvento
					FROM SCA_CANCELAMENTO_PART_DD 
					WHERE 
						ID_CANCELA_PART_DD = :IdCancelaPartDd";

            #endregion Query

            // identificadorRegistro supplies :IdCancelaPartDd through its property of the same
            // name.
            return DbContext.Obter<ScaCancelamentoPartDdModel>(sql, identificadorRegistro, transaction);

        }

        /// <summary>
        /// Looks the row up by PARTID_OLD instead of by key; the anonymous property name PartidOld
        /// must match the :PartidOld placeholder.
        /// </summary>
        public ScaCancelamentoPartDdModel ObterRegistroScaCancelamentoPartDdPorPartId(string partidOld, IDbTransaction transaction = null)
        {
            #region Query
            string sql = @"SELECT ID_CANCELA_PART_DD IdCancelaPartDd,
						       ID_CANCELA_JOB_DD IdCancelaJobDd,
						       PARTID_OLD PartidOld,
						       PARTID_NEW PartidNew,
						       DTA_EVENTO DtaEvento
					      FROM SCA_CANCELAMENTO_PART_DD 
					     WHERE PARTID_OLD = :PartidOld";
            #endregion Query

            return DbContext.Obter<ScaCancelamentoPartDdModel>(sql, new { PartidOld = partidOld }, transaction);
        }

        #endregion RetornaDadosTabela
        #region CriaRegistro

        /// <summary>
        /// Cria Registro [Insert/Create] SCA_CANCELAMENTO_PART_DD
        /// </summary>
        public string CriaRegistroScaCancelamentoPartDd(ScaCancelamentoPartDdModel registro, IDbTransaction transaction = null)
        {
            #region Query

            // All five values come from registro, including the key, so the caller must set
            // IdCancelaPartDd before inserting.
            string sql = @"INSERT INTO SCA_CANCELAMENTO_PART_DD (
					ID_CANCELA_PART_DD,
					ID_CANCELA_JOB_DD,
					PARTID_OLD,
					PARTID_NEW,
					DTA_EVENTO)
					VALUES (
					:IdCancelaPartDd,
					:IdCancelaJobDd,
					:PartidOld,
					:PartidNew,
					:DtaEvento)";

            #endregion Query

            // An insert that affects no row gives the "nothing saved" message rather than an
            // exception.
            if (DbContext.Execute(sql, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }

            return "Nenhum registro foi gravado";
        }
        #endregion CriaRegistro

        #region AlteraRegistro

        /// <summary>
        /// Atualiza Registro [Update/Edit] SCA_CANCELAMENTO_PART_DD
        /// </summary>
        public string AlteraRegistroScaCancelamentoPartDd(ScaCancelamentoPartDdModel registro, ScaCancelamentoPartDdBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            #region Query

            // SET may rewrite the key itself, while WHERE matches :OriginalIdCancelaPartDd.
            // ScaCancelamentoPartDdUpdateModel combines registro and identificadorRegistro so that
            // the new values and the original key are bound in one parameter object.
            string sql = @"UPDATE SCA_CANCELAMENTO_PART_DD SET 
						ID_CANCELA_PART_DD = :IdCancelaPartDd,
						ID_CANCELA_JOB_DD = :IdCancelaJobDd,
						PARTID_OLD = :PartidOld,
						PARTID_NEW = :PartidNew,
						DTA_EVENTO = :DtaEvento
					WHERE
						ID_CANCELA_PART_DD = :OriginalIdCancelaPartDd";

            #endregion Query
            try
            {
                if (DbContext.Execute(sql, new ScaCancelamentoPartDdUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // The original exception text is appended directly after the fixed message, with
                // no separator between them.
                throw new ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'SCA_CANCELAMENTO_PART_DD'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Changes only PARTID_NEW and stamps DTA_EVENTO with the application's local DateTime.Now.
        /// Every other column keeps its value.
        /// </summary>
        public string AtualizaPartIdNew(long idCancelaPartDd, string partidNew, IDbTransaction transaction = null)
        {
            #region Query
            string sql = @"UPDATE SCA_CANCELAMENTO_PART_DD SET PARTID_NEW = :PartidNew,
						                                    DTA_EVENTO = :DtaEvento
					     WHERE ID_CANCELA_PART_DD = :IdCancelaPartDd";
            #endregion Query

            try
            {
                if (DbContext.Execute(sql, new { PartidNew = partidNew, DtaEvento = DateTime.Now, IdCancelaPartDd = idCancelaPartDd }, transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }

                return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                throw new ExceptionManager.BeltaroException("Erro ao atualizar registro na tabela 'SCA_CANCELAMENTO_PART_DD'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }
        }
        #endregion AlteraRegistro
        #region ExcluiRegistro

        /// <summary>
        /// Exclui Registro [Delete/Remove] SCA_CANCELAMENTO_PART_DD
        /// </summary>
        public string ExcluiRegistroScaCancelamentoPartDd(long IdCancelaPartDd, IDbTransaction transaction = null)
        {
            #region Query

            string sql = @"DELETE FROM SCA_CANCELAMENTO_PART_DD WHERE ID_CANCELA_PART_DD = :IdCancelaPartDd";

            #endregion Query

            try
            {
                // A model with only IdCancelaPartDd set is enough, because the statement
                // references no other placeholder.
                int linhasAfetadas = DbContext.Execute(sql, new ScaCancelamentoPartDdModel { IdCancelaPartDd = IdCancelaPartDd }, transaction);

                // The message carries the row count, for example "1 registro(s) excluído(s) com
                // sucesso" when one row matches.
                if (linhasAfetadas > 0) return linhasAfetadas.ToString() + " registro(s) excluído(s) com sucesso";

                return "Nenhum registro foi excluído.";
            }
            catch (Exception erro)
            {
                throw new ExceptionManager.BeltaroException("Erro ao excluir registro na tabela 'SCA_CANCELAMENTO_PART_DD'." + erro.ToString());
            }
        }
        #endregion ExcluiRegistro

        public bool PossuiPartIdAntigo(string partidOld, IDbTransaction transaction = null)
        {
            #region Query
            string sql = @"SELECT PARTID_OLD
                        FROM SCA_CANCELAMENTO_PART_DD
                        WHERE PARTID_OLD = :PartidOld";
            #endregion Query

            // The scalar is the PARTID_OLD of a matching row. Comparing it with the input gives
            // true when a row with that old part id exists.
            return DbContext.ObterScalar<string>(sql, new { PartidOld = partidOld }, transaction) == partidOld;
        }
    }
    #endregion DataEntry
}
