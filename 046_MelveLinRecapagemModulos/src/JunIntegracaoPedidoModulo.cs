/*
 * Pulls pending orders from the AlvoDor REST service, keeps the ones for the configured company
 * and turns each into local records: a carcass reception or return invoice, or a service order
 * with service and part lines. Cancelled orders undo the matching invoice or service order
 * instead. Each order runs in its own transaction on the shared DbContext, which all sub-modules
 * receive in the constructor. A PUT confirmation is sent before the commit, and log entries
 * gathered in a list are written after each commit and once more at the end. The grouping and
 * observation helpers run only when the detailed-order parameter is "S"; they merge repeated item
 * lines and build the invoice note text.
 */
using MelveLin.DTO.Models.Recapagem;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Recapagem;
using MelveLin.DTO.Results.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina;
using MelveLin.Pecas;
using MelveLin.Pecas.Compartilhado;
using MelveLin.Pecas.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq.Expressions;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulos;
using System.Linq;
using ItensPedido = MelveLin.DTO.Results.Recapagem.ItensPedido;

namespace MelveLin.Recapagem.Modulos
{
    /// <summary>
    /// Classe de lógica para integração de pedidos com a AlvoDor
    /// </summary>
    public class JunIntegracaoPedidoModulo : BaseModulo
    {
        #region Variáveis

        /// <summary>
        /// Company and dealer keys for every query and insert, plus the user id, which is passed to
        /// the invoice and service-order modules and to the cost lookup.
        /// </summary>
        readonly int Empresa;
        readonly int Revenda;
        readonly int Usuario;
        /// <summary>
        /// Integration settings read once in the constructor and never reloaded: service URL,
        /// AlvoDor company code, the three configured movement ids, and the series, transaction
        /// types and payment conditions used for each invoice type.
        /// </summary>
        readonly JunParametroModel Parametros;
        readonly JunParametroModulo junParametroModulo;
        readonly JunIntegracaoRestModulo junIntegracaoRest;
        readonly JunFuncoesGeraisModulo junFuncoesGerais;
        readonly JunPedidoCapaModulo junPedidoCapaModulo;
        readonly JunPedidoItemModulo junPedidoItemModulo;
        readonly JunPedidoNfModulo junPedidoNfModulo;
        readonly JunNotaFiscalModulo junNotaFiscalModulo;
        readonly JunOrdemServicoModulo junOrdemServicoModulo;
        readonly FuncoesGerais funcoesGerais;
        readonly JunMensagemNotificacaoModulo junMensagemNotificacaoModulo;
        readonly JunLogModulo junLogModulo;
        readonly MovimentaItemModulo movimentaItemModulo;
        readonly PecItemRevendaModulo pecItemRevendaModulo;
        /// <summary>
        /// Set again at the start of each order's processing, so every write for one order shares a
        /// single transaction. It is rolled back when the order is rejected or an exception is
        /// thrown.
        /// </summary>
        DbTransaction Transaction { get; set; }

        #endregion Variáveis

        #region Construtor

        /// <summary>
        /// Construtor do módulo
        /// </summary>
        public JunIntegracaoPedidoModulo(int empresa, int revenda, int usuario) : base()
        {
            // These keys are stored before the sub-modules are built, because several constructors
            // below read them.
            this.Empresa = empresa;
            this.Revenda = revenda;
            this.Usuario = usuario;

            // Every module that takes DbContext gets the same instance, so their commands can join
            // the Transaction opened in ProcessaPedidosPendentes. The parameter and REST modules
            // get no context.
            junParametroModulo = new JunParametroModulo();
            junIntegracaoRest = new JunIntegracaoRestModulo();
            junFuncoesGerais = new JunFuncoesGeraisModulo(DbContext);
            junPedidoCapaModulo = new JunPedidoCapaModulo(DbContext);
            junPedidoItemModulo = new JunPedidoItemModulo(DbContext);
            junPedidoNfModulo = new JunPedidoNfModulo(DbContext);
            junNotaFiscalModulo = new JunNotaFiscalModulo(Empresa, Revenda, Usuario, DbContext);
            junOrdemServicoModulo = new JunOrdemServicoModulo(Empresa, Revenda, Usuario, DbContext);
            funcoesGerais = new FuncoesGerais(DbContext);
            junMensagemNotificacaoModulo = new JunMensagemNotificacaoModulo(Empresa, Revenda, DbContext);
            junLogModulo = new JunLogModulo(Empresa, Revenda, Canonico.ECANPECBeltaro);
            movimentaItemModulo = new MovimentaItemModulo(DbContext);
            pecItemRevendaModulo = new PecItemRevendaModulo(DbContext);
            // Loaded last, with the same company and dealer keys. Any null value that later code
            // unwraps with .Value throws only when that value is read during an order.
            Parametros = junParametroModulo.ObterRegistroJunParametro(new JunParametroBaseModel { Empresa = Empresa, Revenda = Revenda });
        }

        #endregion Construtor

        #region Pedido

        /// <summary>
        /// Processa os Pedidos que estão pendentes na AlvoDor.
        /// </summary>
        /// <returns>True/False</returns>
        public bool ProcessaPedidosPendentes()
        {
            // Log entries gathered for the whole run. GravaLog flushes them after each committed
            // order and once more at the end, so entries for skipped orders are written along with
            // a later order's entries.
            List<JunRegistroLog> listaLog = new List<JunRegistroLog>();
            List<JunPedidoResult> listPedido = new List<JunPedidoResult>();

            try
            {
                // Written before the GET, so the attempt appears in the log even when the request
                // fails.
                junLogModulo.AdicionaListaLog("S", "Busca de Pedidos pendentes na AlvoDor - URL " + Parametros.UrlServico, MensagemDirecao.RetornoSolicitacao, MensagemStatus.Pendente, MensagemTipo.Processo, "", "", "", null, ref listaLog);
                // Fetches every pending order. A null result leaves listPedido empty, so the loop
                // below does nothing and the method returns true.
                var result = junIntegracaoRest.IntegracaoGetLista<JunPedidoResult>(Parametros, "/pedido");

                if (result != null)
                {
                    // Only orders whose idEmpresa matches the configured AlvoDor company code are
                    // kept. int.Parse throws if that parameter is not numeric, which lands in the
                    // catch below and aborts the whole run before any order is touched.
                    listPedido = result.Where(x => x.idEmpresa == int.Parse(Parametros.CodigoEmpresaAlvodor)).ToList();
                }

                junLogModulo.AdicionaListaLog("S", "Retorno da busca de Pedidos pendentes na AlvoDor - URL " + Parametros.UrlServico, MensagemDirecao.Envio, MensagemStatus.Sucesso, MensagemTipo.Resposta, "", "", "", listPedido, ref listaLog);

            }
            catch (Exception ex)
            {
                // A failed fetch is logged and rethrown wrapped in BeltaroException. The order
                // loop never runs, so no transaction is opened.
                junLogModulo.AdicionaListaLog("N", "Falha ao buscar pedidos pendentes", MensagemDirecao.Requisicao, MensagemStatus.Erro, MensagemTipo.Exception, BeltaroException.StackTraceList(new StackTrace(true)), ex.ToString(), ex.Message, null, ref listaLog, true);
                throw new BeltaroException(ex, "Falha ao buscar pedidos pendentes", ex.ToString(), new StackTrace(true));
            }

            // Orders are handled one by one. An order rejected by a check is skipped with
            // continue, but an exception in any order is rethrown and stops the run, leaving the
            // rest for a later call.
            foreach (var item in listPedido)
            {
                // verifica se o cliente existe no MelveLin
                var cliente = junFuncoesGerais.RetornaClienteCodigoAlvoDor(item.cliente.cdPessoa);

                // A return of 0 means no customer is mapped to this AlvoDor person code. The order
                // is skipped without a transaction and without confirmation, so it stays pending
                // at AlvoDor and comes back on the next run.
                if (cliente == 0)
                {
                    junLogModulo.AdicionaListaLog("N", $"Pedido não processado. Não encontrou cadastro do cliente no MelveLin. Pedido {item.id} - Cliente {item.cliente.nmRazaoSocial}", MensagemDirecao.Requisicao, MensagemStatus.Erro, MensagemTipo.Exception, "", "", "", item, ref listaLog);
                    continue;
                }

                // buscar todos os produtos que não estão parametrizados (mostrar quais produtos estão faltando e não processar nenhum pedido)
                var listaIdMovimento = item.itensPedido.Where(x => x.idMovimentacao != Parametros.RecCarIdMovimentoAlvodor &&
                                                                   x.idMovimentacao != Parametros.DevCarIdMovimentoAlvodor &&
                                                                   x.idMovimentacao != Parametros.AbeOsIdMovimentoAlvodor &&
                                                                   x.idMovimentacao != 0)
                                                       .Select(x => x.item).ToList();

                // An item is rejected when its idMovimentacao is non-zero and matches none of the
                // three configured ids. Example: with reception 10, return 11 and service 12, an
                // item with 13 rejects the whole order before any transaction is opened. The order
                // is not confirmed, so it stays pending at AlvoDor.
                if (listaIdMovimento.Count() > 0)
                {
                    // log erro. não foi possível processar o pedido
                    junLogModulo.AdicionaListaLog("N", $"Pedido não processado. Existem IdMovimentacao nos itens do pedido, que não estão parametrizados no Beltaro DMSdo {item.id} - Cliente {item.cliente.nmRazaoSocial}", MensagemDirecao.Requisicao, MensagemStatus.Erro, MensagemTipo.Exception, "", "", "", item, ref listaLog);
                    continue;
                }

                // contagem de itens de produtos sem o Id da movimentaçao
                // representa itens do produto em uma O.S
                int qtdeItensOs = item.itensPedido.Where(x => x.idMovimentacao == 0).Count();
                // Both counts are taken from the raw item list, before any grouping, and decide
                // the service-order type at creation. Zero marks a part line; the configured
                // service id marks a service line.
                int qtdeItensServico = item.itensPedido.Where(x => x.idMovimentacao == Parametros.AbeOsIdMovimentoAlvodor).Count();

                // movimento capa para NF Recepção de carcaça
                FatMovimentoCapaDadosModel movimentoCapa = new FatMovimentoCapaDadosModel();

                // controle para inclusao em NF de uma única vez
                // crio a NF na primeira vez que entrar na lógica
                bool bCriaNFRecepcao = true;

                // controle para inclusao em NF de uma única vez
                // crio a NF na primeira vez que entrar na lógica
                bool bCriaNFDevolucao = true;

                // controle para inclusao em OS de uma única vez
                // crio a OS na primeira vez que entrar na lógica
                bool bCriaOS = true;

                // variavel para capturar o contador da nota
                int contador = 0;

                // variavel para capturar o contador da nota de devolução
                int contadorDev = 0;

                // variavel para capturar o número da OS
                int nroOs = 0;

                // capturar o contato da OS para gravação de itens
                int contatoOS = 0;

                // The transaction opens only after the customer and movement checks pass, so
                // orders skipped above leave nothing to roll back.
                Transaction = DbContext.BeginTrasaction();

                try
                {
                    // Buscar se o Pedido já foi gravado em outro processo.
                    if (item.stPedido == "N")
                    {
                        // An empty emission date falls back to the current time. A text
                        // DateTime.Parse cannot read throws, and the outer catch rolls back and
                        // stops the run.
                        DateTime emissao = string.IsNullOrEmpty(item.emissao) ? DateTime.Now : DateTime.Parse(item.emissao);

                        // An order header left by an earlier run is reused and not inserted again.
                        // The invoice, service-order and item writes below still run for it.
                        var jPedidoCapa = junPedidoCapaModulo.ObterRegistroJunPedidoCapa(new JunPedidoCapaBaseModel { Empresa = Empresa, Revenda = Revenda, Pedido = item.id }, Transaction);

                        if (jPedidoCapa == null)
                        {
                            // StatusEnvioAlvodor starts as 'N' and becomes "C" only after the
                            // confirmation PUT. DtaEntrega stays null when the delivery text does
                            // not parse. StatusPedidoAlvodor keeps only the first character of
                            // stPedido.
                            JunPedidoCapaModel jPedidoCapa1 = new JunPedidoCapaModel()
                            {
                                Empresa = Empresa,
                                Revenda = Revenda,
                                Pedido = item.id,
                                Cliente = cliente,
                                DtaEmissao = emissao,
                                DtaEntrega = DateTime.TryParse(item.entrega, out DateTime emissao1) ? emissao1 : null,
                                CodigoVendedorAlvodor = item.cdVendedor,
                                Observacao = item.observacao.Truncate(200),
                                NroOs = null,
                                StatusEnvioAlvodor = 'N',
                                CodigoEmpresaAlvodor = item.idEmpresa.ToString(),
                                CondicaoPagamentoAlvodor = item.cdCondPagto, 
                                StatusPedidoAlvodor = item.stPedido[0]
                            };

                            jPedidoCapa = jPedidoCapa1;

                            // Inserted inside the order's transaction, so a later rollback also
                            // removes this header.
                            junPedidoCapaModulo.CriaRegistroJunPedidoCapa(jPedidoCapa!, Transaction);
                        }

                        // controle de conferencia se todos os itens de um pedido atendem as regras para gravação
                        int bTodosItensPedidoOkRecCar = 0;
                        // Separate running counters for reception and return lines. Each one gives
                        // the Ordem value of its invoice lines: 1, 2, 3 in the order the lines are
                        // met.
                        int bTodosItensPedidoOkDevCar = 0;
                        // Set to false only by a part-line failure. That failure breaks out of the
                        // item loop and leads to the rollback below.
                        bool bTodosItensPedidoOk = true;

                        // Filled only while items are grouped. Each entry sums the service lines
                        // for one item id so they can be written as invoice note text.
                        List<JunPedidoItemObs> lObs = new List<JunPedidoItemObs>();

                        if (!Parametros.PedidoDetalhado.IsNullOrEmpty() && Parametros.PedidoDetalhado.Equals("S"))
                        {
                             // Replaces the order's items with the merged list, so the sums,
                             // counts of lines and loop below all work on grouped lines. The
                             // service-order type counts above were already taken from the raw
                             // lines.
                             List<ItensPedido> listaItensPedidos = AgruparItensPedidos(item.itensPedido, lObs);
                            item.itensPedido = listaItensPedidos;
                        }

                        // procesa os PedidoItem do pedido
                        foreach (var itempedido in item.itensPedido)
                        {
                            // Each line is sent down exactly one path: reception invoice, return
                            // invoice, or service order (service id or zero). The movement check
                            // above guarantees no other id reaches this point.
                            if (itempedido.idMovimentacao == Parametros.RecCarIdMovimentoAlvodor)
                            {
                                // pre-criando a NF com o somatorio dos itens de REC. de Carcaça
                                if (bCriaNFRecepcao)
                                {
                                    // The invoice header carries the total of every line with this
                                    // movement. For example, reception lines of 100, 50 and 25
                                    // give a header ValorTotal of 175, written before the first
                                    // line is added.
                                    decimal somaValTotal = item.itensPedido
                                        .Where(x => x.idMovimentacao == itempedido.idMovimentacao)
                                        .Select(x => x.vlTotal)
                                        .Sum();

                                    JunNotaFiscalRequest junNotaFiscalRequest =
                                        new JunNotaFiscalRequest
                                        {
                                            Cliente = cliente,
                                            Situacao = "A",
                                            DesContato = "RECEPCAO DE CARCACA DE PNEU",
                                            ModalidadeNf = 'L',
                                            StatusNf = 'A',
                                            ValorTotal = somaValTotal,
                                            TipoTransacao = Parametros.RecCarTipoTransacao,
                                            SerieNf = Parametros.RecCarSerieNf!,
                                            ViaTransporte = Parametros.RecCarViaTransporte!.Value,
                                            CodModeloNf = Parametros.RecCarCodModeloNf,
                                            Observacao = item.observacao.Truncate(50)
                                        };

                                    // The returned header supplies the number, series, type and
                                    // counter used by the payment, link and line records. If its
                                    // Contato or Fatoperacao is null, the .Value below throws, and
                                    // the catch rolls back the order.
                                    movimentoCapa = junNotaFiscalModulo.GravaNFCapa(junNotaFiscalRequest, Transaction);

                                    // Forma de pagamento para Nota.
                                    junNotaFiscalModulo.GravaNFOfiFormaPagamento(movimentoCapa.Contato!.Value, Parametros.RecCarCondicaoPagamento!.Value, (decimal)somaValTotal, movimentoCapa.Fatoperacao!.Value, Transaction);

                                    // Links the order to its invoice with TipoNota 'R'. The
                                    // cancellation path reads this link to find the invoice to
                                    // delete. The sequence number is drawn inside the same
                                    // transaction.
                                    JunPedidoNfModel junPedidoNfModel =
                                        new JunPedidoNfModel
                                        {
                                            Empresa = Empresa,
                                            Revenda = Revenda,
                                            Sequencia = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "JUN_PEDIDO_NF", "SEQUENCIA", 1, String.Empty, 0, Transaction),
                                            Pedido = item.id,
                                            NumeroNotaFiscal = movimentoCapa.NumeroNotaFiscal,
                                            SerieNotaFiscal = movimentoCapa.SerieNotaFiscal,
                                            TipoTransacao = movimentoCapa.TipoTransacao,
                                            Contador = movimentoCapa.Contador,
                                            TipoNota = 'R',
                                            Observacao = itempedido.observacao.Truncate(200)
                                        };

                                    // Inserir registro em JUN_PEDIDO_NF
                                    junPedidoNfModulo.CriaRegistroJunPedidoNf(junPedidoNfModel, Transaction);

                                    // The user notification is written in the same transaction, so
                                    // a rollback also removes it.
                                    junMensagemNotificacaoModulo.GravaMensagemNotificacaoUsuario(TipoNotificacao.NFRecap, "ALVODOR - NF Recepção de Carcaça"
                                        , $"NF Descrição Livre {movimentoCapa.NumeroNotaFiscal}-{movimentoCapa.SerieNotaFiscal}, para recepção de carcaça gravada com sucesso."
                                                                                                                                                          + $" Pedido: {item.id} - Cliente: {item.cliente.nmRazaoSocial} - CPF/CNPJ: {item.cliente.nrCpfCnpj}."
                                        , Transaction);

                                    // Clearing the flag keeps later reception lines of this order
                                    // from creating a second invoice header; they are added to the
                                    // first one.
                                    bCriaNFRecepcao = false;
                                }   // fim bCriaNFRecepcao

                                // Incremented before the request is built, so the first reception
                                // line gets Ordem 1.
                                bTodosItensPedidoOkRecCar++;

                                // The line points at the invoice held in movimentoCapa, which is
                                // the header most recently created in this order. Quantity is
                                // converted to double and the line is written with no discount.
                                JunNotaFiscalDescLivreRequest junNotaFiscalDescLivreRequest =
                                    new JunNotaFiscalDescLivreRequest
                                    {
                                        Cliente = cliente,
                                        TipoTransacao = Parametros.RecCarTipoTransacao,
                                        NumeroNotaFiscal = movimentoCapa.NumeroNotaFiscal,
                                        SerieNotaFiscal = movimentoCapa.SerieNotaFiscal,
                                        CodigoTributacao = Parametros.RecCarCodigoTributacao!.Value,
                                        CodigoItem = itempedido.item.id.ToString(),
                                        Descricao = itempedido.item.descricao.Truncate(300),
                                        Quantidade = (double)itempedido.qtd,
                                        Valor = itempedido.vlTotal,
                                        Desconto = 0,
                                        Ordem = bTodosItensPedidoOkRecCar
                                    };

                                // Adds one free-description line to the invoice header created
                                // above.
                                junNotaFiscalModulo.GravaNFDescLivre(junNotaFiscalDescLivreRequest, Transaction);

                            }   // BUSCA DADOS REC. DE CARCAÇA
                            else if (itempedido.idMovimentacao == Parametros.DevCarIdMovimentoAlvodor)
                            {
                                // pre-criando a NF com o somatorio dos itens de DEVOLUÇÃO de Carcaça
                                if (bCriaNFDevolucao)
                                {
                                    // Same total-first approach as reception, limited to return
                                    // lines. For example, two return lines of 40 and 60 give a
                                    // header of 100.
                                    decimal somaValTotal = item.itensPedido
                                        .Where(x => x.idMovimentacao == itempedido.idMovimentacao)
                                        .Select(x => x.vlTotal)
                                        .Sum();

                                    JunNotaFiscalRequest junNotaFiscalRequest =
                                        new JunNotaFiscalRequest
                                        {
                                            Cliente = cliente,
                                            Situacao = "A",
                                            DesContato = "DEVOLUCAO DE CARCACA DE PNEU",
                                            ModalidadeNf = 'L',
                                            StatusNf = 'A',
                                            ValorTotal = somaValTotal,
                                            TipoTransacao = Parametros.DevCarTipoTransacao,
                                            SerieNf = Parametros.DevCarSerieNf,
                                            ViaTransporte = Parametros.DevCarViaTransporte!.Value,
                                            CodModeloNf = Parametros.DevCarCodModeloNf,
                                            Observacao = item.observacao.Truncate(50)
                                        };

                                    // The return header replaces the value held in movimentoCapa.
                                    // Later lines read their number, series and counter from it.
                                    movimentoCapa = junNotaFiscalModulo.GravaNFCapa(junNotaFiscalRequest, Transaction);

                                    // Forma de pagamento para Nota.
                                    junNotaFiscalModulo.GravaNFOfiFormaPagamento(movimentoCapa.Contato!.Value, Parametros.DevCarCondicaoPagamento!.Value, (decimal)somaValTotal, movimentoCapa.Fatoperacao!.Value, Transaction);

                                    // TipoNota 'D' marks this link as the return invoice for the
                                    // order.
                                    JunPedidoNfModel junPedidoNfModel =
                                        new JunPedidoNfModel
                                        {
                                            Empresa = Empresa,
                                            Revenda = Revenda,
                                            Sequencia = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "JUN_PEDIDO_NF", "SEQUENCIA", 1, String.Empty, 0, Transaction),
                                            Pedido = item.id,
                                            NumeroNotaFiscal = movimentoCapa.NumeroNotaFiscal,
                                            SerieNotaFiscal = movimentoCapa.SerieNotaFiscal,
                                            TipoTransacao = movimentoCapa.TipoTransacao,
                                            Contador = movimentoCapa.Contador,
                                            TipoNota = 'D',
                                            Observacao = itempedido.observacao.Truncate(200)
                                        };

                                    // Inserir registro em JUN_PEDIDO_NF
                                    junPedidoNfModulo.CriaRegistroJunPedidoNf(junPedidoNfModel, Transaction);

                                    // Notification for the return invoice, written inside the
                                    // order's transaction.
                                    junMensagemNotificacaoModulo.GravaMensagemNotificacaoUsuario(TipoNotificacao.NFDevol, "ALVODOR - NF Devolução de Carcaça"
                                        , $"NF Descrição Livre {movimentoCapa.NumeroNotaFiscal}-{movimentoCapa.SerieNotaFiscal}, para devolução de carcaça gravada com sucesso."
                                                                                                                                  + $" Pedido: {item.id} - Cliente: {item.cliente.nmRazaoSocial} - CPF/CNPJ: {item.cliente.nrCpfCnpj}."
                                        , Transaction);

                                    // From here on, return lines are appended to the return header
                                    // already created.
                                    bCriaNFDevolucao = false;
                                }  // fim bCriaNFDevolucao

                                // Numbering for return lines is separate from reception numbering
                                // and also starts at 1.
                                bTodosItensPedidoOkDevCar++;

                                // Built like the reception line but with the return tax code and
                                // transaction type. Both unwrapped parameters must be set, or
                                // .Value throws.
                                JunNotaFiscalDescLivreRequest junNotaFiscalDescLivreRequest =
                                    new JunNotaFiscalDescLivreRequest
                                    {
                                        Cliente = cliente,
                                        TipoTransacao = Parametros.DevCarTipoTransacao,
                                        NumeroNotaFiscal = movimentoCapa.NumeroNotaFiscal,
                                        SerieNotaFiscal = movimentoCapa.SerieNotaFiscal,
                                        CodigoTributacao = Parametros.DevCarCodigoTributacao!.Value,
                                        CodigoItem = itempedido.item.id.ToString(),
                                        Descricao = itempedido.item.descricao.Truncate(300),
                                        Quantidade = (double)itempedido.qtd,
                                        Valor = itempedido.vlTotal,
                                        Desconto = 0,
                                        Ordem = bTodosItensPedidoOkDevCar
                                    };

                                // Adds the return line to the invoice header created for this
                                // order.
                                junNotaFiscalModulo.GravaNFDescLivre(junNotaFiscalDescLivreRequest, Transaction);

                            }   // BUSCA DADOS DEVOLUÇÃO DE CARCAÇA
                            else if (itempedido.idMovimentacao == Parametros.AbeOsIdMovimentoAlvodor || (itempedido.idMovimentacao == 0))   // MONTAGEM DA OS
                            {
                                // Only the first service or part line opens the service order.
                                // Every later line of the same kind is added to it.
                                if (bCriaOS)
                                {
                                    // busca o tipo
                                    string? tipoos = "";
                                    // Type from the raw counts. Parts 2 and services 1 give "T",
                                    // parts only give "P", services only give "S". Both zero
                                    // cannot happen here, because this branch is reached only
                                    // through such a line.
                                    if ((qtdeItensOs > 0) && (qtdeItensServico > 0))
                                    {
                                        tipoos = "T";
                                    }
                                    else if (qtdeItensOs > 0)
                                    {
                                        tipoos = "P";
                                    }
                                    else if (qtdeItensServico > 0)
                                    {
                                        tipoos = "S";
                                    }

                                    // GravaOS fills contatoOS, nroOs, contador and contadorDev by
                                    // reference. Service lines use contador and part lines use
                                    // contadorDev, so nothing below works before this call.
                                    junOrdemServicoModulo.GravaOS(cliente, ref contatoOS, ref nroOs, ref contador, ref contadorDev, tipoos, item.observacao, Transaction);
                                    // Stores the service-order number on the order header. The
                                    // cancellation path reads it from there to find the service
                                    // order.
                                    junPedidoCapaModulo.AtualizaNroOsJunPedidoCapa(Empresa, Revenda, item.id, nroOs, Transaction);

                                    junMensagemNotificacaoModulo.GravaMensagemNotificacaoUsuario(TipoNotificacao.AberturaOS, "ALVODOR - Abertura de OS"
                                    , $"OS {nroOs} aberta com sucesso."
                                    + $" Pedido: {item.id} - Cliente: {item.cliente.nmRazaoSocial} - CPF/CNPJ: {item.cliente.nrCpfCnpj}."
                                    , Transaction);

                                    bCriaOS = false;
                                }

                                // A service line is written twice: as a requested service on the
                                // service order, and as a JUN_PEDIDO_ITEM row with no stock item
                                // and the default service from the parameters.
                                if (itempedido.idMovimentacao == Parametros.AbeOsIdMovimentoAlvodor)
                                {
                                    // Sends quantity, unit price, discount and the AlvoDor
                                    // description. The emission date parsed above is used as the
                                    // request date.
                                    junOrdemServicoModulo.GravaServicoSolicitadoOS(contatoOS, nroOs, contador, (double)itempedido.qtd, itempedido.vlUnitario, itempedido.vlDesconto, itempedido.item.descricao, emissao, Transaction);

                                    // Mirrors the service line locally. The description is cut to
                                    // 100 characters and the observation to 200.
                                    JunPedidoItemModel junPedidoItemModel =
                                    new JunPedidoItemModel
                                    {
                                        Empresa = Empresa,
                                        Revenda = Revenda,
                                        Sequencia = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "JUN_PEDIDO_ITEM", "SEQUENCIA", 1, String.Empty, 0, Transaction),
                                        Pedido = item.id,
                                        CodigoItemAlvodor = itempedido.item.id,
                                        Descricao = itempedido.item.descricao.Truncate(100),
                                        ItemEstoque = null,
                                        Servico = Parametros.AbeOsServicoPadrao,
                                        Quantidade = itempedido.qtd,
                                        ValUnitario = itempedido.vlUnitario,
                                        ValTotal = itempedido.vlTotal,
                                        ValDesconto = itempedido.vlDesconto,
                                        Observacao = itempedido.observacao.Truncate(200),
                                        IdMovimentacaoAlvodor = itempedido.idMovimentacao,
                                        UnidadeMedidaAlvodor = itempedido.item.unMedida
                                    };

                                    // Inserted with a sequence number drawn in the same
                                    // transaction, so a rollback frees nothing that another order
                                    // could see.
                                    junPedidoItemModulo.CriaRegistroJunPedidoItem(junPedidoItemModel, Transaction);
                                }
                                else if (itempedido.idMovimentacao == 0)
                                {
                                    // buscar itempeca via codigoalvodor para saber se o item está parametrizado no MelveLin
                                    int itemPeca = junFuncoesGerais.RetornaItemEstoqueCodAlvoDor(Empresa, Revenda, itempedido.item.id, Transaction);

                                    // A part with no local stock item stops the whole order. The
                                    // flag and break skip the remaining lines, and the rollback
                                    // below also removes the service order and invoices already
                                    // written for this order.
                                    if (itemPeca == 0)
                                    {
                                        junLogModulo.AdicionaListaLog("N", $"Item do pedido não processado. Não encontrou cadastro do Item no MelveLin. Item {itempedido.item.id} - {itempedido.item.descricao}", MensagemDirecao.Requisicao, MensagemStatus.Erro, MensagemTipo.Exception, "", "", "", item, ref listaLog);
                                        bTodosItensPedidoOk = false;
                                        break;
                                    }

                                    // ----------------------------------------------------------------------------------------------------------------------------------------
                                    // buscar o custo do item. var custo
                                    decimal custo = (decimal)PecItemRevendaModulo.ObtemInfoCustoItem(Empresa, Revenda, itemPeca, Usuario).CustoMedio!;

                                    // buscar montagem com quantidade de itens disponiveis pra montagem. var qtdomonProduto                                
                                    double qtdomonProduto = pecItemRevendaModulo.ObtemQuantidadesItemRevenda(Empresa, Revenda, itemPeca, Transaction).QuantidadeLitigio;

                                    // Stock is taken from the litigation balance with a tolerance
                                    // of 0.001. A request of 2 passes when the balance is 1.999 or
                                    // more. When it passes, the quantity is moved from LITIGIO to
                                    // OFICINA as a negative amount.
                                    if (qtdomonProduto >= (double)(itempedido.qtd - 0.001m))
                                    {
                                        // atualiza estoque na quantidade Litigio                                    
                                        movimentaItemModulo.MovimentaItem(Empresa, Revenda, itemPeca, "LITIGIO", "OFICINA", (double)((double)itempedido.qtd * -1.0), DateTime.Now, Transaction);
                                    }
                                    else
                                    {
                                        // Not enough balance is handled like an unmapped part:
                                        // logged, flagged, and the item loop stops before anything
                                        // else is written for this line.
                                        junLogModulo.AdicionaListaLog("N", $"Item do pedido não processado.. Item {itempedido.item.id} - {itempedido.item.descricao} com quantidade solicitada [{itempedido.qtd}] maior do que a quantidade litigio [{qtdomonProduto}]", MensagemDirecao.Requisicao, MensagemStatus.Erro, MensagemTipo.Exception, "", "", "", item, ref listaLog);
                                        bTodosItensPedidoOk = false;
                                        break;
                                    }
                                    // ----------------------------------------------------------------------------------------------------------------------------------------

                                    junOrdemServicoModulo.GravaPecaSolicitadaOS(contatoOS, nroOs, contadorDev, itemPeca, itempedido.qtd, custo, emissao, Transaction);

                                    // Local mirror of the part line. ItemEstoque holds the stock
                                    // item found above and Servico stays null, which is the
                                    // reverse of a service row.
                                    JunPedidoItemModel junPedidoItemModel =
                                    new JunPedidoItemModel
                                    {
                                        Empresa = Empresa,
                                        Revenda = Revenda,
                                        Sequencia = funcoesGerais.BuscaProximoNumeroTran(Empresa, Revenda, "JUN_PEDIDO_ITEM", "SEQUENCIA", 1, String.Empty, 0, Transaction),
                                        Pedido = item.id,
                                        CodigoItemAlvodor = itempedido.item.id,
                                        Descricao = itempedido.item.descricao.Truncate(100),
                                        ItemEstoque = itemPeca,
                                        Servico = null,
                                        Quantidade = itempedido.qtd,
                                        ValUnitario = itempedido.vlUnitario,
                                        ValTotal = itempedido.vlTotal,
                                        ValDesconto = itempedido.vlDesconto,
                                        Observacao = itempedido.observacao.Truncate(200),
                                        IdMovimentacaoAlvodor = itempedido.idMovimentacao,
                                        UnidadeMedidaAlvodor = itempedido.item.unMedida
                                    };

                                    // Written after the part request and stock move, so all three
                                    // exist together or the rollback removes all of them.
                                    junPedidoItemModulo.CriaRegistroJunPedidoItem(junPedidoItemModel, Transaction);
                                }   // bAbeOS
                            }   // MONTAGEM DA OS
                        }   // JunPedidoItem

                        // lObs is non-empty only after grouping. The repeated parameter check
                        // keeps the note insert tied to detailed mode.
                        if (lObs.Count > 0)
                        {
                            if (!Parametros.PedidoDetalhado.IsNullOrEmpty() && Parametros.PedidoDetalhado.Equals("S"))
                            {
                                // Only service lines go into lObs, and every service line opens
                                // the service order first, so contatoOS already holds that order's
                                // contact here.
                                InsereDadoAdicionalNF(Empresa, Revenda, contatoOS, MontarObservacao(lObs), Transaction);
                            }
                        }

                        // A part-item failure discards everything written for this order. No
                        // confirmation is sent, so AlvoDor keeps the order pending.
                        if (!bTodosItensPedidoOk)
                        {
                            // Undoes the order header, service order, stock moves and
                            // notifications for this order. Log entries stay in listaLog and are
                            // written later.
                            DbContext.RollbackTransaction(Transaction);
                            continue;
                        }
                        
                    } if (item.stPedido == "C")
                    {
                        // A cancellation uses the same transaction opened for this order. It also
                        // runs after the new-order block if stPedido was "N", but that block
                        // cannot leave stPedido as "C".
                        var jPedidoCapa = junPedidoCapaModulo.ObterRegistroJunPedidoCapa(new JunPedidoCapaBaseModel { Empresa = Empresa, Revenda = Revenda, Pedido = item.id }, Transaction);

                        // A cancellation for an order that was never recorded here does nothing
                        // locally, but it is still confirmed to AlvoDor.
                        if (jPedidoCapa != null)
                        {
                            // REC. DE CARCAÇA
                            if ((item.itensPedido[0].idMovimentacao == Parametros.RecCarIdMovimentoAlvodor) || (item.itensPedido[0].idMovimentacao == Parametros.DevCarIdMovimentoAlvodor))
                            {
                                // The undo path is picked from the first item alone; an order with
                                // no items throws here and the outer catch stops the run. With no
                                // invoice link on record, nothing is deleted, but the status
                                // update and confirmation still run.
                                var jPedidoNf = junPedidoNfModulo.ObterRegistroJunPedidoNf(Empresa, Revenda, item.id, Transaction);

                                if (jPedidoNf != null)
                                {
                                    // verificar se a NF está "Aberta", para poder excluir
                                    var statusNfDescLivre = DbContext.ExecuteScalar<string>(
                                                   @"Select STATUS
                                                      from FAT_MOVIMENTO_CAPA
                                                     WHERE EMPRESA = :Empresa
                                                       AND REVENDA = :Revenda
                                                       AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                                       AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                                       AND TIPO_TRANSACAO = :TipoTransacao
                                                       AND CONTADOR = :Contador",
                                                   new
                                                   {
                                                       Empresa = Empresa,
                                                       Revenda = Revenda,
                                                       NumeroNotaFiscal = jPedidoNf.NumeroNotaFiscal,
                                                       SerieNotaFiscal = jPedidoNf.SerieNotaFiscal,
                                                       TipoTransacao = jPedidoNf.TipoTransacao,
                                                       Contador = jPedidoNf.Contador
                                                   }, transaction: Transaction);

                                    // Only an invoice in status "A" may be removed. Any other
                                    // status, or no row at all, rolls back and skips the order
                                    // without confirmation, so AlvoDor sends it again.
                                    if (statusNfDescLivre != "A")
                                    {
                                        junLogModulo.AdicionaListaLog("N", $"Pedido {item.id} não pode cancelar. NF Descrição Livre não está Aberta/Em Andamento", MensagemDirecao.Requisicao, MensagemStatus.Erro, MensagemTipo.Exception, "", "", "", item, ref listaLog);
                                        DbContext.RollbackTransaction(Transaction);
                                        continue;
                                    }

                                    // Identifies the invoice by the same four keys stored in the
                                    // order-invoice link when it was created.
                                    JunExclusaoNotaFiscalDescricaoLivreRequest junExclusaoNotaFiscalDescricaoLivreRequest =
                                        new JunExclusaoNotaFiscalDescricaoLivreRequest
                                        {
                                            Pedido = item.id,
                                            NumeroNotaFiscal = jPedidoNf.NumeroNotaFiscal,
                                            SerieNotaFiscal = jPedidoNf.SerieNotaFiscal,
                                            TipoTransacao = jPedidoNf.TipoTransacao,
                                            Contador = jPedidoNf.Contador
                                        };

                                    // Deletes the invoice inside the order's transaction, so a
                                    // failure later in this order brings it back.
                                    junNotaFiscalModulo.ExcluirNfDescricaoLivre(junExclusaoNotaFiscalDescricaoLivreRequest, Transaction);

                                    // The notification type follows the first item's movement:
                                    // reception when it matches the reception id, otherwise
                                    // return.
                                    if (item.itensPedido[0].idMovimentacao == Parametros.RecCarIdMovimentoAlvodor)
                                    {
                                        junMensagemNotificacaoModulo.GravaMensagemNotificacaoUsuario(TipoNotificacao.NFRecap, "ALVODOR - Exclusão NF Recepção de Carcaça"
                                           , $"NF Descrição Livre {jPedidoNf.NumeroNotaFiscal}-{jPedidoNf.SerieNotaFiscal}, para recepção de carcaça excluída com sucesso."
                                                                                                                                                             + $" Pedido: {item.id} - Cliente: {item.cliente.nmRazaoSocial} - CPF/CNPJ: {item.cliente.nrCpfCnpj}."
                                           , Transaction);
                                    }
                                    else
                                    {
                                        junMensagemNotificacaoModulo.GravaMensagemNotificacaoUsuario(TipoNotificacao.NFDevol, "ALVODOR - Exclusão NF Devolução de Carcaça"
                                         , $"NF Descrição Livre {jPedidoNf.NumeroNotaFiscal}-{jPedidoNf.SerieNotaFiscal}, para devolução de carcaça excluída com sucesso."
                                                                                                                                       + $" Pedido: {item.id} - Cliente: {item.cliente.nmRazaoSocial} - CPF/CNPJ: {item.cliente.nrCpfCnpj}."
                                         , Transaction);
                                    }
                                }
                            }   // FIM REC. DE CARCAÇA E DEV.
                            else if (item.itensPedido[0].idMovimentacao == Parametros.AbeOsIdMovimentoAlvodor || (item.itensPedido[0].idMovimentacao == 0))
                            {
                                // A missing or zero service-order number skips the cancel. The
                                // order status is still updated and confirmed.
                                if (jPedidoCapa.NroOs > 0)
                                {
                                    // CancelaOS needs the service order's contact, read here from
                                    // the service-order table by its number.
                                    contatoOS = DbContext.ExecuteScalar<int>(
                                                  @"Select CONTATO
                                                      from OFI_ORDEM_SERVICO
                                                     where EMPRESA = :Empresa
                                                       and REVENDA = :Revenda
                                                       and NRO_OS = :NroOs",
                                                  new { Empresa = Empresa, Revenda = Revenda, NroOs = jPedidoCapa.NroOs }, transaction: Transaction);

                                    // NroOs is known to be positive here, so the unwrap cannot
                                    // fail.
                                    junOrdemServicoModulo.CancelaOS(contatoOS, jPedidoCapa.NroOs!.Value, item.id, Transaction);

                                    junMensagemNotificacaoModulo.GravaMensagemNotificacaoUsuario(TipoNotificacao.CancelamentoOS, "ALVODOR - Cancelamento de OS"
                                        , $"OS {jPedidoCapa.NroOs} cancelada com sucesso."
                                        + $" Pedido: {item.id} - Cliente: {item.cliente.nmRazaoSocial} - CPF/CNPJ: {item.cliente.nrCpfCnpj}."
                                        , Transaction);
                                }
                            }   // FIM ABERTURA/SERVIÇO DE O.S.

                            // Atualizar status do pedido JUN_PEDIDO_CAPA
                            junPedidoCapaModulo.AtualizaStatusPedidoAlvodorJunPedidoCapa(Empresa, Revenda, item.id, item.stPedido, Transaction);
                        }
                    }

                    // The confirmation is sent before the commit. If the PUT throws, the local
                    // work is rolled back. If the commit fails after a successful PUT, AlvoDor
                    // already considers the order processed.
                    junLogModulo.AdicionaListaLog("S", $"Envia confirmação do Processamento de Pedido na AlvoDor - Pedido {item.id} - {item.cliente.nmRazaoSocial}", MensagemDirecao.Solicitacao, MensagemStatus.Pendente, MensagemTipo.Processo, "", "", "", item, ref listaLog);
                    // An order whose status is neither "N" nor "C" reaches this point with no
                    // local change and is confirmed all the same. The path is built from the
                    // order's own company id and order id.
                    JunPedidoResult jPedidoResult = junIntegracaoRest.IntegracaoConfirmacaoPut<JunPedidoResult>(Parametros, $"/pedido/confirma/{item.idEmpresa}/{item.id}");
                    // Reads the id and customer from the PUT response, so a response without a
                    // customer throws, and the catch rolls back this order.
                    junLogModulo.AdicionaListaLog("S", $"Retorno do envio de confirmação do Processamento de Pedido na AlvoDor - Pedido {jPedidoResult.id} - {jPedidoResult.cliente.nmRazaoSocial}", MensagemDirecao.Envio, MensagemStatus.Sucesso, MensagemTipo.Resposta, "", "", "", jPedidoResult, ref listaLog);

                    // Atualizar status de envio JUN_PEDIDO_CAPA para C
                    junPedidoCapaModulo.AtualizaStatusEnvioJunPedidoCapa(Empresa, Revenda, item.id, "C", Transaction);                    

                    // The commit makes the header, invoices, service order, stock moves and
                    // confirmation status visible together.
                    DbContext.CommitTransaction(Transaction);
                    // Log entries are flushed only after the commit. This includes entries left by
                    // orders skipped earlier in the run.
                    junLogModulo.GravaLog(ref listaLog);
                }
                catch (Exception ex)
                {
                    // Rolls back the current order. Orders committed earlier stay committed, and
                    // later orders wait for the next run.
                    DbContext.RollbackTransaction(Transaction);
                    junLogModulo.AdicionaListaLog("N", "Falha ao processar pedidos pendentes", MensagemDirecao.Requisicao, MensagemStatus.Erro, MensagemTipo.Exception, BeltaroException.StackTraceList(new StackTrace(true)), ex.ToString(), ex.Message, null, ref listaLog, true);
                    throw new BeltaroException(ex, "Falha ao processar pedidos pendentes", ex.ToString(), new StackTrace(true));
                }
            }

            // Writes entries for orders skipped at the end of the list that no later commit
            // flushed.
            if (listaLog.Count > 0)
            {
                junLogModulo.GravaLog(ref listaLog);
            }

            // Returns true whenever nothing was thrown, even if every order was skipped. Failures
            // reach the caller as BeltaroException.
            return true;
        }


        /// <summary>
        /// realizar o agrupamento dos itens do pedido por item, quando o parâmetro
        /// de pedido detalhado estiver ativo (S)
        /// </summary>
        /// <returns>Retonar lista de itens pedido</returns>

        public List<ItensPedido> AgruparItensPedidos(List<ItensPedido> itensPedidos, List<JunPedidoItemObs> itensObs)
        {
            // Builds a new list keyed by item id alone. The first line for an id is added as is;
            // later lines with the same id add their quantity, total and discount to it, and their
            // observation is appended with no separator. For example, lines (A, 1, 10) and (A, 2,
            // 20) become (A, 3, 30). Unit price and movement id stay as on the first line.
            List<ItensPedido> itensPedido = new();

            foreach (ItensPedido item in itensPedidos)
            {
                // Service notes are collected from each raw line before merging, so lObs sees
                // every original line.
                MontarObservacaoNF(item, itensObs);

                // Lines are matched only by item id, so two lines with the same id but different
                // movements are merged into one.
                var exists = itensPedido.Where(x => x.item.id == item.item.id).ToList();
                //caso a linha exista, atualizar valores(qtd, total e desconto)
                if ((itensPedidos.Count > 0) && (exists.Count > 0))
                {
                    foreach (ItensPedido itemVerificar in itensPedido)
                    {
                        if (itemVerificar.item.id == item.item.id)
                        {
                            itemVerificar.qtd += item.qtd;
                            itemVerificar.vlTotal += item.vlTotal;
                            itemVerificar.vlDesconto += item.vlDesconto;
                            itemVerificar.observacao += item.observacao;
                            break;
                        }
                    }
                }
                else
                {
                    // The original line object itself goes into the result, so later merges change
                    // that input object in place.
                    itensPedido.Add(item);
                }
            }
            return itensPedido;
        }

        /// <summary>
        /// acumula os itens de serviço da OS na lista de observações da NF
        /// </summary>

        public void MontarObservacaoNF(ItensPedido itemPedido, List<JunPedidoItemObs> itensObs)
        {
            // Used only when no entry exists yet for this item id.
            JunPedidoItemObs obs = new();
            //montar obs para OS
            if (itemPedido.idMovimentacao == Parametros.AbeOsIdMovimentoAlvodor)
            {
                // Only service lines are collected. Repeats of an item id add to Qtde and
                // ValorTotal and append Observacao, while VlrUnitario and Descricao stay as on the
                // first line.
                var exists = itensObs.Where(x => x.Id == itemPedido.item.id).ToList();
                if ((itensObs.Count > 0) && (exists.Count > 0))
                {
                    foreach (JunPedidoItemObs itemVerificar in itensObs)
                    {
                        if (itemVerificar.Id == itemPedido.item.id)
                        {
                            itemVerificar.Qtde += itemPedido.qtd;
                            itemVerificar.ValorTotal += itemPedido.vlTotal;
                            itemVerificar.Observacao += itemPedido.observacao;
                            break;
                        }
                    }
                }
                else
                {
                    obs.Id = itemPedido.item.id;
                    obs.Qtde = itemPedido.qtd;
                    obs.VlrUnitario = itemPedido.vlUnitario;
                    obs.ValorTotal = itemPedido.vlTotal;
                    obs.Descricao = itemPedido.item.descricao;
                    obs.Observacao = itemPedido.observacao;

                    // Starts a new entry for an item id not seen before.
                    itensObs.Add(obs);
                }
            }
        }

        /// <summary>
        /// monta o texto de observação a partir da lista de observações dos itens
        /// </summary>
        /// <returns>Retorna o texto da observação</returns>

        public String MontarObservacao(List<JunPedidoItemObs> itensObs)
        {
            // Joins every entry into one string, each followed by a space. For example, quantity
            // 2, unit 50 and total 100 give "Qtde: 2 <descricao> <observacao> Vl Unit: 50 Vl
            // Total: 100 ". Numbers are written with the current culture's formatting, and an
            // empty list gives "".
            string resultado = "";

            foreach (JunPedidoItemObs item in itensObs)
            {
                resultado += "Qtde: " + item.Qtde +" "+item.Descricao+" "+item.Observacao+" Vl Unit: "+item.VlrUnitario+" Vl Total: "+item.ValorTotal+" ";
            }

            return resultado;
        }

        /// <summary>
        /// insere o dado adicional (observação da capa) da NF
        /// </summary>

        public void InsereDadoAdicionalNF(int empresa, int revenda, long? contato, string observacao, IDbTransaction? transaction = null)
        {
            // The text is passed through Truncate(4000) before the insert.
            observacao = observacao.Truncate(4000);

            // Each call inserts a new row with ORIGEM fixed as 'E', keyed by the given contato.
            var query = @"insert into FAT_DADO_ADICIONAL 
                                        (EMPRESA, 
                                         REVENDA, 
                                         CONTATO, 
                                         ORIGEM, 
                                         OBSERVACAO_CAPA_NOTA) 
                                    values (:Empresa, 
                                            :Revenda,
                                            :Contato,
                                            'E',
                                            :Obs)";

            // Runs on the transaction passed in, so the note is committed or rolled back with the
            // rest of the order.
            DbContext.Execute(query, new { empresa = empresa, revenda = revenda, contato = contato, obs = observacao }, transaction);
        }

        #endregion Pedido

    }
}
