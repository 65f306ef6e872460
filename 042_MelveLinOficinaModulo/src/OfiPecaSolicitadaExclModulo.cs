/*
 * Records, reads, flags and deletes rows of OFI_PECA_SOLICITADA_EXCL, a table holding the same ten
 * columns as OFI_PECA_SOLICITADA (company, revenda, contact, request number, entry number, stock
 * item, quantity, unit value, discount value and discount percent). Rows arrive in one of two
 * ways: values are fetched through OfiPecaSolicitadaModulo and bound to an INSERT, or an
 * INSERT...SELECT copies them straight from the source table. They are then read back either
 * plainly or joined to stock item data, marked with UTILIZADO = 'S', or removed per contact. Each
 * query method runs on the DbContext inherited from BaseModulo. Each also passes its optional
 * transaction through unchanged, so a caller can group several of these statements into one unit
 * of work.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    public class OfiPecaSolicitadaExclModulo : BaseModulo
    {
        public OfiPecaSolicitadaExclModulo() : this(null)
        {
        }

        public OfiPecaSolicitadaExclModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public void Insere(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, int pNroLancamento, IDbTransaction transaction = null)
        {
            var sql =
               @"Insert into OFI_PECA_SOLICITADA_EXCL (
									EMPRESA,
									REVENDA,
									CONTATO,
									NRO_SOLICITACAO,
									NRO_LANCAMENTO,
									ITEM_ESTOQUE,
									QUANTIDADE,
									VAL_UNITARIO,
									VAL_DESCONTO,
									PER_DESCONTO)
								   Values (
									:Empresa,
									:Revenda,
									:Contato,
									:NroSolicitacao,
									:NroLancamento,
									:ItemEstoque,
									:Quantidade,
									:ValUnitario,
									:ValDesconto,
									:PerDesconto)";
            // The lookup module shares this DbContext and receives the same transaction, so it can
            // see rows written earlier in that transaction. The object it returns is passed as-is
            // as the parameter set, so its property names must match the placeholders
            // :ItemEstoque, :Quantidade, :ValUnitario and the rest.
            var itensPecasModel = new OfiPecaSolicitadaModulo(DbContext);
            var parameters = itensPecasModel.ObterOfiPecaSolicitada(pEmpresa, pRevenda, pContato, pNroSolicitacao, pNroLancamento, transaction);
            DbContext.Execute(sql, parameters, transaction);
        }

        public void InserePecaExcluida(GravarItensRejeitadosRequest request, IDbTransaction transaction = null)
        {
            // Only request.Peca is read. The NOT EXISTS guard compares the five key columns but
            // not ITEM_ESTOQUE, so a repeated call for an entry that already has an exclusion row
            // inserts nothing. A call whose key matches no source row also inserts zero rows
            // without failing.
            var sql =
            @"insert into OFI_PECA_SOLICITADA_EXCL
                                (EMPRESA,
                                REVENDA,
                                CONTATO,
                                NRO_SOLICITACAO,
                                NRO_LANCAMENTO,
                                ITEM_ESTOQUE,
                                QUANTIDADE,
                                VAL_UNITARIO,
                                VAL_DESCONTO,
                                PER_DESCONTO)
                    select OPS.EMPRESA,
                           OPS.REVENDA,
                           OPS.CONTATO,
                           OPS.NRO_SOLICITACAO,
                           OPS.NRO_LANCAMENTO,
                           OPS.ITEM_ESTOQUE,
                           OPS.QUANTIDADE,
                           OPS.VAL_UNITARIO,
                           OPS.VAL_DESCONTO,
                           OPS.PER_DESCONTO
                    from OFI_PECA_SOLICITADA OPS
                    where OPS.EMPRESA = :empresa 
                      and OPS.REVENDA = :revenda 
                      and OPS.CONTATO = :contato 
                      and OPS.NRO_SOLICITACAO = :nroSolicitacao 
                      and OPS.NRO_LANCAMENTO = :nroLancamento
                      and not EXISTS (select EX.CONTATO 
                      				from OFI_PECA_SOLICITADA_EXCL EX
                      			   where EX.EMPRESA = OPS.EMPRESA 
			                     and EX.REVENDA = OPS.REVENDA 
			                     and EX.CONTATO = OPS.CONTATO 
			                     and EX.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO 
			                     and EX.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO)";

            DbContext.Execute(sql, new {
                empresa = request.Peca.Empresa,
                revenda = request.Peca.Revenda,
                contato = request.Peca.Contato,
                nroSolicitacao = request.Peca.NroSolicitacao,
                nroLancamento = request.Peca.NroLancamento,
            }, transaction);
        }

        /// <summary>
        /// Filters by request but not by entry number, so every excluded entry of the request is
        /// returned. Column aliases map each column onto the matching OfiPecaSolicitadaModel
        /// property.
        /// </summary>
        public List<OfiPecaSolicitadaModel> ObterLista(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, IDbTransaction transaction = null)
        {
            var sql =
            @"Select	EMPRESA Empresa,
									REVENDA Revenda,
									CONTATO Contato,
									NRO_SOLICITACAO NroSolicitacao,
									NRO_LANCAMENTO NroLancamento,
									ITEM_ESTOQUE ItemEstoque,
									QUANTIDADE Quantidade,
									VAL_UNITARIO ValUnitario,
									VAL_DESCONTO ValDesconto,
									PER_DESCONTO PerDesconto
							From OFI_PECA_SOLICITADA_EXCL
							Where EMPRESA = :Empresa
								and REVENDA = :Revenda
								and CONTATO = :Contato
								and NRO_SOLICITACAO = :NroSolicitacao";

            var parameters = new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                NroSolicitacao = pNroSolicitacao
            };

            return DbContext.ObterLista<OfiPecaSolicitadaModel>(sql, parameters, transaction);
        }

        /// <summary>
        /// The inner join on company and stock item adds the public item code and description. An
        /// exclusion row with no matching PEC_ITEM_ESTOQUE row in the same company is left out of
        /// the result, so this list can be shorter than the one from ObterLista for the same
        /// request.
        /// </summary>
        public List<OfiPecaSolicitadaExclDadosModel> ObterListaDados(int pEmpresa, int pRevenda, long pContato, int pNroSolicitacao, IDbTransaction transaction = null)
        {
            var sql =
            @"Select	OPSE.EMPRESA Empresa,
									OPSE.REVENDA Revenda,
									OPSE.CONTATO Contato,
									OPSE.NRO_SOLICITACAO NroSolicitacao,
									OPSE.NRO_LANCAMENTO NroLancamento,
									OPSE.ITEM_ESTOQUE ItemEstoque,
									OPSE.QUANTIDADE Quantidade,
									OPSE.VAL_UNITARIO ValUnitario,
									OPSE.VAL_DESCONTO ValDesconto,
									OPSE.PER_DESCONTO PerDesconto,
									PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
									PIE.DES_ITEM_ESTOQUE DescricaoItem
							From OFI_PECA_SOLICITADA_EXCL OPSE
								inner join PEC_ITEM_ESTOQUE PIE on
									(OPSE.EMPRESA = PIE.EMPRESA and OPSE.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE)
							Where OPSE.EMPRESA = :Empresa
								and OPSE.REVENDA = :Revenda
								and OPSE.CONTATO = :Contato
								and OPSE.NRO_SOLICITACAO = :NroSolicitacao";

            var parameters = new
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                Contato = pContato,
                NroSolicitacao = pNroSolicitacao
            };

            return DbContext.ObterLista<OfiPecaSolicitadaExclDadosModel>(sql, parameters, transaction);
        }

        /// <summary>
        /// Removes every exclusion row of the contact, across all request and entry numbers, not
        /// only one request.
        /// </summary>
        public void ExcluirPecaSolicitadaExclPorContato(int empresa, int revenda, long contato, IDbTransaction dbTransaction = null)
        {
            var sql =
               @"Delete from OFI_PECA_SOLICITADA_EXCL 
						 where EMPRESA = :empresa
					       and REVENDA = :revenda
					       and CONTATO = :contato ";

            // With Dapper-style binding, the anonymous member names become the parameter names, so
            // they must keep matching :empresa, :revenda and :contato in the SQL.
            var parameters = new
            {
                empresa,
                revenda,
                contato
            };

            DbContext.Execute(sql, parameters, dbTransaction);
        }

        /// <summary>
        /// Marks every exclusion row of one entry (request plus entry number) as used. If no such
        /// row exists, zero rows are updated and no row is created, so this only has an effect
        /// after one of the insert methods has run for that entry.
        /// </summary>
        public void UpdatePecaVWP250(int empresa, int revenda, long contato, int nroSolicitacao, int nroLancamento, IDbTransaction transaction = null)
        {
            DbContext.Execute(
            @"UPDATE OFI_PECA_SOLICITADA_EXCL set UTILIZADO = 'S' 
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and CONTATO = :contato
                                    and NRO_SOLICITACAO = :nroSolicitacao
                                    and NRO_LANCAMENTO = :nroLancamento", new
                                    {
                                        empresa,
                                        revenda,
                                        contato,
                                        nroSolicitacao,
                                        nroLancamento,
                                    }, transaction);
        }
    }
}
