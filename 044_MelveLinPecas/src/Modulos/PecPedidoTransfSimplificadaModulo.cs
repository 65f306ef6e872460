/*
 * Stores and processes requests in PEC_PEDIDO_TRANSF_SIMPLIFICADA, where one branch (REVENDA) asks
 * another (REVENDA_TRANSF) to transfer a stock item for a workshop request. Reads go through the
 * shared SQL_PEDIDOS_TRANSFERENCIA join (paged listing, grouping by requesting branch, single
 * lookup) or through plain table queries, and writes go through the insert, update and delete
 * methods. The Processa* entry points find a request and compare QtdPedido with QtdTransf to
 * choose full or partial acceptance, or they reject it. They then write a status character and
 * save the whole row through AlteraRegistroPecPedidoTransfSimplificada. In each accept and reject
 * method, the row is updated before an internal message is posted through the shared
 * gerMensagemModulo. Cancelling from the requesting side marks rows with status '4' and a non-zero
 * NOVO_ID, which hides them from every lookup here that requires NOVO_ID to be null or 0.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.TransfSimplificada;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks.Sources;
using static Dapper.SqlMapper;

namespace MelveLin.Pecas.Modulos
{
    public class PecPedidoTransfSimplificadaModulo : BaseModulo
    {
        /// <summary>
        /// Single message module shared by every EnviarCorreio call of this instance.
        /// </summary>
        private readonly GerMensagemModulo gerMensagemModulo;
        /// <summary>
        /// The {0} placeholder must be filled with string.Format before use; the coalesce turns a
        /// missing PEC_ITEM_REVENDA match (left join) into 0 available stock. The WHERE binds
        /// :Revenda to REVENDA_TRANSF, so callers pass the supplying branch, not the requesting
        /// one. Because a WHERE is already present, callers extend it with " and ..." clauses. Rows
        /// without a matching requester user, either branch, the stock item or the OFI_SOLICITACAO
        /// row are dropped by the inner joins.
        /// </summary>
        private const string SQL_PEDIDOS_TRANSFERENCIA = @"SELECT 
						PPTS.ID Id,
						PPTS.EMPRESA Empresa,
						PPTS.REVENDA Revenda,
						PPTS.USUARIO_PEDIDO UsuarioPedido,
						PPTS.CONTATO_PEDIDO ContatoPedido,
						PPTS.NRO_SOLICITACAO NroSolicitacao,
						PPTS.NRO_LANCAMENTO NroLancamento,
						PPTS.ITEM_ESTOQUE ItemEstoque,
						PPTS.QTD_PEDIDO QtdPedido,
						PPTS.DATA_PEDIDO DataPedido,
						PPTS.STATUS Status,
						PPTS.REVENDA_TRANSF RevendaTransf,
						PPTS.QTD_TRANSF QtdTransf,
						PPTS.CONTATO_TRANSF ContatoTransf,
						PPTS.USUARIO_TRANSF UsuarioTransf,
                        PPTS.ORDEM_TRANSF OrdemTransf,
						PPTS.DATA_TRANSF DataTransf,
                        PPTS.NOVO_ID NovoId,
                        PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                        PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                        coalesce({0},0) EstoqueDisponivel,
                        GUS.NOME NomeSolicitante,
                        GUA.NOME NomeAtendeu,
                        GRS.NOME_FANTASIA FilialSolicitante,
                        GRA.NOME_FANTASIA FilialAtendeu,
                        OS.NRO_ORCAMENTO NroOrcamento,
                        OOS.NRO_OS NroOs
					FROM PEC_PEDIDO_TRANSF_SIMPLIFICADA PPTS
				   inner join PEC_ITEM_ESTOQUE PIE on (PIE.EMPRESA = PPTS.EMPRESA and PIE.ITEM_ESTOQUE = PPTS.ITEM_ESTOQUE)
				    left join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PPTS.EMPRESA and PIR.REVENDA = PPTS.REVENDA_TRANSF and PIR.ITEM_ESTOQUE = PPTS.ITEM_ESTOQUE)
				   inner join GER_USUARIO GUS on (GUS.USUARIO = PPTS.USUARIO_PEDIDO)
				    left join GER_USUARIO GUA on (GUA.USUARIO = PPTS.USUARIO_TRANSF)
				   inner join GER_REVENDA GRS on (GRS.EMPRESA = PPTS.EMPRESA and GRS.REVENDA = PPTS.REVENDA)
				   inner join GER_REVENDA GRA on (GRA.EMPRESA = PPTS.EMPRESA and GRA.REVENDA = PPTS.REVENDA_TRANSF)
				   inner join OFI_SOLICITACAO OS on (OS.EMPRESA = PPTS.EMPRESA and OS.REVENDA = PPTS.REVENDA and OS.CONTATO = PPTS.CONTATO_PEDIDO and OS.NRO_SOLICITACAO = PPTS.NRO_SOLICITACAO)
				    left join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = PPTS.EMPRESA and OOS.REVENDA = PPTS.REVENDA and OOS.CONTATO = PPTS.CONTATO_PEDIDO)
                   where PPTS.EMPRESA = :Empresa and PPTS.REVENDA_TRANSF = :Revenda ";

        /// <summary>
        /// Chains to the context constructor with a null context.
        /// </summary>
        public PecPedidoTransfSimplificadaModulo() : this(null)
        {
        }

        public PecPedidoTransfSimplificadaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built without this module's DbContext, and PostGerMensagemSleep receives no
            // transaction, so posted messages are not tied to any transaction passed to the
            // methods below.
            gerMensagemModulo = new GerMensagemModulo();
        }

        public SQLPaginacaoResultado<FiliaisTransferenciaResultado> ObterFiliaisTransferencia(SQLPaginacaoRequest<FiliaisTransferenciaFiltro, FiliaisTransferenciaDadosAdicionais> request)
        {
            // Returns the branches configured in PEC_TRANSF_SIMPLIFICADA whose REVENDA_TRANSF is
            // the given :Revenda, together with their trade names.
            var sql = @"select PTS.EMPRESA,
                                  PTS.REVENDA Revenda,
                                  GR.NOME_FANTASIA NomeFantasia
                             from PEC_TRANSF_SIMPLIFICADA PTS
                            inner join GER_REVENDA GR on (GR.EMPRESA = PTS.EMPRESA and GR.REVENDA = PTS.REVENDA)
                            where PTS.EMPRESA = :Empresa
                              and PTS.REVENDA_TRANSF = :Revenda";
            // "PTS.REVENDA" is handed to the pagination helper as the sort column, so the list
            // comes back in branch-number order unless the helper applies another order.
            return new SQLPaginacao().SQLPaginationExecute<FiliaisTransferenciaFiltro, FiliaisTransferenciaDadosAdicionais, FiliaisTransferenciaResultado>(request, sql.ToString(), true, "PTS.REVENDA", false);
        }
        /// <summary>
        /// Static and database-free: the options come from the PecPedTraSimStatus enum and are
        /// paged in memory.
        /// </summary>
        public static SQLPaginacaoResultado<SelRegistroListaFixaModel> ObterStatus(SQLPaginacaoRequest<SelRegistroListaFixaFilterRequestModel, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            List<SelRegistroListaFixaModel> listaStatus = EnumExtension.ObterOpcoesSelectDeEnum<PecPedTraSimStatus>().ConvertAll(x =>
            {
                return new SelRegistroListaFixaModel
                {
                    codigo = x.Valor,
                    descricao = x.Descricao
                };
            });

            // Overwrites any ordering the caller sent, so the list is always sorted by description
            // ascending.
            request.Ordenar = new SQLPaginacaoRequestOrdenar { Coluna = "descricao", Ordem = "ASC" };

            return ListaPaginacao.PaginarLista(listaStatus, request);
        }
        public SQLPaginacaoResultado<PedidoTransferenciaSimplificadaModel> ObterPedidosTransferenciaSimplificada(SQLPaginacaoRequest<PedidoTransferenciaSimplificadaFiltro, PedidoTransferenciaSimplificadaDadosAdicionais> pFiltro)
        {
            // Fills the available-stock placeholder with the counter availability formula before
            // any filter is appended.
            string sql = string.Format(SQL_PEDIDOS_TRANSFERENCIA, FormulasGerais.FormulaDisponivelBalcao);

            List<string> filtros = new List<string>();

            // The branch list is bound as a collection parameter, while Status below is written
            // into the SQL text.
            if (pFiltro.DadosAdicionais.Revendas.IsAny())
            {
                filtros.Add(" PPTS.REVENDA in :Revendas ");
            }

            if (pFiltro.DadosAdicionais.Status.IsAny())
            {
                // Each enum value is cast to int and quoted to match the character STATUS column;
                // for example, enum values 0 and 2 produce " PPTS.STATUS in ('0','2') ".
                filtros.Add($" PPTS.STATUS in ({string.Join(",", pFiltro.DadosAdicionais.Status.Select(x => $"'{(int)x}'"))}) ");
            }

            if (pFiltro.DadosAdicionais.DataIncio != null)
            {
                // Changes the caller's filter object in place, moving the start date to the first
                // hour of its day so that the whole first day is included.
                pFiltro.DadosAdicionais.DataIncio = pFiltro.DadosAdicionais.DataIncio.Value.PrimeiraHora();
                filtros.Add($" PPTS.DATA_PEDIDO >= :DataIncio ");
            }
            if (pFiltro.DadosAdicionais.DataFim != null)
            {
                // Likewise moves the end date to the last hour of its day, so requests made late
                // on that day still match.
                pFiltro.DadosAdicionais.DataFim = pFiltro.DadosAdicionais.DataFim.Value.UltimaHora();
                filtros.Add($" PPTS.DATA_PEDIDO <= :DataFim ");
            }

            if (filtros.IsAny())
            {
                // Joined with "and" because the base query already ends in a WHERE clause.
                sql += " and " + string.Join(" and ", filtros);
            }

            // Sorted by the public item code.
            return new SQLPaginacao().SQLPaginationExecute<PedidoTransferenciaSimplificadaFiltro, PedidoTransferenciaSimplificadaDadosAdicionais, PedidoTransferenciaSimplificadaModel>(pFiltro, sql, true, "PIE.ITEM_ESTOQUE_PUB");
        }

        /// <summary>
        /// Loads every matching request in a single large page and returns one entry per requesting
        /// branch. An empty result yields an empty list, not null.
        /// </summary>
        public List<PedidoPorFilialTransferenciaSimplificadaModel> ObterPedidosPorFilialTransferenciaSimplificada(PedidoTransferenciaSimplificadaDadosAdicionais pFiltro)
        {
            List<PedidoPorFilialTransferenciaSimplificadaModel> transferenciaSimplificadas = new List<PedidoPorFilialTransferenciaSimplificadaModel>();

            // Page 1 with 999999 items per page, so in practice the whole result set is grouped
            // and not just one screen of it.
            var request = new SQLPaginacaoRequest<PedidoTransferenciaSimplificadaFiltro, PedidoTransferenciaSimplificadaDadosAdicionais>
            {
                DadosAdicionais = pFiltro,
                ItensPorPagina = 999999,
                Pagina = 1
            };

            var items = ObterPedidosTransferenciaSimplificada(request).Registros;

            if (!items.IsAny())
            {
                return transferenciaSimplificadas;
            }

            // Distinct requesting branches in ascending order; for example, rows for branches 3, 1
            // and 3 give two entries, first 1 and then 3 with two orders.
            foreach (int revenda in items
                                    .GroupBy(x => x.Revenda)
                                    .OrderBy(x => x.Key)
                                    .Select(x => x.Key)
                                    .ToList())
            {
                // Keeps, within each branch, the order in which the paged query returned the rows.
                var itensRevenda = items
                                    .Where(a => a.Revenda == revenda)
                                    .Select(x => x).ToList();

                // Header fields come from the group's first row; every row in the group shares
                // Revenda, and Empresa is taken from that first row.
                transferenciaSimplificadas.Add(new PedidoPorFilialTransferenciaSimplificadaModel
                {
                    Empresa = itensRevenda[0].Empresa,
                    Revenda = itensRevenda[0].Revenda,
                    NomeFilial = itensRevenda[0].FilialSolicitante,
                    Pedidos = itensRevenda
                });
            }

            return transferenciaSimplificadas;
        }

        /// <summary>
        /// Finds the single open request for a supplying branch (revenda), the requesting contact,
        /// the item and the transfer order. NOVO_ID must be null or 0, so rows cancelled by
        /// ExcluirApartirOfiPecaSolicitada are never returned. A null ordem compares as SQL NULL
        /// and matches no row.
        /// </summary>
        public PedidoTransferenciaSimplificadaModel ObterPedidoTransferenciaSimplificada(int empresa, int revenda, long contato, int itemEstoque, int? ordem)
        {
            var sql = string.Format(SQL_PEDIDOS_TRANSFERENCIA, FormulasGerais.FormulaDisponivelBalcao) + @" and PPTS.CONTATO_PEDIDO = :Contato
                   and PPTS.ITEM_ESTOQUE = :ItemEstoque
                   and COALESCE(PPTS.NOVO_ID,0) = 0
                   and PPTS.ORDEM_TRANSF = :Ordem ";

            // Callers treat a null result or an Id of 0 or less as "not found".
            return DbContext.Obter<PedidoTransferenciaSimplificadaModel>(sql, new { Empresa = empresa, Revenda = revenda, Contato = contato, ItemEstoque = itemEstoque, Ordem = ordem });
        }

        /// <summary>
        /// Builds a WHERE from the fields of the request that are set. Numeric fields filter only
        /// when greater than 0, and the request object itself supplies the bound parameters.
        /// </summary>
        public List<PecPedidoTransfSimplificadaModel> ObterListaPecPedidoTransfSimplificada(PecPedidoTransfSimplificadaModel request, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						USUARIO_PEDIDO UsuarioPedido,
						CONTATO_PEDIDO ContatoPedido,
						NRO_SOLICITACAO NroSolicitacao,
						NRO_LANCAMENTO NroLancamento,
						ITEM_ESTOQUE ItemEstoque,
						QTD_PEDIDO QtdPedido,
						DATA_PEDIDO DataPedido,
						STATUS Status,
						REVENDA_TRANSF RevendaTransf,
						QTD_TRANSF QtdTransf,
						CONTATO_TRANSF ContatoTransf,
						USUARIO_TRANSF UsuarioTransf,
                        ORDEM_TRANSF OrdemTransf,
						DATA_TRANSF DataTransf,
                        NOVO_ID NovoId
					FROM PEC_PEDIDO_TRANSF_SIMPLIFICADA ";

            List<string> filtros = new List<string>();

            if (request.Id > 0)
            {
                filtros.Add("ID = :Id");
            }

            if (request.Empresa > 0)
            {
                filtros.Add("EMPRESA = :Empresa");
            }

            if (request.Revenda > 0)
            {
                filtros.Add("REVENDA = :Revenda");
            }

            if (request.RevendaTransf > 0)
            {
                filtros.Add("REVENDA_TRANSF = :RevendaTransf");
            }

            if (request.ContatoPedido > 0)
            {
                filtros.Add("CONTATO_PEDIDO = :ContatoPedido");
            }

            if (request.NroSolicitacao > 0)
            {
                filtros.Add("NRO_SOLICITACAO = :NroSolicitacao");
            }

            if (request.NroLancamento > 0)
            {
                filtros.Add("NRO_LANCAMENTO = :NroLancamento");
            }

            if (request.ItemEstoque > 0)
            {
                filtros.Add("ITEM_ESTOQUE = :ItemEstoque");
            }

            // A space disables the status filter; any other value, including an unset one, adds
            // STATUS = :Status, so callers wanting every status must pass ' '.
            if (request.Status != ' ')
            {
                filtros.Add("STATUS = :Status");
            }

            if (request.OrdemTransf > 0)
            {
                filtros.Add("ORDEM_TRANSF = :OrdemTransf");
            }

            // A null NovoId does not mean "any": it restricts the result to rows whose NOVO_ID is
            // null or 0.
            if (request.NovoId.HasValue)
            {
                filtros.Add("NOVO_ID = :NovoId");
            }
            else
            {
                filtros.Add("COALESCE(NOVO_ID,0) = 0");
            }

            // The NOVO_ID clause is added in both branches, so a WHERE is always appended.
            if (filtros.IsAny())
            {
                sql += $" Where {string.Join(" and ", filtros)}";
            }

            return DbContext.ObterLista<PecPedidoTransfSimplificadaModel>(sql, request, transaction);
        }

        /// <summary>
        /// Looks up by primary key only, wrapping the id in a base model.
        /// </summary>
        public PecPedidoTransfSimplificadaModel ObterRegistroPecPedidoTransfSimplificadaPeloId(int id, IDbTransaction transaction = null)
        {
            return this.ObterRegistroPecPedidoTransfSimplificada(new PecPedidoTransfSimplificadaBaseModel { Id = id }, transaction);
        }

        /// <summary>
        /// Only the Id of the identifier is used by the query; its other fields are ignored.
        /// </summary>
        public PecPedidoTransfSimplificadaModel ObterRegistroPecPedidoTransfSimplificada(PecPedidoTransfSimplificadaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						USUARIO_PEDIDO UsuarioPedido,
						CONTATO_PEDIDO ContatoPedido,
						NRO_SOLICITACAO NroSolicitacao,
						NRO_LANCAMENTO NroLancamento,
						ITEM_ESTOQUE ItemEstoque,
						QTD_PEDIDO QtdPedido,
						DATA_PEDIDO DataPedido,
						STATUS Status,
						REVENDA_TRANSF RevendaTransf,
						QTD_TRANSF QtdTransf,
						CONTATO_TRANSF ContatoTransf,
						USUARIO_TRANSF UsuarioTransf,
                        ORDEM_TRANSF OrdemTransf,
						DATA_TRANSF DataTransf,
                        NOVO_ID NovoId
					FROM PEC_PEDIDO_TRANSF_SIMPLIFICADA 
					WHERE 
						ID = :Id";

            return DbContext.Obter<PecPedidoTransfSimplificadaModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Turns a requested workshop part into a new request with status '0' for the branch
        /// configured to supply it. A null item or quantity becomes 0, and the transfer fields are
        /// left at their defaults until the request is answered. The status message returned by the
        /// insert is discarded.
        /// </summary>
        public void CriaRegistroPecPedidoTransfSimplificada(OfiPecaSolicitadaModel ofiPecaSolicitada, RevendaTransfSimplificadaModel transferenciaSimplificada, int usuario, IDbTransaction transaction = null)
        {
            CriaRegistroPecPedidoTransfSimplificada(new PecPedidoTransfSimplificadaModel
            {
                Empresa = ofiPecaSolicitada.Empresa,
                Revenda = ofiPecaSolicitada.Revenda,
                UsuarioPedido = usuario,
                ContatoPedido = ofiPecaSolicitada.Contato,
                NroSolicitacao = ofiPecaSolicitada.NroSolicitacao,
                NroLancamento = ofiPecaSolicitada.NroLancamento,
                ItemEstoque = ofiPecaSolicitada.ItemEstoque.GetValueOrDefault(),
                QtdPedido = ofiPecaSolicitada.Quantidade.GetValueOrDefault(),
                DataPedido = DateTime.Now,
                Status = '0',
                RevendaTransf = transferenciaSimplificada.RevendaTransf
            }, transaction);
        }

        /// <summary>
        /// Inserts a full row with a freshly drawn Id. When no transaction is given, it opens,
        /// commits or rolls back its own; with a caller's transaction, committing and rolling back
        /// are left to the caller.
        /// </summary>
        public string CriaRegistroPecPedidoTransfSimplificada(PecPedidoTransfSimplificadaModel registro, IDbTransaction transaction = null)
        {
            var sql = @"INSERT INTO PEC_PEDIDO_TRANSF_SIMPLIFICADA (
					ID,
					EMPRESA,
					REVENDA,
					USUARIO_PEDIDO,
					CONTATO_PEDIDO,
					NRO_SOLICITACAO,
					NRO_LANCAMENTO,
					ITEM_ESTOQUE,
					QTD_PEDIDO,
					DATA_PEDIDO,
					STATUS,
					REVENDA_TRANSF,
					QTD_TRANSF,
					CONTATO_TRANSF,
					USUARIO_TRANSF,
                    ORDEM_TRANSF,
					DATA_TRANSF,
                    NOVO_ID)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:UsuarioPedido,
					:ContatoPedido,
					:NroSolicitacao,
					:NroLancamento,
					:ItemEstoque,
					:QtdPedido,
					:DataPedido,
					:Status,
					:RevendaTransf,
					:QtdTransf,
					:ContatoTransf,
					:UsuarioTransf,
                    :OrdemTransf,
					:DataTransf,
                    :NovoId)";

            bool bTransacao = transaction == null;
            if (bTransacao)
            {
                transaction = DbContext.IniciaTransacao();
            }

            try
            {
                // Overwrites any Id already on registro with the next number drawn inside the same
                // transaction, so the number and the insert commit or fail together.
                registro.Id = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(1, 1, "PEC_PEDIDO_TRANSF_SIMPLIFICADA", "ID", 1, "", 0, transaction);

                var bRetorno = DbContext.Execute(sql, registro, transaction) > 0;

                if (bTransacao)
                {
                    // The commit happens before the affected-row count is checked, so an insert of
                    // zero rows still commits an owned transaction.
                    DbContext.CommitTransaction();
                }

                if (bRetorno)
                {
                    return "Registro gravado com sucesso";
                }

                return "Nenhum registro foi gravado";
            }
            catch (Exception ex)
            {
                // An outside transaction is not rolled back here; the wrapped exception propagates
                // and the caller must undo its own work.
                if (bTransacao)
                {
                    DbContext.RollbackTransaction();
                }

                // The inner exception's full text, including its stack trace, is appended to the
                // message.
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_PEDIDO_TRANSF_SIMPLIFICADA'." + ex.ToString());
            }
        }

        /// <summary>
        /// Rewrites every column of the row found by :OriginalId. That value comes from the update
        /// model built from both arguments, because ID itself is in the SET list. No transaction of
        /// its own is opened.
        /// </summary>
        public string AlteraRegistroPecPedidoTransfSimplificada(PecPedidoTransfSimplificadaModel registro, PecPedidoTransfSimplificadaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            var sql = @"UPDATE PEC_PEDIDO_TRANSF_SIMPLIFICADA SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						USUARIO_PEDIDO = :UsuarioPedido,
						CONTATO_PEDIDO = :ContatoPedido,
						NRO_SOLICITACAO = :NroSolicitacao,
						NRO_LANCAMENTO = :NroLancamento,
						ITEM_ESTOQUE = :ItemEstoque,
						QTD_PEDIDO = :QtdPedido,
						DATA_PEDIDO = :DataPedido,
						STATUS = :Status,
						REVENDA_TRANSF = :RevendaTransf,
						QTD_TRANSF = :QtdTransf,
						CONTATO_TRANSF = :ContatoTransf,
						USUARIO_TRANSF = :UsuarioTransf,
                        ORDEM_TRANSF = :OrdemTransf,
						DATA_TRANSF = :DataTransf,
                        NOVO_ID = :NovoId
					WHERE
						ID = :OriginalId";

            try
            {
                if (DbContext.Execute(sql, new PecPedidoTransfSimplificadaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                {
                    return "Registro atualizado com sucesso";
                }

                // Zero matched rows is reported in the return string, not thrown.
                return "Nenhum registro foi atualizado";

            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_PEDIDO_TRANSF_SIMPLIFICADA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Ignores a null item or one without a positive Id. Otherwise it stores the transfer order
        /// and settles the request based on the QtdTransf the caller has already put on the item.
        /// </summary>
        public void ProcessaAceiteTransferenciaSimplificada(PedidoTransferenciaSimplificadaModel item, int? ordem)
        {
            if ((item?.Id ?? 0) <= 0)
            {
                return;
            }

            item.OrdemTransf = ordem;

            // For example, QtdPedido 5 with QtdTransf 3 is a partial acceptance (status '2'),
            // while 5 with 5, or more, is a full acceptance (status '1').
            if (item.QtdPedido > item.QtdTransf)
            {
                AceitarParcialmenteTransferenciaSimplificada(item);
            }
            else
            {
                AceitarTransferenciaSimplificada(item);
            }
        }

        /// <summary>
        /// Re-settles a request when a counter line that has a transfer order changes. A null or
        /// zero Ordem means the line is not tied to a transfer, so nothing happens.
        /// </summary>
        public void ProcessaAlteracaoTransferenciaSimplificada(PecPecaBalcaoModel item)
        {
            if (item.Ordem.GetValueOrDefault(0) == 0)
            {
                return;
            }

            // The counter line's AtendeBalcao is used as the requesting contact and its Revenda as
            // the supplying branch.
            var transferenciaSimplificada = ObterPedidoTransferenciaSimplificada(item.Empresa, item.Revenda, item.AtendeBalcao, item.ItemEstoque, item.Ordem);

            if ((transferenciaSimplificada?.Id ?? 0) <= 0)
            {
                return;
            }

            // The counter line's quantity replaces the transferred quantity before the comparison;
            // for example, lowering it from 5 to 2 on a 5-unit request turns it into a partial
            // acceptance.
            transferenciaSimplificada.QtdTransf = item.Quantidade;

            if (transferenciaSimplificada.QtdPedido > transferenciaSimplificada.QtdTransf)
            {
                AceitarParcialmenteTransferenciaSimplificada(transferenciaSimplificada);
            }
            else
            {
                AceitarTransferenciaSimplificada(transferenciaSimplificada);
            }
        }

        /// <summary>
        /// Rejects the open request behind a deleted counter line; without both an item and an
        /// order there is nothing to look up.
        /// </summary>
        public void ProcessaExclusaoTransferenciaSimplificada(int empresa, int revenda, long contato, int? itemEstoque, int? ordem, int usuario)
        {
            if (!itemEstoque.HasValue || !ordem.HasValue)
            {
                return;
            }

            var transferenciaSimplificada = ObterPedidoTransferenciaSimplificada(empresa, revenda, contato, itemEstoque.Value, ordem);

            if ((transferenciaSimplificada?.Id ?? 0) <= 0)
            {
                return;
            }

            RejeitarTransferenciaSimplificada(new DTO.Models.Pecas.TransfSimplificada.RejeitarTransferenciaSimplificadaModel { Empresa = empresa, Revenda = revenda, Usuario = usuario, Item = transferenciaSimplificada });
        }

        /// <summary>
        /// Saves status '1' with whatever transfer date, user and quantity the item already
        /// carries, then messages the requester. The update runs without a transaction.
        /// </summary>
        public void AceitarTransferenciaSimplificada(PedidoTransferenciaSimplificadaModel item)
        {
            item.Status = '1';

            AlteraRegistroPecPedidoTransfSimplificada(item, new PecPedidoTransfSimplificadaBaseModel { Id = item.Id });

            EnviarCorreioTransferenciaAceita(item);
        }

        /// <summary>
        /// Same as full acceptance but with status '2' and the partial-acceptance message.
        /// </summary>
        public void AceitarParcialmenteTransferenciaSimplificada(PedidoTransferenciaSimplificadaModel item)
        {
            item.Status = '2';

            AlteraRegistroPecPedidoTransfSimplificada(item, new PecPedidoTransfSimplificadaBaseModel { Id = item.Id });

            EnviarCorreioTransferenciaAceitaParcial(item);
        }

        /// <summary>
        /// Rejection always zeroes the transferred quantity and stamps the current time and the
        /// rejecting user before saving with status '3'.
        /// </summary>
        public void RejeitarTransferenciaSimplificada(DTO.Models.Pecas.TransfSimplificada.RejeitarTransferenciaSimplificadaModel request)
        {
            request.Item.Status = '3';
            request.Item.QtdTransf = 0;
            request.Item.DataTransf = DateTime.Now;
            request.Item.UsuarioTransf = request.Usuario;

            AlteraRegistroPecPedidoTransfSimplificada(request.Item, new PecPedidoTransfSimplificadaBaseModel { Id = request.Item.Id });

            EnviarCorreioTransferenciaRejeitada(request);
        }

        /// <summary>
        /// The variable named assunto is sent as the message body, while the fixed text is the
        /// subject. The sender is UsuarioTransf, or 0 when it is null, and the recipient is the
        /// requesting user.
        /// </summary>
        public void EnviarCorreioTransferenciaAceita(PedidoTransferenciaSimplificadaModel item)
        {
            var identificacaoRegistro = TextoIdentificacaoRegistro(item);

            var assunto = $"Solicitação de transferência realizada para a revenda [{item.Empresa}.{item.RevendaTransf}] Item [{item.ItemEstoque}] [{item.DesItemEstoque}] {identificacaoRegistro} foi aceito totalmente.";

            EnviarCorreio(item.UsuarioTransf.GetValueOrDefault(), item.UsuarioPedido, "Solicitação de transferência atendida totalmente", assunto);
        }

        public void EnviarCorreioTransferenciaAceitaParcial(PedidoTransferenciaSimplificadaModel item)
        {
            var identificacaoRegistro = TextoIdentificacaoRegistro(item);
            // Shows the quantities as requested/transferred, for example "5/3".
            var assunto = $"Solicitação de transferência realizada para a revenda [{item.Empresa}.{item.RevendaTransf}] Item [{item.ItemEstoque}] [{item.DesItemEstoque}] {identificacaoRegistro} foi aceito parcialmente mudando o status daquele item no atendimento para {item.QtdPedido}/{item.QtdTransf} Itens Enviado pelo fornecedor";

            EnviarCorreio(item.UsuarioTransf.GetValueOrDefault(), item.UsuarioPedido, "Solicitação de transferência atendida parcialmente", assunto);
        }

        /// <summary>
        /// Unlike the acceptance messages, the sender is the rejecting user from the request, not a
        /// field of the item.
        /// </summary>
        public void EnviarCorreioTransferenciaRejeitada(DTO.Models.Pecas.TransfSimplificada.RejeitarTransferenciaSimplificadaModel request)
        {
            var identificacaoRegistro = TextoIdentificacaoRegistro(request.Item);
            var assunto = $"Solicitação de transferência realizada para a revenda [{request.Item.Empresa}.{request.Item.RevendaTransf}] Item [{request.Item.ItemEstoque}] [{request.Item.DesItemEstoque}] {identificacaoRegistro} não poderá ser atendido alterando o status na cesta de peças para Transferência Recusada.";

            EnviarCorreio(request.Usuario, request.Item.UsuarioPedido, "Solicitação de transferência rejeitada", assunto);
        }

        /// <summary>
        /// Precedence is service order, then quote, then contact: NroOs 0 with NroOrcamento 12
        /// gives "Orçamento [12]", and both at 0 give "Atendimento [contact]".
        /// </summary>
        public string TextoIdentificacaoRegistro(PedidoTransferenciaSimplificadaModel item)
        {
            var identificacaoRegistro = @$"Atendimento [{item.ContatoPedido}]";

            if (item.NroOs > 0)
            {
                identificacaoRegistro = $@"O.S. [{item.NroOs}]";
            }
            else if (item.NroOrcamento > 0)
            {
                identificacaoRegistro = $@"Orçamento [{item.NroOrcamento}]";
            }

            return identificacaoRegistro;
        }

        /// <summary>
        /// Posts one internal message stamped with the current time, with the third argument as
        /// subject and the fourth as body.
        /// </summary>
        public void EnviarCorreio(int usuarioOrigem, int usuarioDestino, string assunto, string mensagem)
        {
            gerMensagemModulo.PostGerMensagemSleep(new GerMensagemModel()
            {
                DtaMensagem = DateTime.Now,
                UsuarioOrigem = usuarioOrigem,
                UsuarioDestino = usuarioDestino,
                Assunto = assunto,
                Mensagem = mensagem,
                Situacao = 'N'
            });
        }

        /// <summary>
        /// Cancels the requests raised for a workshop part that is being removed, considering every
        /// status via ' ' but only rows whose NOVO_ID is still null or 0.
        /// </summary>
        public void ExcluirApartirOfiPecaSolicitada(DTO.Models.Oficina.OfiPecaSolicitadaModel peca, int usuario, IDbTransaction transaction = null)
        {
            var transferenciasSimplificada = ObterListaPecPedidoTransfSimplificada(new PecPedidoTransfSimplificadaModel
            {
                Empresa = peca.Empresa,
                Revenda = peca.Revenda,
                ContatoPedido = peca.Contato,
                NroSolicitacao = peca.NroSolicitacao,
                NroLancamento = peca.NroLancamento,
                ItemEstoque = peca.ItemEstoque.GetValueOrDefault(),
                Status = ' ',
            }, transaction);

            if (transferenciasSimplificada.IsAny())
            {
                // Only rows still in status '0', the status new requests are created with, are
                // cancelled; rows already answered are left untouched.
                var transferenciasNaoAtendidas = transferenciasSimplificada.Where(x => x.Status.Equals('0'));
                if (transferenciasNaoAtendidas.IsAny())
                {
                    foreach (var transfSimplificada in transferenciasNaoAtendidas)
                    {
                        transfSimplificada.Status = '4';
                        // Setting NovoId to the row's own non-zero Id hides the row from
                        // ObterPedidoTransferenciaSimplificada and from later calls of the list
                        // method that leave NovoId null.
                        transfSimplificada.NovoId = transfSimplificada.Id;

                        // Runs in the caller's transaction, while the messages sent next are
                        // posted outside it.
                        AlteraRegistroPecPedidoTransfSimplificada(transfSimplificada, new PecPedidoTransfSimplificadaBaseModel { Id = transfSimplificada.Id }, transaction);
                        EnviarMensagemParaUsuarios(transfSimplificada, usuario, transaction);
                    }
                }
            }
        }

        /// <summary>
        /// Notifies every user registered for the simplified-transfer counter alert. A null
        /// transaction casts to DbTransaction without error, but an IDbTransaction that is not a
        /// DbTransaction makes the cast throw InvalidCastException.
        /// </summary>
        private void EnviarMensagemParaUsuarios(PecPedidoTransfSimplificadaModel item, int usuarioOrigem, IDbTransaction transaction = null)
        {
            var usuariosDestino = new GerAlertaUsuarioModulo().ObterListaGerAlertaUsuario(GerAlertaId.TransferenciaItemSimplificadaBalcao);
            var item_estoque_desc = new PecItemEstoqueModulo(DbContext).ObterDescricaoItem(item.Empresa, item.ItemEstoque, (DbTransaction)transaction);

            var assunto = $"Solicitação de transferência realizada para a revenda [{item.Empresa}.{item.RevendaTransf}] Item [{item.ItemEstoque}] [{item_estoque_desc}] a partir da revenda [{item.Empresa}.{item.Revenda}] atendimento [{item.ContatoPedido}] foi excluído a partir da revenda solicitante.";

            foreach (var usuarioDestino in usuariosDestino)
            {
                EnviarCorreio(usuarioOrigem, usuarioDestino.Usuario, "Solicitação de transferência cancelada", assunto);
            }
        }

        /// <summary>
        /// Deletes by primary key in the given transaction, or with none; the return text reports
        /// the affected-row count, and failures are wrapped with the inner exception's text.
        /// </summary>
        public string ExcluiRegistroPecPedidoTransfSimplificada(int id, IDbTransaction transaction = null)
        {
            var sql = @"DELETE FROM PEC_PEDIDO_TRANSF_SIMPLIFICADA WHERE ID = :Id";

            try
            {
                int iRetorno = DbContext.Execute(sql, new PecPedidoTransfSimplificadaModel { Id = id }, transaction);
                if (iRetorno > 0)
                {
                    return iRetorno + " registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
                
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_PEDIDO_TRANSF_SIMPLIFICADA'." + ex.ToString());                
            }
        }
    }
}
