/*
 * Maintains the discard-management settings in PEC_PAR_GEST_DESCARTE, scoped by EMPRESA and
 * REVENDA and holding receipt title and text fields, together with their marca/grupo links. Reads
 * are single queries. Create and update write the main row first and, only when that succeeds,
 * write the links through a PecParGestDescarteGrupoModulo that shares this module's context and
 * the caller's transaction. Update replaces the whole link list, while delete touches only the
 * main row. IDs for the main row and for each link come from FuncoesGerais.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using Dapper;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Módulo para manipular registros na tabela 'PecParGestDescarte'
    /// </summary>
    public class PecParGestDescarteModulo : BaseModulo
    {
        #region Inicialização
        /// <summary>
        /// Used only by the create method to pick the next setting ID.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// Performs every link-row write for this module, so callers do not build a separate group
        /// module.
        /// </summary>
        private readonly PecParGestDescarteGrupoModulo pecParGestDescarteGrupoModulo;
        /// <summary>
        /// Forwards a null context to the main constructor.
        /// </summary>
        public PecParGestDescarteModulo() : this(default(IMelveLinDbContext)) { }

        public PecParGestDescarteModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            funcoesGerais = new MelveLin.Geral.FuncoesGerais(DbContext);
            // The group module is built with this module's context, so its writes can use this
            // module's context and transaction.
            pecParGestDescarteGrupoModulo = new PecParGestDescarteGrupoModulo(DbContext);
        }
        #endregion

        #region CRUD

        /// <summary>Recupera todos os registros da tabela 'PecParGestDescarte' </summary>
        public List<PecParGestDescarteModel> ObterListaPecParGestDescarte(int empresa, int revenda, System.Data.IDbTransaction transaction = null)
        {
            // Filters by both EMPRESA and REVENDA. No link rows are selected;
            // ObterListaPecParGestDescarteGrupoCompleto returns those.
            string strSQL = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						ATIVO Ativo,
						RECIBO_CLI_TITULO ReciboCliTitulo,
						RECIBO_CLI_TEXTO ReciboCliTexto,
						RECIBO_FORNECEDOR_TITULO ReciboFornecedorTitulo,
						RECIBO_FORNECEDOR_TEXTO ReciboFornecedorTexto
					FROM PEC_PAR_GEST_DESCARTE
				   WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            return DbContext.ObterLista<PecParGestDescarteModel>(strSQL, new { empresa, revenda }, transaction);
        }

        /// <summary>Recupera um registro da tabela 'PecParGestDescarte' </summary>
        public PecParGestDescarteModel ObterRegistroPecParGestDescarte(PecParGestDescarteBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // Fetches by ID alone, whatever the EMPRESA or REVENDA, and loads no links.
            string strSQL = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						ATIVO Ativo,
						RECIBO_CLI_TITULO ReciboCliTitulo,
						RECIBO_CLI_TEXTO ReciboCliTexto,
						RECIBO_FORNECEDOR_TITULO ReciboFornecedorTitulo,
						RECIBO_FORNECEDOR_TEXTO ReciboFornecedorTexto
					FROM PEC_PAR_GEST_DESCARTE 
					WHERE 
						ID = :Id";
            return DbContext.Obter<PecParGestDescarteModel>(strSQL, identificadorRegistro, transaction);
        }

        /// <summary> Cria um registro na tabela 'PecParGestDescarte' </summary>
        public string CriaRegistroPecParGestDescarte(PecParGestDescarteModel registro, System.Data.IDbTransaction transaction = null)
        {
            // The new ID is assigned to registro first because each link below copies it into
            // PecParGestDescarte.
            registro.Id = funcoesGerais.BuscaProximoNumero("PEC_PAR_GEST_DESCARTE", "ID", 1);
            string strSQL = @"INSERT INTO PEC_PAR_GEST_DESCARTE (
					ID,
					EMPRESA,
					REVENDA,
					ATIVO,
					RECIBO_CLI_TITULO,
					RECIBO_CLI_TEXTO,
					RECIBO_FORNECEDOR_TITULO,
					RECIBO_FORNECEDOR_TEXTO)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:Ativo,
					:ReciboCliTitulo,
					:ReciboCliTexto,
					:ReciboFornecedorTitulo,
					:ReciboFornecedorTexto)";
            if (DbContext.Execute(strSQL, registro, transaction) > 0)
            {
                // Links are written only after the main INSERT reported a row, and a null or empty
                // GruposMarcas leaves the setting without links. The group module's result strings
                // are ignored and its exceptions are not caught here. The success message
                // therefore means every link INSERT returned without throwing.
                if (registro.GruposMarcas != null && registro.GruposMarcas.Length > 0)
                {
                    foreach (var grupoMarca in registro.GruposMarcas)
                    {
                        // Overwrites any setting ID the caller put on the link, so links can be
                        // sent without knowing the new key.
                        grupoMarca.PecParGestDescarte = registro.Id;
                        // Links are written in the caller's transaction, so they are rolled back
                        // together with the main insert.
                        pecParGestDescarteGrupoModulo.CriaRegistroPecParGestDescarteGrupo(grupoMarca, transaction);
                    }
                }
                return "Parâmetro gravado com sucesso";
            }
            else
            {
                return "Nenhum registro foi gravado";
            }
        }

        /// <summary> Altera um registro na tabela 'PecParGestDescarte' </summary>
        public string AlteraRegistroPecParGestDescarte(PecParGestDescarteModel registro, PecParGestDescarteBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            // As in the group table, the key itself may change: the row is located by :OriginalId
            // and receives registro's Id.
            string strSQL = @"UPDATE PEC_PAR_GEST_DESCARTE SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ATIVO = :Ativo,
						RECIBO_CLI_TITULO = :ReciboCliTitulo,
						RECIBO_CLI_TEXTO = :ReciboCliTexto,
						RECIBO_FORNECEDOR_TITULO = :ReciboFornecedorTitulo,
						RECIBO_FORNECEDOR_TEXTO = :ReciboFornecedorTexto
					WHERE
						ID = :OriginalId";
            // Link deletion and reinsertion sit inside this try, so a failure in the group module
            // is rethrown as the BeltaroException below.
            try
            {
                if (DbContext.Execute(strSQL, new PecParGestDescarteUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    // All existing links are deleted using OriginalId; then the
                    // sent list is inserted again, so a null or empty list leaves the setting with
                    // no groups.
                    pecParGestDescarteGrupoModulo.ExcluiRegistrosPecParGestDescarteGrupo(identificadorRegistro.Id, transaction);
                    if (registro.GruposMarcas != null && registro.GruposMarcas.Length > 0)
                    {
                        foreach (var grupoMarca in registro.GruposMarcas)
                        {
                            // New links take registro.Id, while the deletion above used
                            // identificadorRegistro.Id. With OriginalId 7 and new Id 9, the links
                            // of 7 are removed and the list is written under 9.
                            grupoMarca.PecParGestDescarte = registro.Id;
                            pecParGestDescarteGrupoModulo.CriaRegistroPecParGestDescarteGrupo(grupoMarca, transaction);
                        }
                    }
                    return "Parâmetro atualizado com sucesso";
                }
                else
                {
                    // When no row matched, the links are left untouched.
                    return "Nenhum registro foi atualizado";
                }
            }
            catch (System.Exception exception)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_PAR_GEST_DESCARTE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exception);
            }
        }
        /// <summary>Exclui um registro na tabela 'PEC_PAR_GEST_DESCARTE' </summary>
        public string ExcluiRegistroPecParGestDescarte(long Id, System.Data.IDbTransaction transaction = null)
        {
            // Deletes only the main row; this method does not remove link rows.
            string strSQL = @"DELETE FROM PEC_PAR_GEST_DESCARTE WHERE ID = :Id";
            try
            {
                int registrosAfetados = DbContext.Execute(strSQL, new PecParGestDescarteModel { Id = Id }, transaction);
                if (registrosAfetados > 0)
                {
                    return registrosAfetados.ToString() + " registro(s) excluído(s) com sucesso";
                }
                return "Nenhum registro foi excluído.";
            }
            catch (System.Exception exception)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_PAR_GEST_DESCARTE'." + exception);
            }
        }

        #endregion
    }
}
