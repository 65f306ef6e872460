/*
 * Reads, inserts, updates and deletes purchase-order item rows in PEC_PECA_ORDEM_COMPRA, and
 * writes a change-log entry after each write. Reads build their SELECT either from the shared
 * column list through FuncoesGerais or from a hand-written join with PEC_ITEM_ESTOQUE. Update and
 * delete load the current row first, so the log can record the prior state. The write then runs,
 * and PreparaLogAlteracao runs last with the same transaction. FormataPecaOrdemCompra turns a
 * selected item into a row and sends it to insert or update.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Enums;

namespace MelveLin.Pecas.Modulos
{
    public class PecPecaOrdemCompraModulo : BaseModulo
    {
        /// <summary>
        /// Built in the constructor from this module's DbContext. It is used both to assemble
        /// SELECT statements and to write the change log.
        /// </summary>
        private readonly FuncoesGerais funcoesGerais;

        /// <summary>
        /// Passes null to the base constructor. The helper is still built from whatever DbContext
        /// the base class exposes afterwards.
        /// </summary>
        public PecPecaOrdemCompraModulo() : this(null) { }

        public PecPecaOrdemCompraModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            // This runs after the base constructor, so this.DbContext is already set when the
            // helper is created.
            funcoesGerais = new FuncoesGerais(this.DbContext);
        }


        /// <summary>
        /// These are the columns shared by the generic reads. The aliases turn the underscored
        /// columns into the model's property names (for example ORDEM_COMPRA becomes OrdemCompra).
        /// Columns without an alias keep their column name.
        /// </summary>
        private string[] sqlCampos =
        {
            "EMPRESA",
            "REVENDA",
            "CONTATO",
            "ORDEM_COMPRA as OrdemCompra",
            "ITEM_ESTOQUE as ItemEstoque",
            "QUANTIDADE",
            "QTDE_INFORMADA as QtdeInformada",
            "CUSTO_REPOSICAO as CustoReposicao",
            "STATUS"
        };

        /// <summary>
        /// Each string in the where argument is handed unchanged to MontaSQLConsulta as a filter
        /// condition. The query runs through the Conexao singleton rather than this module's
        /// DbContext, so it takes no transaction.
        /// </summary>
        public PecPecaOrdemCompraModel[] RetornaPecPecaOrdemCompra(params string[] where)
        {
            var t = Conexao.GetInstance().ObterLista<PecPecaOrdemCompraModel>(funcoesGerais.MontaSQLConsulta(sqlCampos, "PEC_PECA_ORDEM_COMPRA", where)    , true);
            return t.ToArray();
        }

        public List<PecPecaOrdemCompraModel> ObterPecasOrdemCompra(int empresa, int revenda, int ordemCompra, IDbTransaction transaction = null)
        {
            // The three keys are integers written straight into the condition text. The parameter
            // object passed below is therefore empty.
            string sql = funcoesGerais.MontaSQLConsulta(sqlCampos, "PEC_PECA_ORDEM_COMPRA", new[] {
                  $"EMPRESA = {empresa}"
                , $"REVENDA = {revenda}"
                , $"ORDEM_COMPRA = {ordemCompra}" });
            return DbContext.ObterLista<PecPecaOrdemCompraModel>(sql, new { }, transaction, true);
        }

        /// <summary>
        /// Unlike ObterPecasOrdemCompra, this read also returns the stock item's description and
        /// ItemEdicao. The join in the WHERE clause requires a PEC_ITEM_ESTOQUE row with the same
        /// item and company. An order item with no such stock row is left out of the result.
        /// </summary>
        public List<PecPecaOrdemCompraModel> ListarPecasOrdemDeCompra(int empresa, int revenda, int ordemCompra, IDbTransaction transaction = null)
        {
            string SQL = @"SELECT POC.EMPRESA Empresa,
                                       POC.REVENDA Revenda,
                                       POC.CONTATO Contato,
                                       POC.ORDEM_COMPRA OrdemCompra,
                                       POC.ITEM_ESTOQUE ItemEstoque, 
                                       POC.QUANTIDADE Quantidade, 
                                       POC.QTDE_INFORMADA QtdeInformada, 
                                       POC.CUSTO_REPOSICAO CustoReposicao, 
                                       POC.STATUS Status,
                                       PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                                       PIE.ITEM_EDICAO ItemEdicao
                                  FROM PEC_PECA_ORDEM_COMPRA POC, PEC_ITEM_ESTOQUE PIE
                                 WHERE POC.EMPRESA = :empresa 
                                   AND POC.REVENDA = :revenda
                                   AND POC.ORDEM_COMPRA = :ordemCompra
                                   AND PIE.ITEM_ESTOQUE = POC.ITEM_ESTOQUE 
                                   AND PIE.EMPRESA = POC.EMPRESA";

            return DbContext.ObterLista<PecPecaOrdemCompraModel>(SQL, new { empresa, revenda, ordemCompra }, transaction, true);
        }

        /// <summary>
        /// Looks up a single row by its full four-part key. The update and delete methods use it to
        /// capture the row as it was before they change it.
        /// </summary>
        public PecPecaOrdemCompraModel ObterDadosPecaOrdemCompra(int empresa, int revenda, int ordemCompra, int itemEstoque, IDbTransaction transaction = null)
        {
            string sql = funcoesGerais.MontaSQLConsulta(sqlCampos, "PEC_PECA_ORDEM_COMPRA", new[] {
              $"EMPRESA = {empresa}"
            , $"REVENDA = {revenda}"
            , $"ORDEM_COMPRA = {ordemCompra}"
            , $"ITEM_ESTOQUE = {itemEstoque}" });

            return DbContext.Obter<PecPecaOrdemCompraModel>(sql, new {}, transaction); 
        }

        public void GravarPecPecaOrdemCompra(PecPecaOrdemCompraModel pecaOrdemCompra, IDbTransaction transaction = null)
        {
            string sql = @"insert into PEC_PECA_ORDEM_COMPRA ( EMPRESA,   REVENDA,  CONTATO,  ORDEM_COMPRA, ITEM_ESTOQUE, QUANTIDADE,  QTDE_INFORMADA,  CUSTO_REPOSICAO,  STATUS ) 
                                                      values ( :Empresa, :Revenda, :Contato, :OrdemCompra, :ItemEstoque, :Quantidade, :QtdeInformada,  :CustoReposicao,  :Status )";
            
            // ExecutaSql may set Contato to null on the passed model before the insert runs.
            ExecutaSql(sql, pecaOrdemCompra, transaction);

            // Nothing is read before an insert, so the same object is passed as both the previous
            // and the current state.
            this.PreparaLogAlteracao(pecaOrdemCompra, pecaOrdemCompra, EnumTipoAlteracao.Inclusao.ObterDescricao(), transaction);
        }

        public void AtualizaPecPecaOrdemCompra(PecPecaOrdemCompraModel pecaOrdemCompra, IDbTransaction transaction = null)
        {
            // This read happens before the update. For that reason the log receives the old
            // values, not the ones just written.
            PecPecaOrdemCompraModel pecaOrdemCompraAnterior = this.ObterDadosPecaOrdemCompra(pecaOrdemCompra.Empresa, pecaOrdemCompra.Revenda, pecaOrdemCompra.OrdemCompra
                , pecaOrdemCompra.ItemEstoque, transaction);

            string sql = @"update PEC_PECA_ORDEM_COMPRA 
                              set CONTATO = :Contato,
                                  QUANTIDADE = :Quantidade,
                                  QTDE_INFORMADA = :QtdeInformada,
                                  CUSTO_REPOSICAO = :CustoReposicao,
                                  STATUS = :Status
                            where EMPRESA = :Empresa 
                              and REVENDA = :Revenda
                              and ORDEM_COMPRA = :OrdemCompra
                              and ITEM_ESTOQUE = :ItemEstoque";
            ExecutaSql(sql, pecaOrdemCompra, transaction);

            this.PreparaLogAlteracao(pecaOrdemCompraAnterior,
                                     pecaOrdemCompra,
                                     EnumTipoAlteracao.Alteracao.ObterDescricao(),
                                     transaction);
        }

        public void ExcluiPecPecaOrdemCompra(int empresa, int revenda, int ordemCompra, char situacao, int itemEstoque, IDbTransaction transaction = null)
        {
            // Only the status 'P' is refused here. Any other value goes on to key validation and
            // the delete.
            if(situacao == 'P') 
            {
                // The exception carries the code 412.
                throw new BeltaroException("Somente Ordens de Compra não pedidas ou cancelas podem ser excluídas.", null, 412);
            }
            PecPecaOrdemCompraBaseModel pecaOrdemCompra = new()
            {
                Empresa = empresa,
                Revenda = revenda,
                OrdemCompra = ordemCompra,
                ItemEstoque = itemEstoque,
            };

            this.ExcluiPecPecaOrdemCompra(pecaOrdemCompra, transaction);
        }

        public void ExcluiPecPecaOrdemCompra(PecPecaOrdemCompraBaseModel pecaOrdemCompra, IDbTransaction transaction = null)
        {
            
            // A key part that is zero or negative stops the delete before any database access.
            this.ValidaDadosPecaOrdemCompra(pecaOrdemCompra, true);

            // The row is loaded before deletion because it no longer exists afterwards. Both log
            // arguments are this loaded snapshot.
            PecPecaOrdemCompraModel pecaOrdemCompraAnterior = ObterDadosPecaOrdemCompra(pecaOrdemCompra.Empresa, pecaOrdemCompra.Revenda, pecaOrdemCompra.OrdemCompra
                , pecaOrdemCompra.ItemEstoque, transaction);

            string sql = @"DELETE FROM PEC_PECA_ORDEM_COMPRA 
                             WHERE EMPRESA = :Empresa 
                               AND REVENDA = :Revenda 
                               AND ORDEM_COMPRA = :OrdemCompra 
                               AND ITEM_ESTOQUE = :ItemEstoque";

            // This overload calls DbContext.Execute directly instead of ExecutaSql. A null
            // transaction is passed on as null rather than taking the Conexao path.
            DbContext.Execute(sql, pecaOrdemCompra, transaction);

            this.PreparaLogAlteracao(pecaOrdemCompraAnterior, 
                                     pecaOrdemCompraAnterior, 
                                     EnumTipoAlteracao.Exclusao.ObterDescricao(), 
                                     transaction);
        }

        #region Métodos auxiliares

        /// <summary>
        /// Checks only the four key fields. Every failing field adds its message, so one exception
        /// reports all missing keys at once.
        /// </summary>
        public void ValidaDadosPecaOrdemCompra(PecPecaOrdemCompraBaseModel pecaOrdemCompra, bool validaSomenteChave = false)
        {
            List<string> mensagemDeErro = new List<string>();

            if (pecaOrdemCompra.Empresa <= 0)
            {
                mensagemDeErro.Add("Empresa não informada na operação da PEC_PECA_ORDEM_COMPRA. ");
            }
            if (pecaOrdemCompra.Revenda <= 0)
            {
                mensagemDeErro.Add("Revenda não informada na operação da PEC_PECA_ORDEM_COMPRA. ");
            }
            if (pecaOrdemCompra.OrdemCompra <= 0)
            {
                mensagemDeErro.Add("Ordem compra não informada na operação da PEC_PECA_ORDEM_COMPRA. ");
            }
            if (pecaOrdemCompra.ItemEstoque <= 0)
            {
                mensagemDeErro.Add("Código do item não informado na operação da PEC_PECA_ORDEM_COMPRA. ");
            }

            if (mensagemDeErro.Count > 0)
            {
                string msgErro = "";

                // Each message ends with a space, so plain concatenation keeps the sentences
                // apart. With Empresa 0 and Revenda 0, the exception text holds both messages one
                // after the other.
                foreach (var erroMsg in mensagemDeErro)
                {
                    msgErro += erroMsg;
                }

                throw new BeltaroException(msgErro, "", null, 412);
            }

        }

        private void ExecutaSql(string sql, PecPecaOrdemCompraModel pecaOrdemCompra, IDbTransaction transaction = null)
        {
            // Changes the caller's object: a Contato of zero or less becomes null. For example,
            // Contato 0 is stored as null, while Contato 5 stays 5.
            pecaOrdemCompra.Contato = pecaOrdemCompra.Contato > 0 ? pecaOrdemCompra.Contato : null;

            // Without a transaction, property values are written into the SQL text and run through
            // the Conexao singleton. With a transaction, the statement runs through
            // DbContext.Execute with the model as its parameter object.
            if (transaction == null)
            {
                sql = Conexao.GetInstance().MapeiaPropriedadesParaSQL<PecPecaOrdemCompraModel>(sql, pecaOrdemCompra);
                Conexao.GetInstance().ManipulasiData(sql);
            }
            else
                DbContext.Execute(sql, pecaOrdemCompra, transaction);
        }

        public void PreparaLogAlteracao(PecPecaOrdemCompraModel pecaOrdemCompraAnterior, PecPecaOrdemCompraModel pecaOrdemCompraAtual, string tipoAlteracao, IDbTransaction transaction = null)
        {
            // The log is written under the name "PEC_ORDEM_COMPRA_ITEM". Its key joins the four
            // key fields with hyphens: Empresa 1, Revenda 2, OrdemCompra 30 and ItemEstoque 400
            // give "1-2-30-400".
            funcoesGerais.GravaLogAlteracao(pecaOrdemCompraAtual.Empresa
                                           , pecaOrdemCompraAtual.Revenda
                                           , tipoAlteracao
                                           , "PEC_ORDEM_COMPRA_ITEM"
                                           , $"{pecaOrdemCompraAtual.Empresa}-{pecaOrdemCompraAtual.Revenda}-{pecaOrdemCompraAtual.OrdemCompra}-{pecaOrdemCompraAtual.ItemEstoque}"
                                           , pecaOrdemCompraAnterior
                                           , pecaOrdemCompraAtual
                                           , transaction);
        }
        
        /// <summary>
        /// Empresa and Revenda come from the item's origin configuration, and the quantity from the
        /// item data. Only QtdeInformada is set, and no transaction is passed, so every write here
        /// takes the Conexao path in ExecutaSql.
        /// </summary>
        public void FormataPecaOrdemCompra(SelPecaPaiInsereNaSelecaoModel dadosDoItem, int numeroDeOrdem, string operacao) 
        {
            var pecaOrdemCompra = new PecPecaOrdemCompraModel()
            {
                Empresa = dadosDoItem.dadosOrigem.configuracaoOrigem.Empresa,
                Revenda = dadosDoItem.dadosOrigem.configuracaoOrigem.Revenda,
                OrdemCompra = numeroDeOrdem,
                ItemEstoque = dadosDoItem.dadosDoItem.ItemEstoque,
                QtdeInformada = dadosDoItem.dadosDoItem.Quantidade,
            };

            // Only "I" and "A" are handled. Any other operation code returns without touching the
            // database.
            switch (operacao)
            {
                case "I":
                    GravarPecPecaOrdemCompra(pecaOrdemCompra);
                    break;
                case "A":
                    // If no row exists yet, the newly built model is used instead. The update then
                    // sends that model to the database and to the log.
                    var pecaOrdemCompraExistente = ObterDadosPecaOrdemCompra(pecaOrdemCompra.Empresa, pecaOrdemCompra.Revenda, pecaOrdemCompra.OrdemCompra
                        , pecaOrdemCompra.ItemEstoque) ?? pecaOrdemCompra;
                    // Only the informed quantity is replaced. The stored contact, quantity, cost
                    // and status are kept from the existing row.
                    pecaOrdemCompraExistente.QtdeInformada = pecaOrdemCompra.QtdeInformada;
                    AtualizaPecPecaOrdemCompra(pecaOrdemCompraExistente);
                    break;
            }
        }
        #endregion
    }
}
