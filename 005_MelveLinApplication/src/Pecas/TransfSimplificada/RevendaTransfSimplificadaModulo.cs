/*
 * Handles simplified stock transfers of a part between dealers for a service contact, and keeps
 * the service order's part quantities in step with them.
 * ListaRevendasNovaTransferenciaSimplificada builds on the per-target listing to show, for each
 * configured target dealer, the quantities already requested and transferred.
 * RealizarNovaTransferenciaSimplificada checks the requested split against the cart item's pending
 * quantity. It then passes each target line, in order, to ProcessaNovaTransferenciaSimplificada.
 * That method either merges the line into an open record for the same target, or reuses or closes
 * the cart item and adds further cart parts. Every write goes through a shared DbContext
 * transaction, opened here unless the caller supplies one.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using MelveLin.Infra.Interfaces;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Pecas.TransfSimplificada;
using System.Data.Common;
using MelveLin.Application.Televendas.Modulos;
using MelveLin.DTO.Models.Televendas;
using System.Runtime.CompilerServices;
using System;
using System.Linq;
using Newtonsoft.Json;
using MelveLin.DTO.Models.SisLog;
using MelveLin.SisLog.Modulo;

namespace MelveLin.Application.Pecas.TransfSimplificada
{
    public class RevendaTransfSimplificadaModulo : BaseModulo
    {
        /// <summary>
        /// Built over this module's own DbContext, so its reads and writes go through the same
        /// context as the transactions begun here.
        /// </summary>
        private readonly PecPedidoTransfSimplificadaModulo pecPedidoTransfSimplificadaModulo;

        public RevendaTransfSimplificadaModulo() : this(null) { }
        public RevendaTransfSimplificadaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            pecPedidoTransfSimplificadaModulo = new PecPedidoTransfSimplificadaModulo(this.DbContext);
        }

        /// <summary>
        /// Lists the dealers configured as transfer targets for Empresa/Revenda, ordered by ORDEM.
        /// Each row echoes the requested ItemEstoque back as a column. QtdTransferencia always
        /// starts at 0. The left join means a target with no stock row for the item still appears,
        /// and its QtdDisponivel falls back to 0 through coalesce.
        /// </summary>
        public List<RevendaTransfSimplificadaModel> ListaRevendasTransferenciaSimplificada(RevendaTransfSimplificadaRequest request)
        {
            string sql = $@"select PTS.EMPRESA EmpresaTransf, 
                                   PTS.REVENDA_TRANSF RevendaTransf, 
                                   GR.NOME_FANTASIA NomeFantasia, 
                                   PTS.ORDEM,
                                   :ItemEstoque ItemEstoque,
                                   coalesce({FormulasGerais.FormulaDisponivelBalcao},0) QtdDisponivel, 
                                   0 QtdTransferencia 
                              from PEC_TRANSF_SIMPLIFICADA PTS 
                             inner join GER_REVENDA GR on (GR.EMPRESA = PTS.EMPRESA and GR.REVENDA = PTS.REVENDA_TRANSF) 
                              left join PEC_ITEM_REVENDA PIR on (PIR.EMPRESA = PTS.EMPRESA and PIR.REVENDA = PTS.REVENDA_TRANSF and PIR.ITEM_ESTOQUE = :ItemEstoque) 
                             where PTS.EMPRESA = :Empresa 
                               and PTS.REVENDA = :Revenda 
                             order by PTS.ORDEM asc ";

            return DbContext.ObterLista<RevendaTransfSimplificadaModel>(sql, request);
        }

        /// <summary>
        /// Runs two extra queries for each target row from the listing, so the number of round
        /// trips grows with the number of configured targets.
        /// </summary>
        public List<RevendaNovaTransfSimplificadaModel> ListaRevendasNovaTransferenciaSimplificada(RevendaNovaTransfSimplificadaRequest request)
        {
            var listaRevendaTransfSimplificada = ListaRevendasTransferenciaSimplificada( 
                new RevendaTransfSimplificadaRequest()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    ItemEstoque = request.ItemTransferencia.ItemEstoque
                });

            var listaRetorno = new List<RevendaNovaTransfSimplificadaModel>();

            foreach (var revendaTransfSimplificada in listaRevendaTransfSimplificada)
            {
                // Totals the requested and transferred quantities this contact has for the item at
                // this target, counting only statuses '0', '2' and '3'. Records with a non-zero
                // NOVO_ID are skipped, because CriaNovoRegistroTransferenciaSimplificada sets
                // NovoId on a record once a replacement has been created for it.
                string sqlQtdTransfSimplificada = $@"select SUM(COALESCE(PPTS.QTD_PEDIDO,0)) QtdPedido,
                                                            SUM(COALESCE(PPTS.QTD_TRANSF,0)) QtdTransf
                                                       from PEC_PEDIDO_TRANSF_SIMPLIFICADA PPTS
                                                      Where PPTS.EMPRESA = :Empresa
                                                        and PPTS.REVENDA = :Revenda
                                                        and PPTS.CONTATO_PEDIDO = :Contato
                                                        and PPTS.ITEM_ESTOQUE = :ItemEstoque
                                                        and PPTS.REVENDA_TRANSF = :RevendaTransf
                                                        and PPTS.STATUS in ('0','2','3')
                                                        and COALESCE(PPTS.NOVO_ID,0) = 0";

                var quantidade = DbContext.Obter<QuantidadeTransfSimplificada>(sqlQtdTransfSimplificada, new { request.Empresa, request.Revenda, request.Contato, request.ItemTransferencia.ItemEstoque, revendaTransfSimplificada.RevendaTransf });

                // The target already on the cart item always allows a full transfer. Any other
                // target allows one only when the count below finds at least one record with
                // status '2' or '3'.
                bool permitirTransferenciaIntegral = true;
                if (revendaTransfSimplificada.RevendaTransf != request.ItemTransferencia.RevendaTransf)
                {
                    sqlQtdTransfSimplificada = $@"select count(0)
                                              from PEC_PEDIDO_TRANSF_SIMPLIFICADA PPTS
                                             Where PPTS.EMPRESA = :Empresa
                                               and PPTS.REVENDA = :Revenda
                                               and PPTS.CONTATO_PEDIDO = :Contato
                                               and PPTS.ITEM_ESTOQUE = :ItemEstoque
                                               and PPTS.STATUS in ('2','3')
                                               and PPTS.REVENDA_TRANSF = :RevendaTransf ";

                    permitirTransferenciaIntegral = DbContext.ExecuteScalar<int>(sqlQtdTransfSimplificada, new
                    {
                        request.Empresa,
                        request.Revenda,
                        request.Contato,
                        request.ItemTransferencia.ItemEstoque,
                        revendaTransfSimplificada.RevendaTransf
                    }) > 0;
                }


                listaRetorno.Add(new RevendaNovaTransfSimplificadaModel(revendaTransfSimplificada, quantidade, permitirTransferenciaIntegral));
            }

            return listaRetorno;
        }

        /// <summary>
        /// Any exception raised inside the try block is wrapped in a BeltaroException with code
        /// 412. The three validation errors above it are thrown before the try, so they reach the
        /// caller unwrapped.
        /// </summary>
        public string RealizarNovaTransferenciaSimplificada(RealizarNovaTransferenciaSimplificada request, DbTransaction transaction = null)
        {
            if (!request.TransferenciaSimplificada.IsAny())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma revenda para trasferência informada.");
            }

            // Loaded without the transaction parameter, because the transaction is only opened
            // further down.
            var itemCarrinho = pecPedidoTransfSimplificadaModulo.ObterRegistroPecPedidoTransfSimplificadaPeloId(request.ItemTransferencia.Id);

            if (!((new List<Char>() { '0', '2', '3' }).Contains(itemCarrinho.Status)))
            {
                throw new BeltaroParametrosRequestInvalidos("Para realizar uma nova solicitação de transferência é necessário que o item esteja com um dos status [Pedido pendente, Pedido atendido parcialmente ou Pedido rejeitado].");
            }

            // Only lines that raise the quantity and are not blocked are kept. A line with a
            // smaller new quantity is dropped rather than subtracted from the total.
            var listaNovaTransferenciaSimplificada = request.TransferenciaSimplificada.Where((x => ((x.QtdNovaTransferencia - x.QtdTransferencia > 0) && (!x.BloqueiaNovaTransferencia)))).ToList();

            var totalQtdNova = (decimal)listaNovaTransferenciaSimplificada.Sum(x => (x.QtdNovaTransferencia - x.QtdTransferencia));

            var qtdPendente = (decimal)(itemCarrinho.QtdPedido - itemCarrinho.QtdTransf);

            // Example: QtdPedido 10 and QtdTransf 4 give 6 pending. Kept lines with increases of 4
            // and 2 sum to 6 and pass; a total of 5 or 7 is rejected.
            if (totalQtdNova != qtdPendente)
            {
                throw new BeltaroParametrosRequestInvalidos($"Quantidade total informada [{totalQtdNova}] diferente da quantidade pendente/recusada [{qtdPendente}].");
            }

            var indice = 0;
            var telAtendimentoModulo = new TelAtendimentoModulo(DbContext);

            // The transaction is committed or rolled back here only when this method opened it.
            // With a caller's transaction, the caller decides the outcome.
            var commit = transaction == null;

            if (commit)
            {
                transaction = DbContext.BeginTrasaction();
            }

            try
            {
                // Status '2' is the partly fulfilled state named in the validation message above;
                // it changes how the first line is handled and adds an extra cart part.
                bool itemParcial = itemCarrinho.Status == '2';
                foreach (var itemTransf in listaNovaTransferenciaSimplificada)
                {
                    // The index is 1-based. ProcessaNovaTransferenciaSimplificada treats index 1
                    // specially, so it is the first kept line that reuses or closes the original
                    // cart item.
                    indice++;
                    ProcessaNovaTransferenciaSimplificada(new ProcessaNovaTrasferenciaModel() 
                    { 
                        Request = request, 
                        ItemTransf = itemTransf,
                        QtdPendente = qtdPendente,
                        Indice = indice,
                        ItemParcial = itemParcial
                    }, itemCarrinho, telAtendimentoModulo, transaction);
                }

                if (commit)
                {
                    DbContext.CommitTransaction();
                }

                return "Solicitação de transferência realizada.";
            }
            catch (Exception ex)
            {
                if (commit)
                {
                    DbContext.RollbackTransaction();
                }
                throw new BeltaroException($"Erro na solicitação de nova transferência." + "" + ex.ToString(), null, 412);
            }
        }

        /// <summary>
        /// Also called from AlterouTransferenciaExistente with that method's transaction. In that
        /// case commit is false, and any error comes back wrapped to the outer method, which wraps
        /// it again.
        /// </summary>
        public string CancelarTransferenciaSimplificada(IdentificadorTransferenciaSimplificada request, DbTransaction transaction = null)
        {
            var commit = transaction == null;

            if (commit)
            {
                transaction = DbContext.BeginTrasaction();
            }

            try
            {
                // Read inside the transaction so it sees changes already made earlier in the same
                // unit of work.
                var item = pecPedidoTransfSimplificadaModulo.ObterRegistroPecPedidoTransfSimplificadaPeloId(request.ItemTransferencia.Id, transaction);

                if (!((new List<Char>() { '0', '2', '3' }).Contains(item.Status)))
                {
                    throw new BeltaroParametrosRequestInvalidos("Para realizar o cancelamento de transferência é necessário que o item esteja com um dos status [Pedido pendente, Pedido atendido parcialmente ou Pedido rejeitado].");
                }

                var telAtendimentoModulo = new TelAtendimentoModulo(DbContext);

                // For statuses '0' and '3' the part is removed from the service order outright.
                // For status '2' the part is kept, trimmed to what was already transferred.
                if (item.Status == '0' || item.Status == '3')
                {
                    telAtendimentoModulo.AtendimentoOficinaExcluirPeca(new ExcluirItemOrcamentoRequest()
                    {
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        CodigoOrigem = request.CodigoOrigem,
                        Contato = request.Contato,
                        Usuario = request.Usuario,
                        ItemEstoque = request.ItemTransferencia.ItemEstoque,
                        NroSolicitacao = item.NroSolicitacao,
                        NroLancamento = item.NroLancamento,
                        Cliente = request.Cliente,
                        TipoServicoOS = request.TipoServicoOS
                    }, transaction);
                }
                else
                {
                    // Example: QtdPedido 10 with QtdTransf 4 becomes QtdPedido 4 with status '1',
                    // and the service order quantity is then set to 4.
                    item.QtdPedido = item.QtdTransf;
                    item.Status = '1';

                    pecPedidoTransfSimplificadaModulo.AlteraRegistroPecPedidoTransfSimplificada(item, new PecPedidoTransfSimplificadaBaseModel() { Id = item.Id }, transaction);

                    telAtendimentoModulo.AtendimentoOficinaAlterarQuantidadePeca(new QuantidadeItemOrcamentoRequest()
                    {
                        Cliente = request.Cliente,
                        Empresa = request.Empresa,
                        Contato = request.Contato,
                        Revenda = request.Revenda,
                        CodigoOrigem = request.CodigoOrigem,
                        Usuario = request.Usuario,
                        Quantidade = (int)item.QtdPedido,
                        ItemEstoque = request.ItemTransferencia.ItemEstoque,
                        NroLancamento = item.NroLancamento,
                        NroSolicitacao = item.NroSolicitacao,
                        TipoServicoOS = request.TipoServicoOS,
                        NovaTransferencia = true // Nao cria um novo id
                    }, transaction);
                }

                if (commit)
                {
                    DbContext.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                if (commit)
                {
                    DbContext.RollbackTransaction();
                }

                throw new BeltaroException($"Erro na solicitação de nova transferência." + "" + ex.ToString(), null, 412);
            }

            // Only reached when the try block finishes without an exception.
            return "Itens pendentes de transferência cancelados.";
        }

        /// <summary>
        /// The dados argument carries the request, one kept line, the pending total, the 1-based
        /// index and the partial flag. If the line can be merged into an open record for its
        /// target, nothing else is done for it.
        /// </summary>
        private void ProcessaNovaTransferenciaSimplificada(ProcessaNovaTrasferenciaModel dados, PecPedidoTransfSimplificadaModel item, TelAtendimentoModulo telAtendimentoModulo, DbTransaction transaction = null)
        {
            var indice = dados.Indice;
            var request = dados.Request;
            var itemTransf = dados.ItemTransf;
            var qtdPendente = dados.QtdPendente;
            var itemParcial = dados.ItemParcial;

            if (AlterouTransferenciaExistente(request, itemTransf, item, telAtendimentoModulo, indice, transaction)) { return; }

            // The same difference used for filtering and totals in
            // RealizarNovaTransferenciaSimplificada.
            var qtdNova = (decimal)(itemTransf.QtdNovaTransferencia - itemTransf.QtdTransferencia);

            if (indice.Equals(1))
            {
                // For statuses '0' and '3', a new record is cloned for the target and linked to
                // the item through NovoId. For status '2', the item is closed at its transferred
                // quantity instead.
                if ((new List<Char>() { '0', '3' }).Contains(item.Status))
                {
                    CriaNovoRegistroTransferenciaSimplificada(request, item, itemTransf, transaction);
                }
                else
                {
                    item.QtdPedido = item.QtdTransf;
                    item.Status = '1';
                }

                pecPedidoTransfSimplificadaModulo.AlteraRegistroPecPedidoTransfSimplificada(item, new PecPedidoTransfSimplificadaBaseModel() { Id = item.Id }, transaction);

                // Example, status '0' with 6 pending and lines of 4 and 2: the first line gives
                // qtdNova 4, which is not 6, so the service quantity becomes 4. A single line
                // covering all 6 changes nothing here. A partial item is always reset to its
                // QtdTransf.
                if ((qtdNova > 0 && qtdPendente != qtdNova) || itemParcial)
                {
                    telAtendimentoModulo.AtendimentoOficinaAlterarQuantidadePeca(new QuantidadeItemOrcamentoRequest()
                    {
                        Cliente = request.Cliente,
                        Empresa = request.Empresa,
                        Contato = request.Contato,
                        Revenda = request.Revenda,
                        CodigoOrigem = request.CodigoOrigem,
                        Usuario = request.Usuario,
                        Quantidade = itemParcial ? (int)item.QtdTransf : (int)qtdNova,
                        ItemEstoque = request.ItemTransferencia.ItemEstoque,
                        NroLancamento = item.NroLancamento,
                        NroSolicitacao = item.NroSolicitacao,
                        TipoServicoOS = request.TipoServicoOS,
                        NovaTransferencia = true // Nao cria um novo id
                    }, transaction);
                }
            }

            // Later lines always become new cart parts. For a partial item, the first line also
            // becomes one, since the original was closed above rather than reused.
            if (!indice.Equals(1) || itemParcial)
            {
                IncluirPecaTransferencia(request, (int)qtdNova, itemTransf, telAtendimentoModulo, transaction);
            }
        }

        /// <summary>
        /// Adds the part to the contact's cart with zero discount, attaching the target line as the
        /// transfer data. If that fails, it logs the serialized cart request and rethrows with the
        /// original stack.
        /// </summary>
        private void IncluirPecaTransferencia(RealizarNovaTransferenciaSimplificada request, int qtdNova, RevendaTransfSimplificadaModel itemTransf, TelAtendimentoModulo telAtendimentoModulo, DbTransaction transaction = null)
        {
            var itemCarrinho = new TelItemCarrinhoRequest()
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                ItemEstoque = request.ItemTransferencia.ItemEstoque,
                Quantidade = qtdNova,
                CodigoOrigem = request.CodigoOrigem,
                PerDesconto = 0,
                TransferenciaSimplificada = itemTransf
            };

            try
            {
                telAtendimentoModulo.IncluirPecaCarrinho(itemCarrinho, null, transaction);
            }
            catch(Exception ex)
            {
                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"IncluirPecaTransferencia erro ao incluir peça no carrinho: " + JsonConvert.SerializeObject(itemCarrinho),
                    Processo = EnumListaProcessos.Orcamento,
                    Operacao = 4
                }, EnumListaSeveridades.ERROR);

                throw;
            }
        }


        /// <summary>
        /// Only applies when the line already had a transferred quantity and targets a dealer other
        /// than the cart item's. Returns true when an open record (status '0') for that target
        /// absorbed the line, so the caller skips its normal path.
        /// </summary>
        private bool AlterouTransferenciaExistente(RealizarNovaTransferenciaSimplificada request, RevendaNovaTransfSimplificadaModel itemTransf, PecPedidoTransfSimplificadaModel item, TelAtendimentoModulo telAtendimentoModulo, int indice, DbTransaction transaction = null)
        {
            if ((itemTransf.QtdTransferencia > 0) && (itemTransf.RevendaTransf != item.RevendaTransf))
            {
                var existeRegistroAbertoExistente = pecPedidoTransfSimplificadaModulo.ObterListaPecPedidoTransfSimplificada(new PecPedidoTransfSimplificadaModel() 
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    ContatoPedido = request.Contato,
                    ItemEstoque = request.ItemTransferencia.ItemEstoque,
                    Status = '0',
                    RevendaTransf = itemTransf.RevendaTransf
                }, transaction).FirstOrDefault();

                // A null result from FirstOrDefault makes the comparison false, so the method
                // falls through and returns false.
                if ((existeRegistroAbertoExistente?.Status == '0'))
                {
                    // Example: an open record with QtdPedido 3 and a line going from 2 to 5 gives
                    // 3 + 5 - 2 = 6. The value is computed through double and truncated to int.
                    var qtdPedido = (int)((double)existeRegistroAbertoExistente.QtdPedido + itemTransf.QtdNovaTransferencia - itemTransf.QtdTransferencia);
                    existeRegistroAbertoExistente.QtdPedido = qtdPedido;
                    pecPedidoTransfSimplificadaModulo.AlteraRegistroPecPedidoTransfSimplificada(existeRegistroAbertoExistente, new PecPedidoTransfSimplificadaBaseModel() { Id = existeRegistroAbertoExistente.Id }, transaction);

                    telAtendimentoModulo.AtendimentoOficinaAlterarQuantidadePeca(new QuantidadeItemOrcamentoRequest()
                    {
                        Cliente = request.Cliente,
                        Empresa = request.Empresa,
                        Contato = request.Contato,
                        Revenda = request.Revenda,
                        CodigoOrigem = request.CodigoOrigem,
                        Usuario = request.Usuario,
                        Quantidade = qtdPedido,
                        ItemEstoque = request.ItemTransferencia.ItemEstoque,
                        NroLancamento = existeRegistroAbertoExistente.NroLancamento,
                        NroSolicitacao = existeRegistroAbertoExistente.NroSolicitacao,
                        TipoServicoOS = request.TipoServicoOS,
                        NovaTransferencia = true // Nao cria um novo id
                    }, transaction);

                    // On the first line the original cart item is cancelled, so the quantity moved
                    // into the existing record is not also kept on the original.
                    if (indice.Equals(1))
                    {
                        CancelarTransferenciaSimplificada(new IdentificadorTransferenciaSimplificada()
                        {
                            Empresa = request.Empresa,
                            Cliente = request.Cliente,
                            Contato = request.Contato,
                            Revenda = request.Revenda,
                            CodigoOrigem = request.CodigoOrigem,
                            NroLancamento = item.NroLancamento,
                            NroSolicitacao = item.NroSolicitacao,
                            ItemTransferencia = request.ItemTransferencia,
                            Usuario = request.Usuario,
                            TipoServicoOS = request.TipoServicoOS
                        }, transaction);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The clone's QtdPedido is the full QtdNovaTransferencia, not the difference used
        /// elsewhere. The original then records the new record's Id in NovoId, which hides it from
        /// the quantity totals query.
        /// </summary>
        private void CriaNovoRegistroTransferenciaSimplificada(RealizarNovaTransferenciaSimplificada request, PecPedidoTransfSimplificadaModel item, RevendaNovaTransfSimplificadaModel itemTransf, DbTransaction transaction = null)
        {
            var novoRegistro = (PecPedidoTransfSimplificadaModel)item.Clone();
            novoRegistro.UsuarioPedido = request.Usuario;
            novoRegistro.DataPedido = DateTime.Now;
            novoRegistro.Status = '0';
            novoRegistro.RevendaTransf = itemTransf.RevendaTransf;
            novoRegistro.QtdPedido = (decimal)itemTransf.QtdNovaTransferencia;
            pecPedidoTransfSimplificadaModulo.CriaRegistroPecPedidoTransfSimplificada(novoRegistro, transaction);
            item.NovoId = novoRegistro.Id;
            // Only status '0' is changed, to '4'. An item with status '3' gets NovoId set but
            // keeps its status.
            if (item.Status.Equals('0'))
            {
                item.Status = '4';
            }
        }
    }
}
