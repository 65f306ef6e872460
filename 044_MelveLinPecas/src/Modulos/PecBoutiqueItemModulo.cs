/*
 * Records item lines of a boutique movement document in PEC_BOUTIQUE_ITEM, moves stock between the
 * BOUTIQUE and BALCAO locations, reverses lines, and reads a document for display. InserirItem
 * checks the quantity against what is available, gives it a sign based on the operation, picks the
 * next line number, moves the stock through MovimentaItemModulo and then inserts the line, all
 * under the caller's optional transaction. CancelaInclusao reverses each line's stock movement
 * through PecItemRevendaModulo and deletes its row. GetDetalhamentoBoutique runs one query for the
 * item lines and one for the header, building the location text with SQL that depends on the
 * database.
 */
using Dapper;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class PecBoutiqueItemModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context.
        /// </summary>
        public PecBoutiqueItemModulo() : this(null)
        {
        }

        public PecBoutiqueItemModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Inserts exactly the values given; Sequencia and the signed Quantidade must already be
        /// set by the caller, as InserirItem does.
        /// </summary>
        public void InsereBoutiqueItem(RequestInsereBoutiqueItem request, DbTransaction transaction = null)
        {
            string query = @"Insert INTO PEC_BOUTIQUE_ITEM
                           (EMPRESA,REVENDA,DOCUMENTO,SEQUENCIA,ITEM_ESTOQUE,QUANTIDADE)
                           VALUES
                           (:Empresa,:Revenda,:Documento,:Sequencia,:ItemEstoque,:Quantidade)";

            DbContext.Execute(query, request, transaction);
        }

        public RequestInsereItem InserirItem(RequestInsereItem request, DbTransaction transaction = null)
        {
            MovimentaItemModulo MovEstoque = new MovimentaItemModulo(DbContext);

            // Only negative quantities are rejected here, so a quantity of zero goes on.
            if (request.Quantidade < 0)
            {
                throw new BeltaroException($"Item de Boutique:  { request.ItemEstoque }  =   Quantidade Ajuste Boutique deve ser maior que 0.", null, 412);
            }

            // Operacao 1 takes stock out of the boutique. It is checked against QtdBoutique and
            // then negated: Quantidade 5 with QtdBoutique 8 becomes -5. Any other operation is
            // checked against DisponivelBalcao and stays positive.
            if (request.Operacao == 1)
            {
                if (request.Quantidade > request.QtdBoutique)
                {
                    throw new BeltaroException($"Item Boutique:  { request.ItemEstoque }  =  Quantidade Ajuste Boutique informada é maior que o disponível.", null, 412);
                }
                else
                {
                    request.Quantidade *= -1;
                }
            }
            else
            {
                if (request.Quantidade > request.DisponivelBalcao)
                {
                    throw new BeltaroException($"Item de Boutique:  {request.ItemEstoque }  = Quantidade Ajuste Boutique informada é maior que o disponível balcão.", null, 412);
                }
            }

            int? seq = DbContext.ObterScalar<int?>("select MAX(Sequencia)+1 from PEC_BOUTIQUE_ITEM where EMPRESA = :Empresa and REVENDA = :Revenda and DOCUMENTO = :Documento", request);

            request.Sequencia = seq ?? 1;

            // The signed quantity decides the direction between BOUTIQUE and BALCAO. A negative
            // return from MovimentaItem stops the method before the line is inserted.
            if (MovEstoque.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, 
                "BOUTIQUE", "BALCAO", request.Quantidade, DateTime.Now, transaction) < 0)
            {
                throw new BeltaroException($"Item de Boutique:  { request.ItemEstoque }  = Quantidade disponível Boutique inferior à quantidade solicitada.'", null, 412);
            }

            // Called with the transaction, so this insert is part of the caller's
            // transaction.
            InsereBoutiqueItem(new RequestInsereBoutiqueItem
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Documento = request.Documento,
                ItemEstoque = request.ItemEstoque,
                Quantidade = request.Quantidade,
                Sequencia = request.Sequencia
            }, transaction);

            // The returned request carries the signed quantity and the assigned Sequencia;
            // CancelaInclusao later needs both to reverse the line.
            return request;
        }

        /// <summary>
        /// Reverses a line by moving the negated stored quantity, so a line recorded as -5 moves
        /// +5. It then deletes the row by company, store, document and sequence. No transaction is
        /// passed to either call.
        /// </summary>
        void ExcluiItem(RequestInsereItem request)
        {
            PecItemRevendaModulo EstEscola = new PecItemRevendaModulo();

            EstEscola.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, "BOUTIQUE", "BALCAO",
                (request.Quantidade * -1), DateTime.Now);

            string query = @"delete from PEC_BOUTIQUE_ITEM 
           where EMPRESA = :Empresa
             and REVENDA = :Revenda
             and DOCUMENTO = :Documento
             and SEQUENCIA = :Sequencia";

            DbContext.Execute(query, request);

        }

        /// <summary>
        /// Items are reversed in list order. An exception stops the loop and leaves later items
        /// untouched.
        /// </summary>
        public void CancelaInclusao(List<RequestInsereItem> request)
        {
            foreach (RequestInsereItem item in request)
            {
                ExcluiItem(item);
            }
        }

        public ResponseDetalhamento GetDetalhamentoBoutique(int empresa, int revenda, int documento)
        {
            ResponseDetalhamento retorno = new ResponseDetalhamento();

            // abs shows every quantity as positive, whichever direction was stored.
            string sqlDet = "select\n\t" +
                                    "PBI.SEQUENCIA Sequencia,\n\t" +
                                    "abs(PBI.QUANTIDADE) Quantidade,";

            // The location is the five parts joined by spaces: concat on SQL Server, || on other
            // databases.
            if (DbContext.IsSqlServer())
            {
                sqlDet += @"
                            concat(PIR.LOCACAO_ZONA,' ',
	                        PIR.LOCACAO_RUA,' ',
	                        PIR.LOCACAO_ESTANTE,' ',
	                        PIR.LOCACAO_PRATELEIRA,' ',
	                        PIR.LOCACAO_NUMERO) Locacao,";
            }
            else
            {
                sqlDet += @"
                            PIR.LOCACAO_ZONA || ' ' ||
                            PIR.LOCACAO_RUA || ' ' ||
                            PIR.LOCACAO_ESTANTE || ' ' ||
                            PIR.LOCACAO_PRATELEIRA || ' ' ||
                            PIR.LOCACAO_NUMERO as Locacao,";
            }

            // Item lines join PEC_ITEM_ESTOQUE for the public code and description, and
            // PEC_ITEM_REVENDA for the store's location fields.
            sqlDet += "       PIE.ITEM_ESTOQUE_PUB CodItem,\n\t" +
                              "PIE.DES_ITEM_ESTOQUE Descricao\n" +
                        "from\n\t" +
                              "PEC_BOUTIQUE_ITEM PBI,\n\t" +
                              "PEC_ITEM_ESTOQUE PIE,\n\t" +
                              "PEC_ITEM_REVENDA PIR\n" +
                        "where\n\t" +
                              "PBI.EMPRESA = PIE.EMPRESA\n\t" +
                              "and PBI.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE\n\t" +
                              "and PBI.EMPRESA = :empresa\n\t" +
                              "and PBI.REVENDA = :revenda\n\t" +
                              "and PBI.DOCUMENTO = :documento\n\t" +
                              "and PIR.EMPRESA = PBI.EMPRESA\n\t" +
                              "and PIR.REVENDA = PBI.REVENDA\n\t" +
                              "and PIR.ITEM_ESTOQUE = PBI.ITEM_ESTOQUE";

            retorno.ListaItens = DbContext.ObterLista<ItensDetalhamentoModel>(sqlDet, new { empresa, revenda, documento }, null, true);

            // The header row is read separately and joined to GER_USUARIO, so the login is shown
            // instead of the user code.
            string sqlHeader = "select\n\t" +
                                "PBC.DOCUMENTO Documento,\n\t" +
                                "PBC.DATA_EMISSAO DtaEmissao,\n\t" +
                                "PBC.TIPO TipoTrans,\n\t" +
                                "PBC.ENTRADA_SAIDA Operacao,\n\t" +
                                "PBC.OBSERVACAO Observacao,\n\t" +
                                "USU.LOGIN Usuario\n" +
                                "from\n\t" +
                                "PEC_BOUTIQUE_CAPA PBC,\n\t" +
                                "GER_USUARIO USU\n" +
                                "where\n\t" +
                                "PBC.USUARIO = USU.USUARIO\n\t" +
                                "and PBC.EMPRESA = :empresa\n\t" +
                                "and PBC.REVENDA = :revenda\n\t" +
                                "and PBC.DOCUMENTO = :documento\n" +
                                "order by\n\t" +
                                "PBC.DOCUMENTO";
            retorno.HeaderDetalhamento = DbContext.Obter<DetalhamentoModel>(sqlHeader, new { empresa, revenda, documento });

            return retorno;
        }
    }
}
