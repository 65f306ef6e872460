/*
 * Reads, inserts, updates and deletes item groupings in PEC_AGRUPA_ITENS for one empresa and
 * revenda pair, and manages a grouping's e-commerce integration links through
 * PecGruposIntegradosModulo and PecIntegracoesModulo. Inserts, updates and integration saves stamp
 * DTA_ALTER_COMMERCE with the current time; for integration saves that stamp lands on the grouping
 * row inside the same transaction as the link change. Deletion is guarded twice: first by a code
 * 208 confirmation exception while the request flag is 'N', then by a refusal while flags, tags or
 * items still reference the grouping.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecAgrupaItensModulo : BaseModulo
    {
        private readonly FuncoesGerais funcoesGerais;
        /// <summary>
        /// These two helpers are built with their parameterless constructors, so unlike the ones
        /// assigned in the constructor they are not handed this module's DbContext.
        /// </summary>
        private PecFlagsItemRevendaModulo pecFlagsItemRevendaModulo = new PecFlagsItemRevendaModulo();
        private PecTagItemRevendaModulo pecTagItemRevendaModulo = new PecTagItemRevendaModulo();
        private PecIntegracoesModulo pecIntegracoesModulo;
        private PecGruposIntegradosModulo pecGruposIntegradosModulo;
        private PecItemRevendaModulo pecItemRevendaModulo;

        /// <summary>
        /// Forwards null to the context-taking constructor; what a null context becomes is decided
        /// by BaseModulo.
        /// </summary>
        public PecAgrupaItensModulo() : this(null)
        {
        }

        /// <summary>
        /// The helpers are created after base(_dbContext) has run and receive the DbContext
        /// property as the base exposes it, so they share this module's context.
        /// </summary>
        public PecAgrupaItensModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            funcoesGerais = new FuncoesGerais(DbContext);
            pecIntegracoesModulo = new PecIntegracoesModulo(DbContext);
            pecGruposIntegradosModulo = new PecGruposIntegradosModulo(DbContext);
            pecItemRevendaModulo = new PecItemRevendaModulo(DbContext);
        }

        /// <summary>
        /// Zero counts as missing for either key. The column aliases map the upper-case columns
        /// onto model property names; the result holds every grouping of the pair and may be empty.
        /// </summary>
        public List<PecAgrupaItensModel> GetPecAgrupaItens(int empresa, int revenda)
        {
            if (empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");
            if (revenda == 0)
                throw new BeltaroException("Nenhuma revenda informada!");

            string cmdText = $@"SELECT EMPRESA Empresa,
					REVENDA Revenda,
					ID Id,
					CODIGO Codigo,
					NOME Nome,
					DTA_ALTER_COMMERCE DtaAltercommerce,
					DESCR_LONGA_ECOMMERCE DescrLongaEcommerce,
					INTEGRA_ECOMMERCE IntegraEcommerce,
					DES_TITULO_ECOMMERCE DescTituloEcommerce,
					VAL_FRETE_ECOMMERCE ValFreteEcommerce
					FROM PEC_AGRUPA_ITENS 
					WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            return DbContext.ObterLista<PecAgrupaItensModel>(cmdText, new { empresa, revenda });
        }

        public string PostPecAgrupaItens(PecAgrupaItensModel registro)
        {
            // The transaction opens before validation so the ID lookup and the insert share it; a
            // validation failure also lands in the catch, which rolls back and rewraps it with the
            // original message.
            IDbTransaction dbTransaction = DbContext.IniciaTransacao();
            try
            {
                if (registro.Empresa == 0)
                    throw new BeltaroException("Nenhuma empresa informada!");
                if (registro.Revenda == 0)
                    throw new BeltaroException("Nenhuma revenda informada!");

                // An Id of 0 means a new record: the next ID for this empresa and revenda is
                // fetched inside the transaction and written back into registro, so the caller
                // sees the assigned Id.
                if (registro.Id == 0)
                    registro.Id = funcoesGerais.BuscaProximoNumeroTran(registro.Empresa, registro.Revenda, "PEC_AGRUPA_ITENS", "ID", 1, "", 0, dbTransaction);

                registro.DtaAlterCommerce = DateTime.Now;

                string cmdText = $@"INSERT INTO PEC_AGRUPA_ITENS (
							EMPRESA,
							REVENDA,
							ID,
							CODIGO,
							NOME,
							DTA_ALTER_COMMERCE,
							DESCR_LONGA_ECOMMERCE,
							INTEGRA_ECOMMERCE,
							DES_TITULO_ECOMMERCE,
							VAL_FRETE_ECOMMERCE) 
						VALUES (
							:Empresa,
							:Revenda,
							:Id,
							:Codigo,
							:Nome,
							:DtaAlterCommerce,
							:DescrLongaEcommerce,
							:IntegraEcommerce,
							:DescTituloEcommerce,
							:ValFreteEcommerce)";
                int linhasAfetadas = DbContext.Execute(cmdText, registro, dbTransaction);
                // Commits only when the insert reported at least one row.
                if (linhasAfetadas > 0)
                {
                    DbContext.FazCommit(dbTransaction);
                    return $"{"Agrupamento de Itens"} inserido(a) com sucesso!";
                }
                else
                    return "Nenhum registro foi gravado";
            }
            catch (Exception e)
            {
                DbContext.FazRollback(dbTransaction);
                throw new BeltaroException(e, "Erro Durante o Processo!", e.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Id, Empresa and Revenda must all be non-zero because together they form the WHERE key;
        /// ID also appears in SET but receives the same value, so the key never changes. This
        /// update runs without an explicit transaction.
        /// </summary>
        public string PutPecAgrupaItens(PecAgrupaItensModel registro)
        {
            if (registro.Id == 0)
                throw new BeltaroException("Nenhum identificador informado!");
            if (registro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");
            if (registro.Revenda == 0)
                throw new BeltaroException("Nenhuma revenda informada!");

            registro.DtaAlterCommerce = DateTime.Now;

            string cmdText = $@"UPDATE PEC_AGRUPA_ITENS SET 
						CODIGO = :Codigo,
						NOME = :Nome,
						ID = :Id,
						DTA_ALTER_COMMERCE = :DtaAlterCommerce,
						DESCR_LONGA_ECOMMERCE = :DescrLongaEcommerce,
						INTEGRA_ECOMMERCE = :IntegraEcommerce,
						DES_TITULO_ECOMMERCE = :DescTituloEcommerce,
						VAL_FRETE_ECOMMERCE = :ValFreteEcommerce
						WHERE EMPRESA = :Empresa AND
							  REVENDA = :Revenda AND
							  ID = :Id";
            int linhasAfetadas = DbContext.Execute(cmdText, registro);
            if (linhasAfetadas > 0)
                return $"{"Agrupamento de Itens"} alterado com sucesso!";
            else
                return "Nenhum registro foi atualizado";
        }

        public string DeletePecAgrupaItens(DeletePecAgrupaItensRequestModel model)
        {
            if (model.Id == 0)
            {
                throw new BeltaroException("Nenhum identificador informado!");
            }
            if (model.Empresa == 0)
            {
                throw new BeltaroException("Nenhuma empresa informada!");
            }
            if (model.Revenda == 0)
            {
                throw new BeltaroException("Nenhuma revenda informada!");
            }
            if (string.IsNullOrWhiteSpace(model.PerguntaUsuarioNaoPossuiRevendaPadraoConfigurada.ToString()))
            {
                throw new BeltaroException("Nenhuma perguntaUsuarioNaoPossuiRevendaPadraoConfigurada informada!");
            }

            // A value of 'N' stops the deletion with a code 208 yes/no confirmation exception; any
            // other value goes on to the dependency checks.
            if (model.PerguntaUsuarioNaoPossuiRevendaPadraoConfigurada == 'N')
            {
                var perguntaConfirmacao = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Excluir este registro?");
                throw new ExceptionManager.BeltaroException("Operação necessita de confirmação", "", null, 208, "", perguntaConfirmacao);
            }

            // Flags and tags are looked up with TipoCod 'A' and the grouping Id as the code, and
            // items by AgrupoItem; all three lookups finish before the message is built.
            List<PecFlagItemRevendaModel> flags = pecFlagsItemRevendaModulo.GetFlagsItemRevendaByCodigo(new GetPecFlagItemRevendaRequestModel()
            {
                Empresa = model.Empresa
                ,
                Revenda = model.Revenda
                ,
                TipoCod = 'A'
                ,
                Codigo = model.Id
            });

            List<PecTagItemRevendaModel> tags = pecTagItemRevendaModulo.GetTagsItemRevendaByCodigo(new GetPecTagItemRevendaRequestModel()
            {
                Empresa = model.Empresa
                ,
                Revenda = model.Revenda
                ,
                TipoCod = 'A'
                ,
                Codigo = model.Id
            });

            List<PecItemRevendaAgrupaItemModel> itens = pecItemRevendaModulo.ObtemDadosAgrupaItem(new ListaAgrupaItemRequestModel()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                AgrupoItem = model.Id
            });

            // The message lists each kind of dependency found, and null lists count as empty.
            // Worked cases: flags and tags give "Necessário primeiro remover flags e tags!!!!".
            // Flags, tags and items give "...flags,tags e itens!!!!". Items alone give "Necessário
            // primeiro remover itens.!!!!".
            string msgErro = "";

            if (flags != null && flags.Count > 0 && msgErro == "")
            {
                msgErro = "Necessário primeiro remover flags";
            }
            if (tags != null && tags.Count > 0)
            {
                if (msgErro == "")
                {
                    msgErro = "Necessário primeiro remover tags";
                }
                else if (itens != null && itens.Count > 0)
                {
                    msgErro += ",tags";
                }
                else
                {
                    msgErro += " e tags";
                }
            }
            if (itens != null && itens.Count > 0)
            {
                if (msgErro == "")
                {
                    msgErro = "Necessário primeiro remover itens.";
                }
                else
                {
                    msgErro += " e itens";
                }
            }

            if (!string.IsNullOrWhiteSpace(msgErro))
            {
                throw new BeltaroException(msgErro + "!!!!");
            }

            // Parameters bind from the request model's Empresa, Revenda and Id properties.
            string cmdText = $@"DELETE FROM PEC_AGRUPA_ITENS 
						WHERE EMPRESA = :Empresa
							AND REVENDA = :Revenda
							AND ID = :Id";
            int linhasAfetadas = DbContext.Execute(cmdText, model);
            if (linhasAfetadas > 0)
                return $"{"Agrupamento do Item"} excluído(s) com sucesso!";
            else
                return "Nenhum registro foi excluído";
        }

        public List<ObterIntegracoesResponseModel> ObterIntegracoes(ObterIntegracoesRequestModel filtro)
        {
            return pecIntegracoesModulo.ObterIntegracoes(filtro);
        }

        public string DeleteIntegracaoEcommerceGrupo(DeleteIntegracaoEcommerceGrupoRequestModel filtro)
        {
            return pecGruposIntegradosModulo.DeleteIntegracaoEcommerceGrupo(filtro);
        }

        /// <summary>
        /// Zero Empresa, Revenda or Grupo is rejected before any transaction opens. With a positive
        /// IdGrupoIntegrado, an existing link is updated and a missing one inserted; a null or
        /// non-positive id always inserts. The returned text is whatever the insert or update call
        /// produced.
        /// </summary>
        public string SalvarIntegracaoEcommerceGrupo(SalvarIntegracaoEcommerceGrupoRequestModel filtro, IDbTransaction dbTransaction = null)
        {
            if (filtro.Empresa == 0)
                throw new BeltaroException("Nenhuma empresa informada!");
            if (filtro.Revenda == 0)
                throw new BeltaroException("Nenhuma revenda informada!");
            if (filtro.Grupo == 0)
                throw new BeltaroException("Nenhum grupo informado!");
            string mensagem = "";

            var transacao = DbContext.BeginTrasaction();
            try
            {
                if (filtro.IdGrupoIntegrado != null && filtro.IdGrupoIntegrado > 0)
                {
                    if (pecGruposIntegradosModulo.GetIntegracaoEcommerceGrupo(new GetIntegracaoEcommerceGrupoRequestModel()
                    {
                        Empresa = filtro.Empresa,
                        Grupo = filtro.Grupo,
                        Revenda = filtro.Revenda,
                        IdGrupoIntegrado = filtro.IdGrupoIntegrado
                    },
                        transacao
                        ) == null)
                    {
                        mensagem = pecGruposIntegradosModulo.InserirIntegracaoEcommerceGrupo(new InserirIntegracaoEcommerceGrupoRequestModel()
                        {
                            Empresa = filtro.Empresa,
                            Revenda = filtro.Revenda,
                            Grupo = filtro.Grupo,
                            Integrado = filtro.Integrado,
                            Integracao = filtro.Integracao
                        }, transacao);
                    }
                    else
                    {
                        mensagem = pecGruposIntegradosModulo.AlterarIntegracaoEcommerceGrupo(new AlterarIntegracaoEcommerceGrupoRequestModel()
                        {
                            Empresa = filtro.Empresa,
                            Revenda = filtro.Revenda,
                            Grupo = filtro.Grupo,
                            Integrado = filtro.Integrado,
                            Integracao = filtro.Integracao,
                            IdGrupoIntegrado = filtro.IdGrupoIntegrado.Value
                        }, transacao);
                    }
                }
                else
                {
                    mensagem = pecGruposIntegradosModulo.InserirIntegracaoEcommerceGrupo(new InserirIntegracaoEcommerceGrupoRequestModel()
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Grupo = filtro.Grupo,
                        Integrado = filtro.Integrado,
                        Integracao = filtro.Integracao
                    }, transacao);
                }

                // A second instance on the same DbContext refreshes DTA_ALTER_COMMERCE of the
                // grouping whose ID equals filtro.Grupo, inside the open transaction.
                PecAgrupaItensModulo pecAgrupaItensModulo = new PecAgrupaItensModulo(DbContext);

                pecAgrupaItensModulo.AtualizaDtaAlterCommerce(filtro.Empresa, filtro.Revenda, filtro.Grupo, transacao);
            }
            catch (Exception e)
            {
                // Any failure in the link change or the date refresh undoes both, and is rewrapped
                // with status 500 and the original message.
                DbContext.RollbackTransaction(transacao);
                throw new BeltaroException(e, "Falha ao gravar registro na tabela PEC_GRUPOS_INTEGRADOS", e.Message, new StackTrace(true), 500);
            }

            // The commit sits after the try block, so it runs only when every step above finished
            // without throwing.
            DbContext.CommitTransaction(transacao);

            return mensagem;
        }

        public List<ObterIntegracaoEcommerceGrupoResponseModel> ObterEcommerceGrupo(ObterIntegracaoEcommerceGrupoRequestModel filtro)
        {
            return pecGruposIntegradosModulo.ObterIntegracaoEcommerceGrupo(filtro);
        }

        /// <summary>
        /// Builds a single-choice picker over this pair's groupings, keyed numerically on the "Id."
        /// column, with "Descrição" as the description and filtro.Selecionados as the preselected
        /// keys. execute() runs the query before the filled object is returned.
        /// </summary>
        public SelRegistro SelAgrupaItensEstoque(SelPecAgrupaItensRequestModel filtro)
        {
            var sel = new SelRegistro
            {
                fCampoChave = "Id.",
                fChaveTipoString = false,
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                Colunas = new string[] { "Id.", "Cód.", "Descrição" },

                fCommandText = $"select ID, CODIGO, NOME from PEC_AGRUPA_ITENS where EMPRESA = {filtro.Empresa} and REVENDA =  {filtro.Revenda}",
                fMultiplaEscolha = false,
                fCampoDescricao = "Descrição",
                fSelecionados = filtro.Selecionados
            };
            sel.execute();

            return sel;
        }

        /// <summary>
        /// Sets only DTA_ALTER_COMMERCE to the current time for one grouping row. The affected-row
        /// count is not checked, so an id with no matching row leaves nothing changed and raises
        /// nothing.
        /// </summary>
        public void AtualizaDtaAlterCommerce(int empresa, int revenda, int id, IDbTransaction dbTransaction = null)
        {
            DateTime dtaAlterCommerce = DateTime.Now;

            string cmdText = $@"UPDATE PEC_AGRUPA_ITENS SET 
							DTA_ALTER_COMMERCE = :dtaAlterCommerce
						WHERE EMPRESA = :empresa AND
							  REVENDA = :revenda AND
							  ID = :id ";
            DbContext.Execute(cmdText, new { empresa, revenda, id, dtaAlterCommerce }, dbTransaction);
        }
    }
}
