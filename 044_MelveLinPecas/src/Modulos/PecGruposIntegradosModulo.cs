/*
 * Maintains rows of PEC_GRUPOS_INTEGRADOS, each tying a group (GRUPO) to an integration
 * (INTEGRACAO) and an INTEGRADO value under an EMPRESA and REVENDA. It offers two sets of
 * operations: the Get/Put/Post/Delete methods, and the *IntegracaoEcommerceGrupo methods that can
 * join a caller's transaction. Put, Post and both delete methods also call
 * PecAgrupaItensModulo.AtualizaDtaAlterCommerce for the affected group after a row changes.
 * Inserir and Alterar do not make that call. Input problems are reported by throwing
 * BeltaroException, mostly with code 412, and the first failing check wins.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Every method goes through the DbContext inherited from BaseModulo, so all queries and the
    /// helper in funcoesGerais share one context.
    /// </summary>
    public class PecGruposIntegradosModulo : BaseModulo
    {
        /// <summary>
        /// Used only to allocate new ID_GRUPO_INTEGRADO values when rows are inserted.
        /// </summary>
        readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Chains to the context constructor with null; what BaseModulo does with a null context is
        /// decided there.
        /// </summary>
        public PecGruposIntegradosModulo() : this(null)
        { }

        public PecGruposIntegradosModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built after the base constructor runs, so it receives the same DbContext the module
            // uses.
            funcoesGerais = new FuncoesGerais(this.DbContext);
        }

        /// <summary>
        /// Looks the row up by ID_GRUPO_INTEGRADO alone, without filtering on EMPRESA or REVENDA.
        /// The delete methods call it to learn the row's group before the row is removed. Here
        /// NomeIntegracao is filled from the row's own INTEGRACAO column, not from PEC_INTEGRACOES.
        /// </summary>
        public PecGruposIntegradosModel ObterRegistroPecGruposIntegrados(int idGrupoIntegrado, IDbTransaction transaction = null)
        {
            var query = @"SELECT 
						ID_GRUPO_INTEGRADO IdGrupoIntegrado,
						EMPRESA Empresa,
						REVENDA Revenda,
						INTEGRACAO NomeIntegracao,
						GRUPO IdGrupo,
						INTEGRADO Integrado,
						DTA_ALTERACAO DtaAlteracao
					FROM PEC_GRUPOS_INTEGRADOS 
					WHERE 
						ID_GRUPO_INTEGRADO = :idGrupoIntegrado ";

            // The anonymous object binds the argument to :idGrupoIntegrado. The optional
            // transaction lets this read see uncommitted work in the caller's transaction.
            return DbContext.Obter<PecGruposIntegradosModel>(query,
                new
                {
                    idGrupoIntegrado
                }, transaction);
        }

        public List<PecGruposIntegradosModel> GetPecGruposIntegrados(BuscaPecGruposIntegradosRequestModel model)
        {
            // The LEFT JOIN keeps a group-integration row even when no PEC_INTEGRACOES row
            // matches; NomeIntegracao is then empty while Integracao still holds the stored value.
            string query = $@"SELECT pgi.ID_GRUPO_INTEGRADO IdGrupoIntegrado
								,pgi.INTEGRADO Integrado
								,pgi.EMPRESA Empresa
								,pgi.REVENDA Revenda
								,pgi.INTEGRACAO Integracao
								,pgi.GRUPO IdGrupo
								,pi.INTEGRACAO AS NomeIntegracao
							FROM PEC_GRUPOS_INTEGRADOS pgi
							LEFT JOIN PEC_INTEGRACOES pi ON (
									pi.EMPRESA = pgi.EMPRESA
									AND pi.REVENDA = pgi.REVENDA
									AND pi.ID_INTEGRACAO = pgi.INTEGRACAO)
							WHERE pgi.EMPRESA = :Empresa
								AND pgi.REVENDA = :Revenda
								AND pgi.GRUPO = :Grupo
							ORDER BY pgi.INTEGRACAO ASC";

            // :Empresa, :Revenda and :Grupo are bound from the model's properties by name. No
            // check for an empty result is made here, unlike ObterIntegracaoEcommerceGrupo.
            return DbContext.ObterLista<PecGruposIntegradosModel>(query, model);
        }

        /// <summary>
        /// Updates a row without an explicit transaction. It returns a message rather than throwing
        /// when nothing matched.
        /// </summary>
        public string PutPecGruposIntegrados(AlteraPecGruposIntegradosRequestModel model)
        {
            #region PutPecGruposIntegrados Validate

            if (model.Identificador == 0)
            {
                throw new BeltaroException("Nenhum identificador informado!", null, 412);
            }
            if (model.IdGrupo == 0)
            {
                throw new BeltaroException("Nenhum grupo informado!", null, 412);
            }
            if (string.IsNullOrEmpty(model.Integrado.ToString()))
            {
                throw new BeltaroException("Nenhum Integrado informado!", null, 412);
            }
            if (string.IsNullOrEmpty(model.Integracao))
            {
                throw new BeltaroException("Nenhuma integração informada!", null, 412);
            }
            if (model.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }
            if (model.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }

            #endregion PutPecGruposIntegrados Validate

            // Set on the model so the query can bind it as :DataAlteracao.
            model.DataAlteracao = DateTime.Now;

            // EMPRESA and REVENDA are in the WHERE clause. An identifier that belongs to another
            // EMPRESA or REVENDA matches nothing and leads to the "Nenhum registro" message. GRUPO
            // can be reassigned through this statement.
            var query = @"UPDATE PEC_GRUPOS_INTEGRADOS SET INTEGRACAO = :Integracao,
										INTEGRADO = :Integrado,
										DTA_ALTERACAO = :DataAlteracao,
										GRUPO = :IdGrupo
										WHERE 
										EMPRESA = :Empresa
										AND REVENDA = :Revenda
										AND ID_GRUPO_INTEGRADO = :Identificador";

            // The update and the date refresh below run as separate steps, not inside one
            // transaction.
            if (DbContext.Execute(query, model) > 0)
            {
                //Atualiza DTA_ALTERACAO na tb PEC_AGRUPA_ITENS
                PecAgrupaItensModulo pecAgrupaItensModulo = new(DbContext);

                // Uses the group from the request, so only the group the row now points to has its
                // items refreshed.
                pecAgrupaItensModulo.AtualizaDtaAlterCommerce(model.Empresa, model.Revenda,model.IdGrupo);

                return $"{"Grupo de Integração"} alterado com sucesso!";
            }
            else
            {
                return "Nenhum registro foi atualizado";
            }
        }

        /// <summary>
        /// Deletes one row, but only after the user has confirmed, using a throw-and-retry dialog.
        /// </summary>
        public string DeletePecAgrupaItensGruposIntegrados(DeletePecGruposIntegradosRequestModel request)
        {
            // Read first so the group of the row is still known after the DELETE removes it; it
            // runs before the validations below.
            PecGruposIntegradosModel atual = ObterRegistroPecGruposIntegrados(request.Identificador);

            #region DeletePecAgrupaItensGruposIntegrados Validate

            if (request.Identificador == 0)
            {
                throw new BeltaroException("Nenhum identificador informado!", null, 412);
            }

            if (request.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }
            if (request.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }
            if (string.IsNullOrWhiteSpace(request.PerguntaUsuarioNaoPossuiRevendaPadraoConfigurada.ToString()))
            {
                throw new BeltaroException("Nenhuma perguntaUsuarioNaoPossuiRevendaPadraoConfigurada informada!", null, 412);
            }

            // With 'N' nothing is deleted. A 208-coded exception carries a yes/no dialog asking
            // "Excluir este registro?", and the delete runs only when the request comes back with
            // another value in this field.
            if (request.PerguntaUsuarioNaoPossuiRevendaPadraoConfigurada == 'N')
            {
                BeltaroDialogConfirmationModel dialogModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");

                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogModel);
            }

            #endregion DeletePecAgrupaItensGruposIntegrados Validate

            // Scoped by EMPRESA, REVENDA and ID_GRUPO_INTEGRADO, all bound from the request.
            string query = @"DELETE FROM PEC_GRUPOS_INTEGRADOS 
						WHERE EMPRESA = :Empresa
						AND REVENDA = :Revenda
						AND ID_GRUPO_INTEGRADO = :Identificador";

            if (DbContext.Execute(query, request) > 0)
            {
                //Atualiza DTA_ALTERACAO na tb PEC_AGRUPA_ITENS
                PecAgrupaItensModulo pecAgrupaItensModulo = new(DbContext);

                // The group comes from the row read before the delete, because the request carries
                // no group.
                pecAgrupaItensModulo.AtualizaDtaAlterCommerce(request.Empresa, request.Revenda, atual.IdGrupo.ToInt());

                return $"{"Grupo Integração"} excluído(s) com sucesso!";
            }
            else
            {
                return "Nenhum registro foi excluído";
            }
        }

        /// <summary>
        /// Opens its own transaction, so ID allocation, insert and date refresh either all take
        /// effect or are rolled back together.
        /// </summary>
        public string PostPecAgrupaItensGruposIntegrados(CriaRegistroPecGruposIntegradosRequestModel model)
        {
            // The transaction must be started before validation so that the catch block always has
            // something to roll back.
            IDbTransaction dbTransaction = DbContext.IniciaTransacao();

            try
            {
                #region PostPecGruposIntegrados Validate

                if (model.Empresa == 0)
                {
                    throw new BeltaroException("Nenhuma empresa informada!", null, 412);
                }
                if (model.Revenda == 0)
                {
                    throw new BeltaroException("Nenhuma revenda informada!", null, 412);
                }

                #endregion PostPecGruposIntegrados Validate

                // The next ID is asked for inside the same transaction that performs the insert,
                // using the table and column names passed here.
                model.IdGrupoIntegrado = funcoesGerais.BuscaProximoNumeroTran(model.Empresa, model.Revenda, "PEC_GRUPOS_INTEGRADOS", "ID_GRUPO_INTEGRADO", 1, "", 0, dbTransaction);

                // Bound as :DataHoraAtual for DTA_ALTERACAO.
                model.DataHoraAtual = DateTime.Now;

                var query = @"INSERT INTO PEC_GRUPOS_INTEGRADOS (ID_GRUPO_INTEGRADO, 
																INTEGRACAO, 
																INTEGRADO, 
																GRUPO,
																DTA_ALTERACAO, 
																EMPRESA, 
																REVENDA)
																VALUES(:IdGrupoIntegrado,
																		:Integracao,
                                                                        :Integrado,
																		:IdGrupo,
																		:DataHoraAtual,
                                                                        :Empresa,
																		:Revenda)";

                if (DbContext.Execute(query, model, dbTransaction) > 0)
                {
                    //Atualiza DTA_ALTERACAO na tb PEC_AGRUPA_ITENS
                    PecAgrupaItensModulo pecAgrupaItensModulo = new(DbContext);

                    pecAgrupaItensModulo.AtualizaDtaAlterCommerce(model.Empresa, model.Revenda, model.IdGrupo, dbTransaction);

                    // The commit comes only after the date refresh for the group has run in the
                    // same transaction.
                    DbContext.FazCommit(dbTransaction);
                    return $"{"Grupo de Integração"} inserido(a) com sucesso!";
                }

                return "Nenhum registro foi gravado";
            }
            catch (Exception exc)
            {
                // Any exception, including the 412 validation errors above, triggers a rollback.
                // It is then wrapped in a new BeltaroException that carries the original message
                // and a stack trace.
                DbContext.FazRollback(dbTransaction);
                throw new BeltaroException(exc, "Erro Durante o Processo!", exc.Message, new System.Diagnostics.StackTrace(true));
            }
        }

        /// <summary>
        /// Lists the integrations of one group. The INNER JOIN drops rows that have no matching
        /// PEC_INTEGRACOES entry.
        /// </summary>
        public List<ObterIntegracaoEcommerceGrupoResponseModel> ObterIntegracaoEcommerceGrupo(ObterIntegracaoEcommerceGrupoRequestModel filtro, IDbTransaction dbTransaction = null)
        {
            #region ObterIntegracaoEcommerceGrupo Validate

            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);
            }
            if (filtro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }
            if (filtro.Grupo == 0)
            {
                throw new BeltaroException("Nenhum grupo informado!", null, 412);
            }

            #endregion ObterIntegracaoEcommerceGrupo Validate

            // REVENDA filters only the PEC_INTEGRACOES side of the join. Rows from
            // PEC_GRUPOS_INTEGRADOS are matched on EMPRESA and GRUPO, and ID_GRUPO_INTEGRADO is
            // returned under the alias IdKitIntegrado.
            string query = $@"SELECT pki.ID_GRUPO_INTEGRADO IdKitIntegrado
	                            ,pki.INTEGRACAO Integracao
	                            ,pki.INTEGRADO Integrado
	                            ,pki.GRUPO Grupo
	                            ,pki.EMPRESA Empresa
	                            ,pi.INTEGRACAO NomeIntegracao
                            FROM PEC_GRUPOs_INTEGRADOS pki
                            INNER JOIN PEC_INTEGRACOES pi ON (
		                            pi.EMPRESA = pki.EMPRESA
		                            AND pi.ID_INTEGRACAO = pki.INTEGRACAO 
                                    AND pi.REVENDA = :Revenda
		                            )
                            WHERE pki.EMPRESA = :Empresa
	                            AND pki.GRUPO = :Grupo
                            ORDER BY pKi.INTEGRACAO ASC";

            var result = DbContext.ObterLista<ObterIntegracaoEcommerceGrupoResponseModel>(query, filtro, dbTransaction);

            // An empty list is treated as an error, so callers never get a zero-length result
            // back.
            if (result.Count == 0)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");
            }

            return result;
        }

        /// <summary>
        /// Same query as ObterIntegracaoEcommerceGrupo, narrowed to a single ID_GRUPO_INTEGRADO,
        /// and it returns one record.
        /// </summary>
        public GetIntegracaoEcommerceGrupoResponseModel GetIntegracaoEcommerceGrupo(GetIntegracaoEcommerceGrupoRequestModel filtro, IDbTransaction dbTransaction = null)
        {
            #region GetIntegracaoEcommerceGrupo Validate

            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);
            }
            if (filtro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }
            if (filtro.Grupo == 0)
            {
                throw new BeltaroException("Nenhum grupo informado!", null, 412);
            }
            if (filtro.IdGrupoIntegrado == 0)
            {
                throw new BeltaroException("Nenhum id grupo de integração informado!", null, 412);
            }

            #endregion GetIntegracaoEcommerceGrupo Validate

            string query = $@"SELECT pki.ID_GRUPO_INTEGRADO IdKitIntegrado
	                            ,pki.INTEGRACAO Integracao
	                            ,pki.INTEGRADO Integrado
	                            ,pki.GRUPO Grupo
	                            ,pki.EMPRESA Empresa
	                            ,pi.INTEGRACAO NomeIntegracao
                            FROM PEC_GRUPOS_INTEGRADOS pki
                            INNER JOIN PEC_INTEGRACOES pi ON (
		                            pi.EMPRESA = pki.EMPRESA
		                            AND pi.ID_INTEGRACAO = pki.INTEGRACAO 
                                    AND pi.REVENDA = :Revenda
		                            )
                            WHERE pki.EMPRESA = :Empresa
	                            AND pki.GRUPO = :Grupo
                                AND pki.ID_GRUPO_INTEGRADO = :IdGrupoIntegrado
                            ORDER BY pKi.INTEGRACAO ASC";

            var result = DbContext.Obter<GetIntegracaoEcommerceGrupoResponseModel>(query, filtro, dbTransaction);

            // A null result from Obter means no row matched; that case is turned into an exception
            // instead of being returned.
            if (result == null)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");
            }

            return result;
        }

        /// <summary>
        /// Inserts using the caller's optional transaction and never commits. Committing or rolling
        /// back is left to whoever owns dbTransaction.
        /// </summary>
        public string InserirIntegracaoEcommerceGrupo(InserirIntegracaoEcommerceGrupoRequestModel filtro, IDbTransaction dbTransaction = null)
        {
            #region InserirIntegracaoEcommerceGrupo Validate

            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!", null, 412);
            }
            if (filtro.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!", null, 412);
            }
            if (filtro.Grupo == 0)
            {
                throw new BeltaroException("Nenhum kit informado!", null, 412);
            }

            #endregion InserirIntegracaoEcommerceGrupo Validate

            #region Insert

            // ID and timestamp are written into the request object so the INSERT can bind them by
            // name.
            filtro.IdGrupoIntegrado = funcoesGerais.BuscaProximoNumeroTran(filtro.Empresa, filtro.Revenda, "PEC_GRUPOS_INTEGRADOS", "ID_GRUPO_INTEGRADO", 1, "", 0, dbTransaction);
            filtro.DtaAlteracao = DateTime.Now;

            string query = $@"INSERT INTO PEC_GRUPOS_INTEGRADOS (ID_GRUPO_INTEGRADO
	                            ,EMPRESA
								,REVENDA
	                            ,INTEGRACAO
	                            ,GRUPO
	                            ,INTEGRADO
	                            ,DTA_ALTERACAO)
                            VALUES (:IdGrupoIntegrado
	                            ,:Empresa
								,:Revenda
	                            ,:Integracao
	                            ,:Grupo
	                            ,:Integrado
	                            ,:DtaAlteracao)";

            // Zero affected rows raises an error here, whereas Put and Post return a message in
            // that case.
            if (DbContext.ExecuteCommand(query, filtro, dbTransaction) == 0)
            {
                throw new BeltaroException("Erro ao cadastrar um registro.");
            }

            return $"{"Grupo/Integrador"} inserido(a) com sucesso!";
            #endregion Insert
        }

        /// <summary>
        /// Only INTEGRACAO, INTEGRADO and DTA_ALTERACAO can change; GRUPO is part of the filter.
        /// Revenda is neither validated nor used.
        /// </summary>
        public string AlterarIntegracaoEcommerceGrupo(AlterarIntegracaoEcommerceGrupoRequestModel filtro, IDbTransaction dbTransaction = null)
        {
            #region AlterarIntegracaoEcommerceGrupo Validate

            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);
            }
            if (filtro.Grupo == 0)
            {
                throw new BeltaroException("Nenhum grupo informado!", null, 412);
            }
            if (filtro.IdGrupoIntegrado == 0)
            {
                throw new BeltaroException("Nenhum id grupo de integração informado!", null, 412);
            }

            #endregion AlterarIntegracaoEcommerceGrupo Validate

            #region Update

            filtro.DtaAlteracao = DateTime.Now;

            // The row must match ID, GRUPO and EMPRESA. A request naming the wrong group for an
            // existing ID updates nothing and throws.
            string query = $@"UPDATE PEC_GRUPOS_INTEGRADOS
                                SET INTEGRACAO = :Integracao, INTEGRADO = :Integrado, DTA_ALTERACAO = :DtaAlteracao
                                WHERE ID_GRUPO_INTEGRADO = :IdGrupoIntegrado
	                                AND GRUPO = :Grupo
	                                AND EMPRESA = :Empresa";

            if (DbContext.ExecuteCommand(query, filtro, dbTransaction) == 0)
            {
                throw new BeltaroException("Erro ao atualizar um registro.");
            }

            return $"{"Grupo/Integrador"} alterado com sucesso!";
            #endregion Update
        }

        /// <summary>
        /// Deletes by ID and EMPRESA within the caller's optional transaction, then refreshes the
        /// group's item dates.
        /// </summary>
        public string DeleteIntegracaoEcommerceGrupo(DeleteIntegracaoEcommerceGrupoRequestModel filtro, IDbTransaction dbTransaction = null)
        {
            // Read through the same transaction before the delete, so the row's EMPRESA, REVENDA
            // and group are still available afterward.
            PecGruposIntegradosModel atual = ObterRegistroPecGruposIntegrados(filtro.IdGrupoIntegrado, dbTransaction);

            #region DeleteIntegracaoEcommerceGrupo Validate

            if (filtro.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma Empresa informada!", null, 412);
            }
            if (filtro.IdGrupoIntegrado == 0)
            {
                throw new BeltaroException("Nenhum id grupo integrado informado!", null, 412);
            }

            #endregion DeleteIntegracaoEcommerceGrupo Validate

            #region Delete

            // REVENDA is not in the filter, so the ID together with EMPRESA is enough to select
            // the row.
            string query = $@"DELETE
                            FROM PEC_GRUPOS_INTEGRADOS
                            WHERE ID_GRUPO_INTEGRADO = :IdGrupoIntegrado
	                            AND EMPRESA = :Empresa";

            if (DbContext.ExecuteCommand(query, filtro, dbTransaction) == 0)
            {
                throw new BeltaroException("Erro ao excluir um registro.");
            }

            //Atualiza DTA_ALTERACAO na tb PEC_AGRUPA_ITENS
            PecAgrupaItensModulo pecAgrupaItensModulo = new(DbContext);

            // The refresh uses the EMPRESA, REVENDA and group of the row read before the delete,
            // not values from the request, and runs in the same transaction.
            pecAgrupaItensModulo.AtualizaDtaAlterCommerce(atual.Empresa, atual.Revenda, atual.IdGrupo.ToInt(), dbTransaction);

            return "Registro excluído com sucesso";
            #endregion Delete
        }
    }
}
