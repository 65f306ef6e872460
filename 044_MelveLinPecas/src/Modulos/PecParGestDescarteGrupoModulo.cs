/*
 * Reads and writes the rows of PEC_PAR_GEST_DESCARTE_GRUPO. Each row links one
 * PEC_PAR_GEST_DESCARTE setting to a MARCA and GRUPO pair. Every method runs a single SQL
 * statement through DbContext with named ':' parameters. Each method takes an optional transaction
 * and passes it straight through, so a caller can group several calls. New IDs come from
 * FuncoesGerais just before the insert. Write methods report the outcome as a Portuguese message
 * string, and update and delete wrap database errors in BeltaroException.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Módulo para manipular registros na tabela 'PecParGestDescarteGrupo'
    /// </summary>
    public class PecParGestDescarteGrupoModulo : BaseModulo
    {
        #region Inicialização
        /// <summary>
        /// Helper built from this module's context in the constructor; it is used only to pick the
        /// next ID on insert.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// The parameterless form forwards a null context to the main constructor.
        /// </summary>
        public PecParGestDescarteGrupoModulo() : this(default(IMelveLinDbContext)) { }

        public PecParGestDescarteGrupoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // This runs after base(dbContext), so the helper gets the DbContext exposed by
            // BaseModulo.
            funcoesGerais = new MelveLin.Geral.FuncoesGerais(DbContext);
        }
        #endregion

        #region CRUD

        /// <summary>Recupera todos os registros da tabela 'PecParGestDescarteGrupo' </summary>
        public List<PecParGestDescarteGrupoModel> ObterListaPecParGestDescarteGrupo(System.Data.IDbTransaction transaction = null)
        {
            // Column aliases match the model property names so the mapper can fill
            // PecParGestDescarteGrupoModel. There is no filter, so every link of every setting is
            // returned.
            string strSQL = @"SELECT 
						ID Id,
						PEC_PAR_GEST_DESCARTE PecParGestDescarte,
						MARCA Marca,
						GRUPO Grupo
					FROM PEC_PAR_GEST_DESCARTE_GRUPO";
            return DbContext.ObterLista<PecParGestDescarteGrupoModel>(strSQL, new { }, transaction);
        }

        /// <summary>Recupera os registros completos da tabela 'PecParGestDescarteGrupo' </summary>
        public List<PecParGestDescarteGrupoCompletoModel> ObterListaPecParGestDescarteGrupoCompleto(int idParamGestDescarte, System.Data.IDbTransaction transaction = null)
        {
            // The inner JOIN with PEC_GRUPO on both GRUPO and MARCA adds the group description. A
            // link whose pair has no PEC_GRUPO row is left out: a setting with two links, one of
            // them unmatched, yields one row.
            string strSQL = @"SELECT 
						ppgdg.ID Id,
						ppgdg.PEC_PAR_GEST_DESCARTE PecParGestDescarte,
						ppgdg.MARCA Marca,
						ppgdg.GRUPO Grupo,
                        pg.DES_GRUPO DesGrupo
					FROM PEC_PAR_GEST_DESCARTE_GRUPO ppgdg
                    JOIN PEC_GRUPO pg on pg.GRUPO = ppgdg.GRUPO and pg.MARCA = ppgdg.MARCA
                   WHERE PEC_PAR_GEST_DESCARTE = :idParamGestDescarte";
            return DbContext.ObterLista<PecParGestDescarteGrupoCompletoModel>(strSQL, new { idParamGestDescarte }, transaction);
        }

        /// <summary>Recupera um registro da tabela 'PecParGestDescarteGrupo' </summary>
        public PecParGestDescarteGrupoModel ObterRegistroPecParGestDescarteGrupo(PecParGestDescarteGrupoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // Looks up by primary key only, with :Id read from identificadorRegistro by property
            // name.
            string strSQL = @"SELECT 
						ID Id,
						PEC_PAR_GEST_DESCARTE PecParGestDescarte,
						MARCA Marca,
						GRUPO Grupo
					FROM PEC_PAR_GEST_DESCARTE_GRUPO 
					WHERE 
						ID = :Id";
            return DbContext.Obter<PecParGestDescarteGrupoModel>(strSQL, identificadorRegistro, transaction);
        }

        /// <summary> Cria um registro na tabela 'PecParGestDescarteGrupo' </summary>
        public string CriaRegistroPecParGestDescarteGrupo(PecParGestDescarteGrupoModel registro, System.Data.IDbTransaction transaction = null)
        {
            // The ID is chosen and written into registro before the INSERT, so the caller's object
            // carries the new key afterwards. Errors from the INSERT are not caught here and reach
            // the caller as thrown.
            registro.Id = funcoesGerais.BuscaProximoNumero("PEC_PAR_GEST_DESCARTE_GRUPO", "ID", 1);
            string strSQL = @"INSERT INTO PEC_PAR_GEST_DESCARTE_GRUPO (
					ID,
					PEC_PAR_GEST_DESCARTE,
					MARCA,
					GRUPO)
					VALUES (
					:Id,
					:PecParGestDescarte,
					:Marca,
					:Grupo)";
            // Execute returns the affected-row count, and any positive count is reported as
            // success.
            if (DbContext.Execute(strSQL, registro, transaction) > 0)
            {
                return "Registro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary> Altera um registro na tabela 'PecParGestDescarteGrupo' </summary>
        public string AlteraRegistroPecParGestDescarteGrupo(PecParGestDescarteGrupoModel registro, PecParGestDescarteGrupoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // SET ID = :Id lets the key itself change: the row is found by :OriginalId and then
            // given registro's Id. Both values are bound from the
            // PecParGestDescarteGrupoUpdateModel built from the two arguments.
            string strSQL = @"UPDATE PEC_PAR_GEST_DESCARTE_GRUPO SET 
						ID = :Id,
						PEC_PAR_GEST_DESCARTE = :PecParGestDescarte,
						MARCA = :Marca,
						GRUPO = :Grupo
					WHERE
						ID = :OriginalId";
            try
            {
                if (DbContext.Execute(strSQL, new PecParGestDescarteGrupoUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }
                else
                {
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception exception)
            {
                // String concatenation appends the caught exception's ToString text, so the
                // original error and stack trace follow the fixed hint.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_PAR_GEST_DESCARTE_GRUPO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exception);
            }
        }
        /// <summary>Exclui um registro na tabela 'PEC_PAR_GEST_DESCARTE_GRUPO' </summary>
        public string ExcluiRegistroPecParGestDescarteGrupo(long Id, System.Data.IDbTransaction transaction = null)
        {
            string strSQL = @"DELETE FROM PEC_PAR_GEST_DESCARTE_GRUPO WHERE ID = :Id";
            try
            {
                // Only Id is set on the parameter model; it exists to supply :Id by name.
                int registrosAfetados = DbContext.Execute(strSQL, new PecParGestDescarteGrupoModel { Id = Id }, transaction);
                if (registrosAfetados > 0)
                {
                    return registrosAfetados.ToString() + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception exception)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_PAR_GEST_DESCARTE_GRUPO'." + exception);
            }
        }

        /// <summary>Exclui varios registros na tabela 'PEC_PAR_GEST_DESCARTE_GRUPO' </summary>
        public string ExcluiRegistrosPecParGestDescarteGrupo(long PecParGestDescarte, System.Data.IDbTransaction transaction = null)
        {
            // Removes all links of one setting at once; PecParGestDescarteModulo calls this before
            // reinserting the list on update. Zero matching rows is not an error and returns the
            // "nothing deleted" message.
            string strSQL = @"DELETE FROM PEC_PAR_GEST_DESCARTE_GRUPO WHERE PEC_PAR_GEST_DESCARTE = :PecParGestDescarte";
            try
            {
                int registrosAfetados = DbContext.Execute(strSQL, new PecParGestDescarteGrupoModel { PecParGestDescarte = PecParGestDescarte }, transaction);
                if (registrosAfetados > 0)
                {
                    return registrosAfetados.ToString() + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception exception)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_PAR_GEST_DESCARTE_GRUPO'." + exception);
            }
        }

        #endregion
    }
}
