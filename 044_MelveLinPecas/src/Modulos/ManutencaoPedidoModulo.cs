/*
 * Maintains parts purchase orders: PEC_PEDIDO headers and their PEC_ITEM_PEDIDO lines. Lines can
 * be imported from a semicolon-separated file or from selected purchase orders, or added, changed
 * and removed one by one. Orders can be searched with many filters, closed or reopened. Closing
 * goes through FecharPedido. It first runs the value checks and the per-marca checks, then in one
 * transaction stamps the emission date, writes lote-economico discounts and messages the users who
 * requested pending pieces. Several checks throw a BeltaroException carrying a yes/no dialog, and
 * the caller repeats the call with the matching Pergunta* request field set to "S" or "N".
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Data;
using System.Data.Common;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.CRM.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using RestSharp.Extensions;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Every query and write in this class goes through DbContext, inherited from BaseModulo. The
    /// three helper fields below are used only by the thin pass-through methods near the end. The
    /// larger methods build their own helper instances on each call, some bound to DbContext and
    /// some built with parameterless constructors, so a maintainer must check which context a given
    /// helper call uses.
    /// </summary>
    public class ManutencaoPedidoModulo : BaseModulo
    {
        /// <summary>
        /// Message text of every BeltaroException that carries a yes/no dialog. The dialog object,
        /// not this text, tells the caller which question was asked and which Pergunta* request
        /// field must be filled before the same call is repeated.
        /// </summary>
        private const string MensagemConfirmacao = "Operação necessita de confirmação";
        /// <summary>
        /// Helper modules created once in the constructor with their parameterless constructors,
        /// not with this module's dbContext. Only the wrappers ObterRegistroPecItemPedido through
        /// ListarPecasOrdemDeCompra use these fields. Methods such as ImportaPedidoLayout1 create
        /// local helpers of the same types bound to DbContext so they can join a transaction.
        /// </summary>
        private readonly PecItemPedidoModulo pecItemPedidoModulo;
        private readonly PecItemRevendaModulo pecItemRevendaModulo;
        private readonly PecPecaOrdemCompraModulo pecPecaOrdemCompraModulo;

        #region Construtores

        /// <summary>
        /// Passes a null context on to the other constructor. What DbContext then resolves to is
        /// decided by BaseModulo.
        /// </summary>
        public ManutencaoPedidoModulo() : this(null) { }

        /// <summary>
        /// The context given here reaches BaseModulo only; the three field helpers below do not
        /// receive it.
        /// </summary>
        public ManutencaoPedidoModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            pecItemPedidoModulo = new PecItemPedidoModulo();
            pecItemRevendaModulo = new PecItemRevendaModulo();
            pecPecaOrdemCompraModulo = new PecPecaOrdemCompraModulo();
        }

        #endregion

        #region Interface
        /// <summary>
        /// Parses the uploaded bytes as ';'-separated text, one record per line, and keeps the rows
        /// whose column 0 equals the request Empresa and whose column 1 equals the request Revenda,
        /// both compared as the decimal text of the ints. Column 2 is never read. Column 3 is the
        /// item code, column 4 the quantity and column 5 the total value in hundredths. The method
        /// is static and touches no database. ImportarArquivosTerceirosWeb feeds its result to
        /// ImportaPedidoLayout1.
        /// </summary>
        public static List<ImportarArquivoTerceirosModel> ImportarArquivosTerceiros(ImportarArquivoTerceirosWebRequest importaRequest)
        {
            List<ImportarArquivoTerceirosModel> listaPecas = new List<ImportarArquivoTerceirosModel>();

            // Zero-based index of the line being read. It counts every line, kept or not, so the
            // Sequencia stored on each model and the index in the layout error both give the
            // position within the whole file.
            int sequencia = 0;
            // Any failure inside, such as a line with fewer than six fields raising an index error
            // or a value ToDecimal cannot handle, becomes one layout error naming the line index.
            // The original exception is not kept.
            try
            {
                using MemoryStream memoryStream = new(importaRequest.Arquivo);
                using StreamReader reader = new(memoryStream);
                while (!reader.EndOfStream)
                {
                    // Split works on ';' alone, so a field that itself contains a semicolon shifts
                    // every later column of that line.
                    var strRow = reader.ReadLine();
                    var temporaria = strRow.Split(';');
                    // Exact text comparison: a file value written as "01" does not match empresa
                    // 1, and such a row is skipped silently instead of being reported.
                    if (importaRequest.Empresa.ToString() == temporaria[0])
                    {
                        if (importaRequest.Revenda.ToString() == temporaria[1])
                        {
                            // Unit price = column 5 / 100 / quantity, passed through Trunca(2).
                            // Example: quantity 3 and column 5 "1000" give 10.00 / 3 = 3.333…
                            // before Trunca(2). With a quantity of 0 or below there is no division
                            // and the price is column 5 / 100 as it stands. Mensagem starts as an
                            // error text. ImportaPedidoLayout1 overwrites it for every row it
                            // reaches.
                            listaPecas.Add(new ImportarArquivoTerceirosModel
                            {
                                Sequencia = sequencia,
                                Item = temporaria[3]?.Trim(),
                                Quantidade = temporaria[4].ToDecimal(),
                                Valor = temporaria[4].ToDecimal() > decimal.Zero ? (temporaria[5].ToDecimal() / 100 / temporaria[4].ToDecimal()).Trunca(2) : temporaria[5].ToDecimal() / 100,
                                Mensagem = "ERRO: Item não incluído no pedido."
                            });
                        }
                    }
                    sequencia++;
                }
                return listaPecas;
            }
            catch
            {
                // sequencia still holds the index of the failing line, because the increment after
                // the row handling was not reached.
                throw new BeltaroException($"Layout não confere. Linha = {sequencia}"); ;
            }
        }


        /// <summary>
        /// Web entry point of the file import. It parses the file, refuses when no line matched the
        /// empresa and revenda, then imports into the given pedido. The log returned is the same
        /// list object, whose Mensagem and Descricao fields were filled row by row during the
        /// import.
        /// </summary>
        public ImportarArquivosTerceirosWebResult ImportarArquivosTerceirosWeb(ImportarArquivoTerceirosWebRequest importaWebRequest)
        {

            ImportarArquivosTerceirosWebResult imporpedido = new ImportarArquivosTerceirosWebResult();
            List<ImportarArquivoTerceirosModel> listaPecas = ImportarArquivosTerceiros(importaWebRequest);
            // ImportarArquivosTerceiros always returns a list, so this fires exactly when no line
            // carried the requested empresa and revenda.
            if (listaPecas?.Count == 0)
            {
                throw new BeltaroException("Não existe itens a serem importados para esta empresa/revenda.");
            }
            // A false result means the whole import was rolled back. The list is still returned,
            // so the per-row messages set before the failure can be shown to the user.
            if (ImportaPedidoLayout1(importaWebRequest.Empresa, importaWebRequest.Revenda, importaWebRequest.Pedido, ref listaPecas))
            {
                imporpedido.MensagemSucesso = "Pedido Importado!";
            }
            else
            {
                imporpedido.MensagemSucesso = "Erro na importação do pedido.";
            }
            imporpedido.ArquivoTerceiroLog = listaPecas;

            return imporpedido;

        }

        /// <summary>
        /// Inserts one PEC_ITEM_PEDIDO line per parsed row inside a single transaction and adjusts
        /// the revenda's pending quantity for the same item. A row whose item code is not found for
        /// the revenda is only flagged in Mensagem and skipped. Any exception rolls back every
        /// insert and adjustment and becomes a false return. listaPecas is passed by ref, but only
        /// its elements are changed.
        /// </summary>
        public bool ImportaPedidoLayout1(int empresa, int revenda, string pedido, ref List<ImportarArquivoTerceirosModel> listaPecas)
        {
            bool mensagem = true;
            // Started before the loop so that the lookups, inserts and quantity updates of all
            // rows either commit together or roll back together.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            // Local helpers bound to DbContext, unlike the same-named fields, so that each call
            // below can take part in the transaction.
            PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo(DbContext);
            PecItemPedidoModulo pecItemPedidoModulo = new PecItemPedidoModulo(DbContext);
            try
            {


                foreach (var item in listaPecas)
                {
                    // Looks up the file's item code (column 3) for this empresa and revenda inside
                    // the transaction. A null result means the item is not known to the revenda.
                    var itenEstoque = pecItemRevendaModulo.ObtemItemEstoqueRevenda(empresa, revenda, item.Item, transaction);
                    if (itenEstoque == null)
                    {
                        // The row stays out of the pedido and keeps this message in the returned
                        // log; processing goes on with the next row.
                        item.Mensagem = "Item não cadastrado/movimentado na revenda.";
                    }
                    else
                    {
                        // QtdePedida comes from the decimal quantity through ToString().ToInt().
                        // The new line starts with nothing baixada, vinculada or in transport,
                        // Situacao '0', and the unit price computed during parsing.
                        pecItemPedidoModulo.CriaRegistroPecItemPedido(new PecItemPedidoModel
                        {
                            Empresa = empresa,
                            Revenda = revenda,
                            Pedido = pedido,
                            ItemEstoque = itenEstoque.ItemEstoque,
                            QtdePedida = item.Quantidade.ToString().ToInt(),
                            QtdeBaixada = 0,
                            Situacao = '0',
                            QtdeVinculada = 0,
                            QtdeBoTransporte = 0,
                            PrecoUnitario = item.Valor


                        }, transaction);

                        // Calls AlteraQtdePedidaPecItemRevenda with the line quantity as a double
                        // and true, inside the same transaction, so the revenda figures roll back
                        // together with the inserted line if a later row fails.
                        pecItemRevendaModulo.AlteraQtdePedidaPecItemRevenda(empresa, revenda,
                        itenEstoque.ItemEstoque, item.Quantidade.ToDouble(), true, transaction);
                        // Only rows that reached this point get the stock description and "OK";
                        // the others keep the message set earlier.
                        item.Descricao = itenEstoque.DesItemEstoque;
                        item.Mensagem = "OK";
                    }

                }

                // Reached only when every row was handled without an exception.
                DbContext.CommitTransaction(transaction);
            }
            catch
            {
                // Catching every exception keeps errors from reaching the web caller. The result
                // becomes false and ImportarArquivosTerceirosWeb reports a generic import error;
                // the cause is not logged here.
                DbContext.RollbackTransaction(transaction);
                mensagem = false;
            }

            return mensagem;
        }

        /// <summary>
        /// Resolves a public item code (ITEM_ESTOQUE_PUB) to the internal ITEM_ESTOQUE and its
        /// description, limited to items registered for the empresa and revenda in
        /// PEC_ITEM_REVENDA. The :Empresa, :Revenda and :ItemEstoquePub parameters are read from
        /// the request object, so its property names must match them.
        /// </summary>
        public DesItemEstoqueModel ObterItemEstoque(ItemEstoqueRequest itemEstoqueRequest, IDbTransaction transaction = null)
        {
            string selectSql = @"SELECT 
                            pir.ITEM_ESTOQUE ItemEstoque, 
                            pie.DES_ITEM_ESTOQUE DesItemEstoque 
                            FROM PEC_ITEM_REVENDA pir 
                            INNER JOIN PEC_ITEM_ESTOQUE pie on (pie.EMPRESA = pir.EMPRESA AND 
							                                    pie.ITEM_ESTOQUE = pir.ITEM_ESTOQUE) 
                            WHERE  
                                pir.EMPRESA = :Empresa AND 
                                pir.REVENDA = :Revenda AND 
                                pie.ITEM_ESTOQUE_PUB = :ItemEstoquePub ";

            return DbContext.Obter<DesItemEstoqueModel>(selectSql, itemEstoqueRequest, transaction);
        }

        /// <summary>
        /// Builds the setup flags of the order maintenance screen from the revenda's marca code and
        /// from the user's function permissions. Each permission is a separate VerificaFuncao call
        /// whose UsuarioPossuiFuncao must be "S". Function 645 drives both AbrirPedido and
        /// ReabrirPedidoNaoTransmitido, so those two are always equal. PedidoMontadora is always
        /// true. ApenasPedidosRimDrabetix, PedidoPlr, TipoPedidoRIM and TipoSolicitacaoRIM all
        /// follow the single "NISS" test.
        /// </summary>
        public InicializaManutencaoPedidoModel InicializaManutencaoPedido(InicializaManutencaoPedidoRequest inicializaRequest)
        {
            // The marca is compared by plain equality below, except the "GM" test, which goes
            // through VerificaMarca.
            var marca = GerMarcaModulo.ObterMarca(inicializaRequest.Empresa, inicializaRequest.Revenda);
            var inicializaPedido = new InicializaManutencaoPedidoModel
            {
                PedidoSelrozo = marca == "TOYO",
                PedidoMontadora = true,
                ApenasPedidosRimDrabetix = marca == "NISS",
                Forcecedor = UsuariosModulo.VerificaFuncao(inicializaRequest.Usuario, 233).UsuarioPossuiFuncao == "S",
                AbrirPedido = UsuariosModulo.VerificaFuncao(inicializaRequest.Usuario, 645).UsuarioPossuiFuncao == "S",
                ReabrirPedidoNaoTransmitido = UsuariosModulo.VerificaFuncao(inicializaRequest.Usuario, 645).UsuarioPossuiFuncao == "S",
                ImportarOrdemCompra = UsuariosModulo.VerificaFuncao(inicializaRequest.Usuario, 284).UsuarioPossuiFuncao == "S",
                TipoPedidoVW = marca == "VW",
                PedidoPlr = marca == "NISS",
                TipoPedidoRIM = marca == "NISS",
                TipoSolicitacaoRIM = marca == "NISS",

            };

            // Only for this marca does the Tipo list get two choices, with values 0 and 1. For
            // every other marca the list is left as the model created it.
            if (marca.VerificaMarca("GM"))
            {
                var tipoPedido = new TipoModel
                {
                    Valor = 0,
                    Descricao = "General Motors"
                };
                inicializaPedido.Tipo.Add(tipoPedido);
                tipoPedido = new TipoModel
                {
                    Valor = 1,
                    Descricao = "Outros Fornecedores"
                };
                inicializaPedido.Tipo.Add(tipoPedido);
            }

            return inicializaPedido;
        }



        /// <summary>
        /// SelecionadosOrdemCompra lists the chosen purchase orders as "revenda.ordem" pairs
        /// separated by commas, the same field and record separators the SelRegistro dialogs of
        /// this module use. For "2.150,3.42" ProcessaOrdemCompra runs twice into the request's
        /// pedido: revendaCompra 2 with order 150, then revendaCompra 3 with order 42. A pair
        /// without a dot raises an index error before its order is processed.
        /// </summary>
        public string ImportarOrdemCompra(ImportarOrdemCompraRequest importaOrdemRequest)
        {

            string mensagemOrdemCompra = "";
            string[] selecionados = importaOrdemRequest.SelecionadosOrdemCompra.Split(",");
            foreach (var selecionado in selecionados)
            {
                string[] ordemCompra = selecionado.Split(".");
                string revendaOrdem = ordemCompra[0].ToString();
                string nroOrdem = ordemCompra[1].ToString();
                string mensagem = "";
                ProcessaOrdemCompra(importaOrdemRequest.Empresa, importaOrdemRequest.Revenda, importaOrdemRequest.Pedido,
                                importaOrdemRequest.Menu, nroOrdem.ToInt(), revendaOrdem.ToInt(), ref mensagem);
                // Messages from each order are collected one per line. The success sentence below
                // is appended in every case, even after messages were collected.
                if (!string.IsNullOrEmpty(mensagem))
                {
                    mensagemOrdemCompra += mensagem + "\r\n";
                }
            }
            mensagemOrdemCompra += "Ordem de compra importada com sucesso! ";

            return mensagemOrdemCompra;
        }

        /// <summary>
        /// Copies every piece of one purchase order, read from revendaCompra, into the pedido of
        /// the given revenda. It adds the informed quantity to an existing line or creates one,
        /// posts a stock movement, links pending workshop pieces to the pedido and finally moves
        /// the order from situation 'N' to 'P'. "NISS" revendas with RIM enabled validate each
        /// item's origin and round new quantities up to the minimum lot. "RENA" revendas on the new
        /// warranty attach the contact's service order. All writes pass a null transaction.
        /// mensagem is overwritten only when RIM notes were collected.
        /// </summary>
        public void ProcessaOrdemCompra(int empresa, int revenda, string pedido, int? menu, int nroOrdemCompra, int revendaCompra, ref string mensagem)
        {
            NisParametroModulo nisParametroModulo = new NisParametroModulo();
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(empresa, revenda);
            PecPecaOrdemCompraModulo pecPecaOrdemCompraModulo = new PecPecaOrdemCompraModulo();
            PecItemPedidoModulo pecItemPedidoModulo = new PecItemPedidoModulo();
            RenParametroModulo renParametroModulo = new RenParametroModulo();
            NisItemEstoqueModulo nisItemEstoqueModulo = new NisItemEstoqueModulo();
            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
            MovimentaItemModulo movimentaItemModulo = new MovimentaItemModulo();
            PecOrdemCompraModulo pecOrdemCompraModulo = new PecOrdemCompraModulo();
            // Header read once; its Tipo and DtaTransmissao steer the warranty and RIM branches
            // for every piece of the loop.
            PecPedidoModel pedidoModel = new PecPedidoModulo().ObterRegistroPecPedido(new PecPedidoBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Pedido = pedido
            });
            // Both flags depend only on revenda settings and stay constant across the loop. The
            // RIM flag needs marca "NISS" and UtilizaRimDrabetix returning "S"; the warranty flag
            // needs marca "RENA" and UtilizaNovaGarantiaJalberex.
            var usarRimDrabetix = gerRevendaModulo.Marca == "NISS" && nisParametroModulo.UtilizaRimDrabetix(empresa, revenda, null) == "S";
            var novaGarantiaRenault = gerRevendaModulo.Marca == "RENA" && renParametroModulo.UtilizaNovaGarantiaJalberex(empresa, revenda);
            // Allowed origin code later checked by OrigemItemPedidoRimDrabetixValido; null when
            // RIM is off.
            var origemRimDrabetix = usarRimDrabetix ? nisParametroModulo.ObterOrigemItemPedido(empresa, revenda) : null;
            // Pieces come from revendaCompra, which can differ from the revenda that owns the
            // pedido.
            var listaPecas = pecPecaOrdemCompraModulo.ListarPecasOrdemDeCompra(empresa, revendaCompra, nroOrdemCompra);

            // Collects both refusals from the origin check and notes about quantities rounded up
            // to the minimum lot. It is handed back through mensagem only at the end.
            string errosItensRim = "";
            // Reset to zero after each piece, so it only ever holds the current piece's informed
            // quantity.
            int qtdeAtendida = 0;
            // Declared outside the loop. Once the warranty lookup sets them they keep their values
            // for the remaining pieces. When that lookup never runs they stay null and 0, which
            // keeps the warranty write path below switched off.
            char? tipoServico = null;
            int nroOs = 0;
            string sql;
            foreach (PecPecaOrdemCompraModel peca in listaPecas)
            {
                // Existing line of this pedido for the same item; null means the piece will create
                // a new line.
                PecItemPedidoModel pecItemPedido = pecItemPedidoModulo.ObterPecItemPedido(empresa, revenda, pedido, peca.ItemEstoque);
                // Only for warranty pedidos (Tipo 'G') at revendas on the new warranty. Finds the
                // service order number and service type through the piece's Contato. A missing
                // contact throws, ending the loop; pieces handled earlier keep their writes, since
                // they were made without a transaction.
                if (novaGarantiaRenault && pedidoModel.Tipo == 'G')
                {
                    sql = @"select OOS.NRO_OS NroOs, OSL.TIPO_SERVICO_OS TipoServicoOs
                           from OFI_ORDEM_SERVICO OOS, OFI_SOLICITACAO OSL 
                          where OOS.EMPRESA = :empresa
                            and OOS.REVENDA = :revenda
                            and OOS.CONTATO = :Contato
                            and OOS.EMPRESA = OSL.EMPRESA 
                            and OOS.REVENDA = OSL.REVENDA 
                            and OOS.CONTATO = OSL.CONTATO ";
                    var ordemServicoModel = DbContext.Obter<OfiOrdemModel>(sql, new { empresa, revenda, peca.Contato });
                    if (ordemServicoModel == null)
                    {
                        throw new BeltaroException("[Erro 2323] Contato não encontrado.");
                    }
                    nroOs = ordemServicoModel.NroOs;
                    tipoServico = ordemServicoModel.TipoServicoOs;
                }
                // RIM path. A non-empty message from the origin check skips the piece, keeping
                // only the message. Otherwise the same create-or-accumulate logic as the non-RIM
                // branch runs, plus minimum-lot rounding for new lines.
                if (usarRimDrabetix)
                {
                    var msgItem = OrigemItemPedidoRimDrabetixValido(empresa, revenda, pedido, peca.ItemEstoque, origemRimDrabetix);
                    if (!string.IsNullOrEmpty(msgItem)) { errosItensRim += msgItem; }
                    else
                    {
                        bool criaRegistroPed = false;
                        if (pecItemPedido == null)
                        {
                            criaRegistroPed = true;
                            pecItemPedido = new PecItemPedidoModel();
                            pecItemPedido.Empresa = empresa;
                            pecItemPedido.Revenda = revenda;
                            pecItemPedido.Pedido = pedido;
                            pecItemPedido.ItemEstoque = peca.ItemEstoque;
                            pecItemPedido.QtdePedida = peca.QtdeInformada.ToString().ToInt();
                            // Rounding applies only to new lines of a pedido not yet transmitted;
                            // an existing line or a transmitted pedido keeps the informed
                            // quantity.
                            if (pedidoModel.DtaTransmissao == null)
                            {
                                var qtMinimaDrabetix = nisItemEstoqueModulo.RetornaQtPedidoMinimo(empresa, peca.ItemEstoque);
                                var novaQuantidade = peca.QtdeInformada.ToString().ToInt();
                                // A null or zero minimum means no rounding at all.
                                if (qtMinimaDrabetix != null && qtMinimaDrabetix != 0)
                                {
                                    var quantidadeAnterior = novaQuantidade;
                                    var qtMinima = Convert.ToInt32(qtMinimaDrabetix);
                                    // A step of 0 or less would keep the loop below from ever
                                    // reaching the quantity, so the step is forced to at least 1.
                                    if (qtMinima < 1)
                                    {
                                        qtMinima = 1;
                                    }
                                    // Rounds up to the next multiple of the minimum. Minimum 6 and
                                    // quantity 10 step through 6 and 12, giving 12. Quantity 12
                                    // stays 12. Quantity 0 becomes 6, because the loop starts at
                                    // one full multiple.
                                    int multiplicador = qtMinima;
                                    while (multiplicador < novaQuantidade)
                                    {
                                        multiplicador = multiplicador + qtMinima;
                                    }
                                    novaQuantidade = multiplicador;
                                    // Only an actual change is reported. The note travels in
                                    // errosItensRim together with refusals, so it reaches the
                                    // caller through mensagem. qtdeAtendida below is still built
                                    // from the informed quantity, not the rounded one.
                                    if (novaQuantidade != quantidadeAnterior)
                                    {
                                        errosItensRim += $"Quantidade do item {pecItemEstoqueModulo.ObtemItemEstoquePub(empresa, peca.ItemEstoque)} alterada para respeitar a quantidade do pedido minímo ({qtMinima}). \r\n";
                                        pecItemPedido.QtdePedida = novaQuantidade;
                                    }
                                }
                            }
                            pecItemPedido.QtdeBaixada = 0;
                            pecItemPedido.Situacao = '0';
                            pecItemPedido.QtdeBoTransporte = 0;
                            // Menu 82700 marks the whole informed quantity as vinculada on the new
                            // line; every other menu starts vinculada at 0.
                            if (menu == 82700)
                            {
                                pecItemPedido.QtdeVinculada = peca.QtdeInformada.ToString().ToInt();
                            }
                            else
                            {
                                pecItemPedido.QtdeVinculada = 0;
                            }
                            // Feeds the stock movement posted after the line is prepared.
                            qtdeAtendida = qtdeAtendida + peca.QtdeInformada.ToString().ToInt();

                            if (usarRimDrabetix)
                            {
                                // Next free position among the pedido's lines, computed by
                                // GetOrdemPedDrabetixRim. StatusPd001 becomes "P" before
                                // transmission and "A" after it.
                                pecItemPedido.OrdemItemPedido = GetOrdemPedDrabetixRim(empresa, revenda, pedido);
                                if (pedidoModel.DtaTransmissao == null)
                                {
                                    pecItemPedido.StatusPd001 = "P";
                                }
                                else
                                {
                                    pecItemPedido.StatusPd001 = "A";
                                }
                            }
                        }
                        else
                        {
                            // Existing line: requested quantity grows by the informed quantity
                            // with no rounding. Vinculada grows too when the menu is 82700. A line
                            // still lacking OrdemItemPedido gets one.
                            pecItemPedido.QtdePedida = pecItemPedido.QtdePedida + peca.QtdeInformada.ToString().ToInt();
                            if (menu == 82700)
                            {
                                pecItemPedido.QtdeVinculada = pecItemPedido.QtdeVinculada + peca.QtdeInformada.ToString().ToInt();
                            }
                            qtdeAtendida = qtdeAtendida + peca.QtdeInformada.ToString().ToInt();
                            if (usarRimDrabetix)
                            {
                                if (pecItemPedido.OrdemItemPedido == null)
                                {
                                    pecItemPedido.OrdemItemPedido = GetOrdemPedDrabetixRim(empresa, revenda, pedido);
                                }
                            }
                        }
                        // Movement posted under "PEDIDO" and "BALCAO" with today's date. With a
                        // zero informed quantity it falls back to the line's whole QtdePedida; for
                        // example an existing line of 8 plus 0 informed moves 8.
                        if (qtdeAtendida > 0)
                        {
                            movimentaItemModulo.MovimentaItem(empresa, revenda, peca.ItemEstoque, "PEDIDO", "BALCAO", qtdeAtendida, DateTime.Now.Date);
                        }
                        else
                        {
                            movimentaItemModulo.MovimentaItem(empresa, revenda, peca.ItemEstoque, "PEDIDO", "BALCAO", pecItemPedido.QtdePedida, DateTime.Now.Date);
                        }
                        qtdeAtendida = 0;
                        // Warranty write path. The line carries the contact and service order, and
                        // the workshop solicitation for this contact and item moves from situation
                        // '3' to '4'. ExcluiPecaPedido moves it back to '3' when the line is
                        // removed.
                        if (novaGarantiaRenault && tipoServico == 'G')
                        {
                            pecItemPedido.Contato = peca.Contato;
                            pecItemPedido.NroOs = nroOs;
                            if (criaRegistroPed)
                            {
                                pecItemPedidoModulo.CriaRegistroPecItemPedido(pecItemPedido, null);
                            }
                            else
                            {
                                pecItemPedidoModulo.AlteraRegistroPecItemPedido(pecItemPedido, new PecItemPedidoBaseModel
                                {
                                    Empresa = empresa,
                                    Revenda = revenda,
                                    ItemEstoque = peca.ItemEstoque,
                                    Pedido = pedido
                                }, null);
                            }
                            sql = @"update OFI_PECA_SOLICITADA
                           set SITUACAO     = '4'
                         where EMPRESA      = :empresa
                           and REVENDA      = :revenda
                           and CONTATO      = :Contato
                           and ITEM_ESTOQUE = :ItemEstoque
                           and SITUACAO     = '3' ";
                            DbContext.Execute(sql, new { empresa, revenda, peca.Contato, peca.ItemEstoque }, null);
                        }
                        else
                        {
                            // Normal write: insert for a new line, full update keyed on empresa,
                            // revenda, item and pedido for an existing one.
                            if (criaRegistroPed)
                            {
                                pecItemPedidoModulo.CriaRegistroPecItemPedido(pecItemPedido, null);
                            }
                            else
                            {
                                pecItemPedidoModulo.AlteraRegistroPecItemPedido(pecItemPedido, new PecItemPedidoBaseModel
                                {
                                    Empresa = empresa,
                                    Revenda = revenda,
                                    ItemEstoque = peca.ItemEstoque,
                                    Pedido = pedido
                                }, null);
                            }
                        }
                    }
                }
                else
                {
                    // Non-RIM path. Same create-or-accumulate steps as above, without the origin
                    // check and without rounding to a minimum lot.
                    bool criaRegistroPed = false;
                    if (pecItemPedido == null)
                    {
                        criaRegistroPed = true;
                        pecItemPedido = new PecItemPedidoModel();
                        pecItemPedido.Empresa = empresa;
                        pecItemPedido.Revenda = revenda;
                        pecItemPedido.Pedido = pedido;
                        pecItemPedido.ItemEstoque = peca.ItemEstoque;
                        pecItemPedido.QtdePedida = peca.QtdeInformada.ToString().ToInt();
                        pecItemPedido.QtdeBaixada = 0;
                        pecItemPedido.Situacao = '0';
                        pecItemPedido.QtdeBoTransporte = 0;
                        if (menu == 82700)
                        {
                            pecItemPedido.QtdeVinculada = peca.QtdeInformada.ToString().ToInt();
                        }
                        else
                        {
                            pecItemPedido.QtdeVinculada = 0;
                        }
                        qtdeAtendida = qtdeAtendida + peca.QtdeInformada.ToString().ToInt();

                        if (usarRimDrabetix)
                        {
                            pecItemPedido.OrdemItemPedido = GetOrdemPedDrabetixRim(empresa, revenda, pedido);
                            if (pedidoModel.DtaTransmissao == null)
                            {
                                pecItemPedido.StatusPd001 = "P";
                            }
                            else
                            {
                                pecItemPedido.StatusPd001 = "A";
                            }
                        }
                    }
                    else
                    {
                        pecItemPedido.QtdePedida = pecItemPedido.QtdePedida + peca.QtdeInformada.ToString().ToInt();
                        if (menu == 82700)
                        {
                            pecItemPedido.QtdeVinculada = pecItemPedido.QtdeVinculada + peca.QtdeInformada.ToString().ToInt();
                        }
                        qtdeAtendida = qtdeAtendida + peca.QtdeInformada.ToString().ToInt();
                        if (usarRimDrabetix)
                        {
                            if (pecItemPedido.OrdemItemPedido == null)
                            {
                                pecItemPedido.OrdemItemPedido = GetOrdemPedDrabetixRim(empresa, revenda, pedido);
                            }
                        }
                    }
                    // Same movement rule and zero-quantity fallback as in the RIM path.
                    if (qtdeAtendida > 0)
                    {
                        movimentaItemModulo.MovimentaItem(empresa, revenda, peca.ItemEstoque, "PEDIDO", "BALCAO", qtdeAtendida, DateTime.Now.Date);
                    }
                    else
                    {
                        movimentaItemModulo.MovimentaItem(empresa, revenda, peca.ItemEstoque, "PEDIDO", "BALCAO", pecItemPedido.QtdePedida, DateTime.Now.Date);
                    }
                    qtdeAtendida = 0;
                    // Same warranty write path as in the RIM branch, including the move of the
                    // solicitation from '3' to '4'.
                    if (novaGarantiaRenault && tipoServico == 'G')
                    {
                        pecItemPedido.Contato = peca.Contato;
                        pecItemPedido.NroOs = nroOs;
                        if (criaRegistroPed)
                        {
                            pecItemPedidoModulo.CriaRegistroPecItemPedido(pecItemPedido, null);
                        }
                        else
                        {
                            pecItemPedidoModulo.AlteraRegistroPecItemPedido(pecItemPedido, new PecItemPedidoBaseModel
                            {
                                Empresa = empresa,
                                Revenda = revenda,
                                ItemEstoque = peca.ItemEstoque,
                                Pedido = pedido
                            }, null);
                        }

                        sql = @"update OFI_PECA_SOLICITADA
                           set SITUACAO     = '4'
                         where EMPRESA      = :empresa
                           and REVENDA      = :revenda
                           and CONTATO      = :Contato
                           and ITEM_ESTOQUE = :ItemEstoque
                           and SITUACAO     = '3' ";
                        DbContext.Execute(sql, new { empresa, revenda, peca.Contato, peca.ItemEstoque }, null);
                    }
                    else
                    {
                        if (criaRegistroPed)
                        {
                            pecItemPedidoModulo.CriaRegistroPecItemPedido(pecItemPedido, null);
                        }
                        else
                        {
                            pecItemPedidoModulo.AlteraRegistroPecItemPedido(pecItemPedido, new PecItemPedidoBaseModel
                            {
                                Empresa = empresa,
                                Revenda = revenda,
                                ItemEstoque = peca.ItemEstoque,
                                Pedido = pedido
                            }, null);
                        }
                    }
                }
                // Runs for every piece, including pieces the RIM origin check skipped. Pending
                // workshop pieces of the same contact and item at revendaCompra are pointed at
                // this pedido and revenda. ObterListaEnviaMensagemRequisitantes later reads this
                // link when the pedido is closed to know whom to notify.
                sql = @"update OFI_PECA_PENDENTE 
                           set PEDIDO  = :pedido,
                               REVENDA_PEDIDO = :revenda
                         where EMPRESA = :empresa
                           and REVENDA = :revendaCompra
                           and CONTATO = :contato
                           and ITEM_ESTOQUE = :ItemEstoque ";
                DbContext.Execute(sql, new { empresa, revenda, pedido, revendaCompra, peca.Contato, peca.ItemEstoque }, null);
            }

            // mensagem keeps the caller's value when RIM is off or nothing was collected.
            if (usarRimDrabetix && !string.IsNullOrEmpty(errosItensRim))
            {
                mensagem = errosItensRim;
            }
            // Orders in situation 'N' are read for the pedido's revenda, and only the one whose
            // number matches is switched to 'P'. The comparison is on the order number alone.
            List<PecOrdemCompraModel> listaOC = pecOrdemCompraModulo.ObterListaPecOrdemCompraSituacao(empresa, revenda, 'N');
            foreach (var oc in listaOC)
            {
                if (oc.OrdemCompra == nroOrdemCompra)
                {
                    pecOrdemCompraModulo.AlteraSituacaoOrdemCompra(oc.Empresa, oc.Revenda, oc.OrdemCompra, 'P');
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the item may enter a RIM pedido, and a user message
        /// otherwise. Items whose PEC_ITEM_REVENDA.TIPO_BLOQUEIO is 'M' are always refused. For a
        /// pedido of Tipo 'C' nothing more is checked. For any other type the item's
        /// NIS_ITEM_ESTOQUE.ORIGEM_DRABETIX must fit the revenda's allowed origin.
        /// </summary>
        public string OrigemItemPedidoRimDrabetixValido(int empresa, int revenda, string pedido, int itemEstoque, char? origem)
        {
            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
            PecPedidoModulo pecPedidoModulo = new PecPedidoModulo();
            PecPedidoModel pecPedidoModel = pecPedidoModulo.ObterRegistroPecPedido(new PecPedidoBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Pedido = pedido
            });
            string sql = @"select TIPO_BLOQUEIO
                 from PEC_ITEM_REVENDA
                where EMPRESA = :empresa
                  and REVENDA = :revenda
                  and ITEM_ESTOQUE = :itemEstoque ";
            var tipoBloqueio = DbContext.ExecuteScalar<char?>(sql, new
            {
                empresa,
                revenda,
                itemEstoque
            });
            if (tipoBloqueio == 'M')
            {
                return "Item " + pecItemEstoqueModulo.ObtemItemEstoquePub(empresa, itemEstoque) + " bloqueado para compra.Não será possível incluir no pedido.";
            }
            else
            {
                if (pecPedidoModel.Tipo == 'C')
                {
                    return "";
                }
                else
                {
                    sql = @"SELECT ORIGEM_DRABETIX FROM NIS_ITEM_ESTOQUE 
                 WHERE ITEM_ESTOQUE = :itemEstoque
                   AND EMPRESA = :empresa ";
                    var origemItemEstoque = DbContext.ExecuteScalar<string>(sql, new
                    {
                        empresa,
                        itemEstoque
                    });
                    string origemRetorno = "";
                    // Maps the allowed origin code to the text stored on items and shown in the
                    // message: 'N' to "NBA", 'D' to "DSH", 'A' to either. Any other code, null
                    // included, leaves origemRetorno empty, none of the conditions below holds,
                    // and the item passes.
                    if (origem == 'N')
                    {
                        origemRetorno = "NBA";
                    }
                    else if (origem == 'D')
                    {
                        origemRetorno = "DSH";
                    }
                    else if (origem == 'A')
                    {
                        origemRetorno = "NBA / DSH";
                    }
                    // Examples: allowed 'D' with an item of origin "NBA" is refused; allowed 'A'
                    // with "DSH" passes; allowed 'A' with an item lacking any origin is refused,
                    // and the message shows "NBA / DSH".
                    if (origem == 'N' && origemItemEstoque != origemRetorno ||
                        origem == 'D' && origemItemEstoque != origemRetorno ||
                        origem == 'A' && (origemItemEstoque != "NBA" && origemItemEstoque != "DSH"))
                    {
                        return string.Format("Item " + pecItemEstoqueModulo.ObtemItemEstoquePub(empresa, itemEstoque) + " não é da Origem permitida para pedidos Drabetix ({0}). O mesmo não sera considerado no pedido.", origemRetorno);
                    }
                }



            }
            return "";
        }

        /// <summary>
        /// Returns the smallest positive position not used by any line of the pedido. With
        /// positions 1, 2 and 4 in use the loop stops at 3; with no lines it returns 1.
        /// ProcessaOrdemCompra assigns the result to each new RIM line.
        /// </summary>
        public int GetOrdemPedDrabetixRim(int empresa, int revenda, string pedido)
        {
            string sql = @"select ORDEM_ITEM_PEDIDO  
                     from PEC_ITEM_PEDIDO PED 
                    where PED.EMPRESA = :empresa
                      and PED.REVENDA = :revenda
                      and PED.PEDIDO = :pedido ";

            var ordemLista = DbContext.ObterListaScalar<int>(sql, new { empresa, revenda, pedido });
            int i = 1;
            while (ordemLista.Exists(x => x == i))
            {
                i = i + 1;
            }
            return i;
        }

        /// <summary>
        /// Fixed type choices for the screen. The codes are the Tipo values tested elsewhere in
        /// this module, where 'C', 'E' and 'G' each carry their own rules.
        /// </summary>
        public List<TipoPedidoModel> ComboboxTipoPedido()
        {
            return new List<TipoPedidoModel>
            {
                new TipoPedidoModel("N","Normal"),
                new TipoPedidoModel("C","Complementtar"),
                new TipoPedidoModel("E","Emergencia"),
                new TipoPedidoModel("G", "Garantia")
            };
        }

        /// <summary>
        /// Carriers are FAT_CLIENTE rows flagged TRANSPORTADORA = 'S' that appear in
        /// FAT_TRANSPORTADORA_CIDADE. DISTINCT collapses the rows the join produces for each city a
        /// carrier serves.
        /// </summary>
        public List<SelecaoTransportadora> ListarTransportes(IDbTransaction transaction = null)
        {
            string sql = @"SELECT DISTINCT cli.CLIENTE Cliente, 
                            cli.NOME Nome, 
                            HORARIO_COLETA HorarioColeta, 
                            cli.MUNICIPIO_ENTREGA MunicipioEntrega, 
                            cli.UF_ENTREGA UfEntrega 
                            FROM FAT_TRANSPORTADORA_CIDADE fat, 
                            FAT_CLIENTE cli 
                            WHERE fat.CLIENTE = cli.CLIENTE AND 
	                              cli.TRANSPORTADORA = 'S' ";
            return DbContext.ObterLista<SelecaoTransportadora>(sql, new { }, transaction: transaction);
        }

        /// <summary>
        /// Same carrier query wrapped in a SelRegistro selection dialog: numeric key Cliente,
        /// description Nome, single choice, '.' between fields and ',' between records. execute()
        /// runs the query before the object is returned.
        /// </summary>
        public static SelRegistro SelTransportes()
        {
            string sql = @"SELECT DISTINCT cli.CLIENTE Cliente, 
                            cli.NOME Nome, 
                            HORARIO_COLETA HorarioColeta, 
                            cli.MUNICIPIO_ENTREGA MunicipioEntrega, 
                            cli.UF_ENTREGA UfEntrega 
                            FROM FAT_TRANSPORTADORA_CIDADE fat, 
                            FAT_CLIENTE cli 
                            WHERE fat.CLIENTE = cli.CLIENTE AND 
	                              cli.TRANSPORTADORA = 'S' ";

            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cliente",
                fCampoDescricao = "Nome",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Cliente", "Nome", "Horário Coleta", "Cidade", "UF" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = null
            };
            selRegistro.execute();

            return selRegistro;
        }


        /// <summary>
        /// Builds the order search query piece by piece. The ITPED subquery aggregates per pedido
        /// the highest manufacturer, DSH and OV numbers found on its lines, so each header appears
        /// once. The named parameters :Empresa, :Revenda, :PedidoSelrozo, :PedidoMontadora,
        /// :CodigoItem and :CodigoFornecedor are read from the request object; the pedido prefix
        /// and the date range are written into the SQL text instead.
        /// </summary>
        public List<MntPedidoModel> ObterManutencaoPedido(ConsultaPedidoRequest manutencaoRequest, IDbTransaction transaction = null)
        {
            string selectSql = @"SELECT ped.EMPRESA Empresa,
						ped.REVENDA Revenda,
						ped.PEDIDO Pedido,
						ped.OBSERVACAO_PADRAO ObservacaoPadrao,
						ped.DTA_DISTRIBUICAO DtaDistribuicao,
						ped.TIPO Tipo,
						ped.CONDICAO Condicao,
						ped.CLIENTE Cliente,
						ped.DTA_EMISSAO DtaEmissao,
						ped.SITUACAO Situacao,
						ped.VIA_TRANSPORTE ViaTransporte,
						ped.DTA_TRANSMISSAO DtaTransmissao,
						ped.NUM_TRANSMISSAO NumTransmissao,
						ped.COMPRADOR Comprador,
						ped.VENDEDOR Vendedor,
						ped.PGTO_48HS Pgto48hs,
						ped.TRANSMITIR Transmitir,
						ped.CHASSI_ZENTEMEX ChassiZentemex,
						ped.KM_ZENTEMEX KmZentemex,
						ped.SG_ZENTEMEX SgZentemex,
						ped.TRANSPORTADORA_ZENTEMEX TransportadoraZentemex,
						ped.TIPO_PEDIDO_VW TipoPedidoVw,
						ped.PEDIDO_MONTADORA PedidoMontadora,
						ped.MOTIVO Motivo,
						ped.DTA_PREVISTA_ENTREGA DtaPrevistaEntrega,
						ped.USUARIO Usuario,
						ped.PEDIDO_DSH PedidoDsh,
						ped.TIPO_PEDIDO_PLR TipoPedidoPlr,
						ped.NUMERO_OS NumeroOs,
						ped.TIPO_PEDIDO_SELROZO TipoPedidoSelrozo,
						ped.PEDIDO_SELROZO PedidoSelrozo,
						ped.COTACAO_GESTAO CotacaoGestao,
						ped.NUMERO_COTACAO_COMLINK NumeroCotacaoComlink,
						ped.PEDIDO_DIMS PedidoDims,
						ped.TIPO_PEDIDO_SCANIA TipoPedidoScania,
						ped.SCA_OBSERVACAO ScaObservacao,
						ped.TIPO_PEDIDO_RIM TipoPedidoRim,
						ped.TIPO_SOLICITACAO_RIM TipoSolicitacaoRim ";
            if (!string.IsNullOrEmpty(manutencaoRequest.PedidoMontadora))
            {
                selectSql += @", 
                            PED_MONTADORA PedMontadora, 
							PED_DSH PedDsh, 
							PED_OV PedOv ";
            }
            else
            {
                selectSql += @", 
                             ITPED.PED_MONTADORA PedMontadora, 
							 ITPED.PED_DSH PedDsh, 
							 ITPED.PED_OV PedOv ";
            }
            selectSql += @" FROM PEC_PEDIDO ped
                    LEFT JOIN GER_USUARIO usr ON ped.USUARIO = usr.USUARIO
					LEFT JOIN (SELECT MAX(pi.PEDIDO_MONTADORA) AS PED_MONTADORA, 
									  MAX(pi.PEDIDO_DSH) AS PED_DSH, 
									  MAX(pi.CD_PEDIDO_OV_RIM) AS PED_OV, 
									  pi.EMPRESA, 
									  pi.REVENDA, 
									  pi.PEDIDO 
							   FROM PEC_ITEM_PEDIDO pi 
							   GROUP BY pi.EMPRESA, 
										pi.REVENDA, 
										pi.PEDIDO ) ITPED ON (ITPED.EMPRESA = ped.EMPRESA AND 
															  ITPED.REVENDA = ped.REVENDA AND 
															  ITPED.PEDIDO = ped.PEDIDO )
					WHERE 
						ped.EMPRESA = :Empresa AND 
						ped.REVENDA = :Revenda ";
            // 'S' lists every pedido not yet emitted and ignores the pedido number and date
            // filters. The filters added after this block still apply.
            if (manutencaoRequest.TodosAindaNaoEmitidos == 'S')
            {
                selectSql += " AND ped.DTA_EMISSAO IS NULL ";
            }
            else
            {
                if (!string.IsNullOrEmpty(manutencaoRequest.Pedido))
                {
                    // Prefix match written into the SQL text with single quotes doubled. For
                    // example "12" yields LIKE '12%', matching 12, 120 and 12A.
                    selectSql += " AND ped.PEDIDO LIKE '" + manutencaoRequest.Pedido.Replace("'", "''") + "%' ";
                }
                if (!string.IsNullOrEmpty(manutencaoRequest.PedidoSelrozo))
                {
                    selectSql += " AND ped.PEDIDO_SELROZO = :PedidoSelrozo ";
                }
                // Both dates: from the first hour of the start day to the last hour of the end
                // day. Start date only: that single day. An end date alone adds no filter.
                // DataHoraPSql formats each bound for the database named in ConexaoDat.BancoDados.
                if (manutencaoRequest.DataInicial != null && manutencaoRequest.DataFinal != null)
                {
                    selectSql += $@" AND ped.DTA_EMISSAO BETWEEN {FENLEMEXUtils.DataHoraPSql(manutencaoRequest.DataInicial.Value.PrimeiraHora(), ConexaoDat.BancoDados)} AND 
							{FENLEMEXUtils.DataHoraPSql(manutencaoRequest.DataFinal.Value.UltimaHora(), ConexaoDat.BancoDados)} ";
                }
                else if (manutencaoRequest.DataInicial != null)
                {
                    selectSql += $@" AND ped.DTA_EMISSAO BETWEEN {FENLEMEXUtils.DataHoraPSql(manutencaoRequest.DataInicial.Value.PrimeiraHora(), ConexaoDat.BancoDados)} AND 
							{FENLEMEXUtils.DataHoraPSql(manutencaoRequest.DataInicial.Value.UltimaHora(), ConexaoDat.BancoDados)} ";
                }
            }
            // Situacao '9' is the cancelled state throughout this module.
            if (manutencaoRequest.NaoSelecionaPedidosCancelados == 'S')
            {
                selectSql += " AND ped.SITUACAO <> '9' ";
            }
            if (!string.IsNullOrEmpty(manutencaoRequest.PedidoMontadora))
            {
                selectSql += " AND ped.PEDIDO_MONTADORA = :PedidoMontadora ";
            }
            // Both subqueries are ANDed. The pedido needs a non-cancelled line whose baixada
            // differs from the pedida, and a non-cancelled line with something baixada; these can
            // be different lines.
            if (manutencaoRequest.ApenasPedidosParcialmenteAtendidos == 'S')
            {
                selectSql += @" AND ped.PEDIDO in (
								SELECT DISTINCT pip.PEDIDO 
								FROM PEC_ITEM_PEDIDO pip
								WHERE pip.EMPRESA = :Empresa AND 
									  pip.REVENDA = :Revenda AND 
									  pip.SITUACAO <> '9' AND 
									  pip.QTDE_PEDIDA <> pip.QTDE_BAIXADA )  ";
                selectSql += @" AND ped.PEDIDO in (
								SELECT DISTINCT pip.PEDIDO 
								FROM PEC_ITEM_PEDIDO pip
								WHERE pip.EMPRESA = :Empresa AND 
									  pip.REVENDA = :Revenda AND 
									  pip.SITUACAO <> '9' AND 
									  pip.QTDE_BAIXADA <> 0 ) ";
            }
            // RIM filter: keeps pedidos with at least one line whose STATUS_PD001 is 'E'.
            if (manutencaoRequest.RimDrabetix == 'S')
            {
                selectSql += @" AND ped.PEDIDO in (
                                    SELECT DISTINCT pip.PEDIDO 
                                    FROM PEC_ITEM_PEDIDO pip
                                    WHERE pip.EMPRESA = :Empresa AND 
                                          pip.REVENDA = :Revenda AND 
                                          pip.STATUS_PD001 = 'E' ) ";
            }
            // Together with the header equality test added above, a manufacturer number keeps only
            // pedidos whose header holds it and whose lines also match it as manufacturer, OV, DSH
            // or plain pedido number.
            if (!string.IsNullOrEmpty(manutencaoRequest.PedidoMontadora))
            {
                selectSql += @" AND ped.PEDIDO in (
                                    SELECT DISTINCT pip.PEDIDO 
                                    FROM PEC_ITEM_PEDIDO pip
                                    WHERE pip.EMPRESA = :Empresa AND 
                                          pip.REVENDA = :Revenda AND 
                                              ( (pip.PEDIDO_MONTADORA = :PedidoMontadora ) OR 
                                                (pip.CD_PEDIDO_OV_RIM = :PedidoMontadora ) OR 
                                                (pip.PEDIDO_DSH = :PedidoMontadora ) OR 
                                                (pip.PEDIDO = :PedidoMontadora )) ) ";
            }
            // Keeps pedidos that contain the given internal item code on any line.
            if (manutencaoRequest.CodigoItem != null)
            {
                selectSql += @" AND ped.PEDIDO in (
								SELECT DISTINCT pip.PEDIDO 
								FROM PEC_ITEM_PEDIDO pip
								WHERE pip.EMPRESA = :Empresa AND 
									  pip.REVENDA = :Revenda AND 
									  pip.ITEM_ESTOQUE = :CodigoItem ) ";
            }
            if (manutencaoRequest.ApenasPedidosIntegradosComComlink == 'S')
            {
                selectSql += " AND ped.NUMERO_COTACAO_COMLINK is not null ";
            }
            // Supplier filter precedence: an explicit CodigoFornecedor wins. Otherwise Tipo 'G'
            // keeps only CLIENTE 0 and Tipo 'O' drops CLIENTE 1. Any other Tipo adds nothing.
            if (manutencaoRequest.CodigoFornecedor != null)
            {
                selectSql += " AND ped.CLIENTE = :CodigoFornecedor   ";
            }
            else if (manutencaoRequest.Tipo == 'G')
            {
                selectSql += " AND ped.CLIENTE = 0 ";
            }
            else if (manutencaoRequest.Tipo == 'O')
            {
                selectSql += " AND ped.CLIENTE <> 1 ";
            }
            selectSql += @" 
                        order by ped.EMPRESA, ped.REVENDA, ped.PEDIDO ";
            // Results come ordered by empresa, revenda and pedido number.
            return DbContext.ObterLista<MntPedidoModel>(selectSql, manutencaoRequest, transaction: transaction);
        }

        /// <summary>
        /// Cancellation reasons (TIPO_MOTIVO 'C') of the revenda, excluding reasons with
        /// INATIVO_CONSULTAS = 'S'; a null flag counts as 'N' through coalesce. empresa and revenda
        /// are ints placed directly into the SQL text. Returned as an executed single-choice
        /// SelRegistro keyed on the "Cód" column.
        /// </summary>
        public static SelRegistro ObterRegistroMotivoCancelamento(int empresa, int revenda)
        {
            string sql = $@"SELECT MOTIVO, 
                                DES_MOTIVO 
                                FROM GER_MOTIVO 
                                WHERE EMPRESA = {empresa} AND 
                                    REVENDA = {revenda} AND  
                                    TIPO_MOTIVO = 'C' AND 
                                    (coalesce(GER_MOTIVO.INATIVO_CONSULTAS,'N') <> 'S') ";

            SelRegistro selRegistro = new SelRegistro
            {
                fChaveTipoString = false,
                fCampoChave = "Cód",
                fCampoDescricao = "Descrição",
                fSeparadorCampo = ".",
                fSeparadorRegistro = ",",
                fCommandText = sql,
                Colunas = new string[] { "Cód", "Descrição" },
                fIndice = 0,
                fMultiplaEscolha = false,
                fSelecionados = null
            };
            selRegistro.execute();
            return selRegistro;
        }

        /// <summary>
        /// Lines of one pedido with item data for the grid. The line's ITEM_ESTOQUE is matched to
        /// PEC_ITEM_RELACAO.ITEM_PUBLICO and through it to PEC_ITEM_ESTOQUE, so a line without a
        /// relation row is left out and one with several relation rows appears several times.
        /// MOTIVO_NAO_CRIADO, STATUS_ITEM_OV and STATUS_ITEM_ORDER_RIM come back as display text,
        /// unknown codes as an empty string. The requesting seller's name is optional through the
        /// left join.
        /// </summary>
        public List<PecasPedidoModel> ObterListaPecasPedido(PecasPedidoRequest pecasPedidoRequest, IDbTransaction transaction = null)
        {
            string selectSql = @"SELECT 
                            pie.DRT_RENNOTIA DrtRennotia, 
                            pir.ITEM_PUBLICO ItemPublico, 
                            pie.ITEM_DE_FABRICA ItemDeFabrica, 
                            pie.MARCA Marca, 
                            pie.GRUPO Grupo, 
                            pip.EMPRESA Empresa, 
                            pip.REVENDA Revenda, 
                            pip.PEDIDO Pedido, 
                            pip.ITEM_ESTOQUE ItemEstoque, 
                            pip.QTDE_PEDIDA QtdePedida, 
                            pip.QTDE_BAIXADA QtdeBaixada, 
                            pip.DTA_BAIXA DtaBaixa, 
                            pip.SITUACAO Situacao, 
                            pip.DTA_EMISSAO DtaEmissao, 
                            pip.QTDE_VINCULADA QtdeVinculada, 
                            pip.QTDE_BO_TRANSPORTE QtdeBoTransporte, 
                            pip.PRECO_UNITARIO PrecoUnitario, 
                            pip.PERC_DESC_LOTE_ECONOMICO PercDescLoteEconomico, 
                            pip.PEDIDO_MONTADORA PedidoMontadora, 
                            pip.DTA_EMISSAO_NOTA DtaEmissaoNota, 
                            pip.NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                            pip.DTA_PROVAVEL_RECEBIMENTO DtaProvavelRecebimento, 
                            pip.CONTATO Contato, 
                            pip.NRO_OS NroOs, 
                            pip.PEDIDO_DSH PedidoDsh, 
                            pip.ORDEM_ITEM_PEDIDO OrdemItemPedido, 
                            pip.VENDEDOR_SOLICITANTE VendedorSolicitante, 
                            pip.ORDER_SAP_PLR4 OrderSapPlr4, 
                            pip.ORDER_ITEM_SAP_PLR4 OrderItemSapPlr4, 
                            pip.FLAG_CANCEL_PLR4 FlagCancelPlr4, 
                            pip.PEDIDO_DIMS PedidoDims, 
                            pip.PEDIDO_MONTADORA_ITEM PedidoMontadoraItem, 
                            pip.CD_PEDIDO_OV_RIM CdPedidoOvRim, 
                            pip.NUM_ITEM_OV_RIM NumItemOvRim, 
                            pip.DT_PEDIDO_OV_RIM DtPedidoOvRim, 
                            pip.ORIGEM_ITEM_RIM OrigemItemRim, 
                            CASE pip.MOTIVO_NAO_CRIADO 
	                            WHEN 1 THEN '1 - PEDIDO PVI NÃO PERMITIDO' 
	                            WHEN 2 THEN '2 -PEÇA CODIFICADA' 
	                            WHEN 3 THEN '3 - MATERIAL NÃO CADASTRADO' 
	                            WHEN 4 THEN '4 - PROBLEMA NO CADASTRO DE MATERIAL' 
	                            WHEN 5 THEN '5 - MATERIAL SEM PREÇO' 
	                            WHEN 6 THEN '6 - MATERIAL COM BLOQUEIO DE VENDA' 
	                            WHEN 7 THEN '7 - QTD. MÍNIMA NÃO RESPEITADA' 
	                            WHEN 8 THEN '8 - EM PROCESSO DE CRIAÇÃO DE OV' 
	                            WHEN 10000 THEN '10000 - ERRO SISTÊMICO' 
	                            WHEN 10012 THEN '10012 - PEDIDO DUPLICADO' 
	                            WHEN 10059 THEN '10059 - A QUANTIDADE DO ITEM DEVE SER MAIOR OU IGUAL A X' 
	                            WHEN 10064 THEN '10064 - TRNASPORTADORA NÃO INFORMADA' 
	                            WHEN 10063 THEN '10063 - CONDIÇÃO DE PAGAMENTO INVÁLIDA' 
	                            WHEN 10076 THEN '10076 - O PEDIDO POSSUI ITENS SEM FORNECEDOR' 
	                            WHEN 10080 THEN '10080 - A QUANTIDADE DO ITEM DEVE SER MÚLTIPLA DE X' 
	                            WHEN 10090 THEN '10090 - A QUANTIDADE DO ITEM DEVE SER MAIOR OU IGUAL A X' 
	                            WHEN 10061 THEN '10061 - A QUANTIDADE MÍNIMA DO FORNECEDOR É DE X UNIDADE(LITROS, QUILOS, PEÇAS)' 
	                            WHEN 10062 THEN '10062 - O VALOR MÍNIMO DO FORNECDOR É R$ X' 
	                            WHEN 99 THEN '99 - OUTROS CASOS DE REJEIÇÃO' 
	                            ELSE '' 
                            END AS DescMotivoNaoCriado, 
                            pip.PEDIDO_DSH_ITEM PedidoDshItem, 
                            pip.CD_FORNECEDOR_RIM CdFornecedorRim, 
                            pip.NM_FORNECEDOR_RIM NmFornecedorRim, 
                            pip.DT_PEDIDO_DSH_ITEM DtPedidoDshItem, 
                            CASE pip.STATUS_ITEM_OV 
	                            WHEN 'AC' THEN 'AC - ANÁLISE DE CRÉDITO' 
	                            WHEN 'CI' THEN 'CI - CRÉDITO INSUFICIENTE' 
	                            WHEN 'LM' THEN 'LM - AGUARDANDO LOTE MÍNIMO' 
	                            WHEN 'NP' THEN 'NP - NÃO PROCESSADO' 
	                            WHEN 'BO' THEN 'BO - BACK ORDER' 
	                            WHEN 'EP' THEN 'EP - EM PROCESSO DE FATURAMENTO' 
	                            WHEN 'TP' THEN 'TP - FATURAMENTO AG. COLETA' 
	                            WHEN 'OK' THEN 'OK - ENTREGUE' 
	                            WHEN 'EL' THEN 'EL - ELIMINADO' 
	                            WHEN 'NC' THEN 'NC - NÃO CRIADA' 
	                            WHEN 'FT' THEN 'FT - FATURADO' 
	                            WHEN 'FP' THEN 'FP - FATURADO PARCIAL' 
	                            ELSE '' 
                            END AS DescStatusItemOv, 
                            CASE pip.STATUS_ITEM_ORDER_RIM 
	                            WHEN 1 THEN '1 - CRIADO' 
	                            WHEN 2 THEN '2 - NÃO CRIADO' 
	                            WHEN 3 THEN '3 - EM PROCESSAMENTO' 
	                            ELSE '' 
                            END AS DescStatusItemOrderRim, 
                            pip.STATUS_PD001 StatusPd001, 
                            pip.MOTIVO_NAO_CRIADO_PD001 MotivoNaoCriadoPd001, 
                            pie.ITEM_EDICAO ItemEdicao, -- Cód. Item
                            pie.DES_ITEM_ESTOQUE DesItemEstoque, -- Descrição
                            fv.NOME Nome 
                            FROM PEC_ITEM_ESTOQUE pie, 
	                             PEC_ITEM_RELACAO pir, 
	                             PEC_ITEM_PEDIDO pip 
                            LEFT JOIN FAT_VENDEDOR fv ON (fv.EMPRESA = pip.EMPRESA AND 
							                              fv.REVENDA = pip.REVENDA AND 
							                              fv.VENDEDOR = pip.VENDEDOR_SOLICITANTE) 
                            WHERE pip.ITEM_ESTOQUE = pir.ITEM_PUBLICO AND 
	                              pip.EMPRESA = pir.EMPRESA AND 
	                              pir.ITEM_ESTOQUE = pie.ITEM_ESTOQUE AND 
	                              pir.EMPRESA = pie.EMPRESA AND 
	                              pip.EMPRESA = :Empresa AND 
	                              pip.REVENDA = :Revenda AND 
	                              pip.PEDIDO = :Pedido ";
            return DbContext.ObterLista<PecasPedidoModel>(selectSql, pecasPedidoRequest, transaction: transaction);
        }

        /// <summary>
        /// Lines of any pedido of the revenda whose item also appears in the given purchase order.
        /// The join ignores the pedido number, so an item present on several pedidos returns one
        /// row per pedido and per matching order piece.
        /// </summary>
        public List<PecItemPedidoModel> ObterListaPecItemPedidoOrdemCompra(PecasPedidoOrdemCompraRequest ordemCompraRequest, IDbTransaction transaction = null)
        {
            var selectSql = @"SELECT
                                pip.EMPRESA Empresa,
	                            pip.REVENDA Revenda,
	                            pip.PEDIDO Pedido,
	                            pip.ITEM_ESTOQUE ItemEstoque,
	                            pip.QTDE_PEDIDA QtdePedida,
	                            pip.QTDE_BAIXADA QtdeBaixada,
	                            pip.DTA_BAIXA DtaBaixa,
	                            pip.SITUACAO Situacao,
	                            pip.DTA_EMISSAO DtaEmissao,
	                            pip.QTDE_VINCULADA QtdeVinculada,
	                            pip.QTDE_BO_TRANSPORTE QtdeBoTransporte,
	                            pip.PRECO_UNITARIO PrecoUnitario,
	                            pip.PERC_DESC_LOTE_ECONOMICO PercDescLoteEconomico,
	                            pip.PEDIDO_MONTADORA PedidoMontadora,
	                            pip.DTA_EMISSAO_NOTA DtaEmissaoNota,
	                            pip.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
	                            pip.DTA_PROVAVEL_RECEBIMENTO DtaProvavelRecebimento,
	                            pip.CONTATO Contato,
	                            pip.NRO_OS NroOs,
	                            pip.PEDIDO_DSH PedidoDsh,
	                            pip.ORDEM_ITEM_PEDIDO OrdemItemPedido,
	                            pip.VENDEDOR_SOLICITANTE VendedorSolicitante,
	                            pip.ORDER_SAP_PLR4 OrderSapPlr4,
	                            pip.ORDER_ITEM_SAP_PLR4 OrderItemSapPlr4,
	                            pip.FLAG_CANCEL_PLR4 FlagCancelPlr4,
	                            pip.PEDIDO_DIMS PedidoDims,
	                            pip.PEDIDO_MONTADORA_ITEM PedidoMontadoraItem,
	                            pip.CD_PEDIDO_OV_RIM CdPedidoOvRim,
	                            pip.NUM_ITEM_OV_RIM NumItemOvRim,
	                            pip.DT_PEDIDO_OV_RIM DtPedidoOvRim,
	                            pip.ORIGEM_ITEM_RIM OrigemItemRim,
	                            pip.MOTIVO_NAO_CRIADO MotivoNaoCriado,
	                            pip.PEDIDO_DSH_ITEM PedidoDshItem,
	                            pip.CD_FORNECEDOR_RIM CdFornecedorRim,
	                            pip.NM_FORNECEDOR_RIM NmFornecedorRim,
	                            pip.DT_PEDIDO_DSH_ITEM DtPedidoDshItem,
	                            pip.STATUS_ITEM_OV StatusItemOv,
	                            pip.STATUS_ITEM_ORDER_RIM StatusItemOrderRim,
	                            pip.STATUS_PD001 StatusPd001,
	                            pip.MOTIVO_NAO_CRIADO_PD001 MotivoNaoCriadoPd001
                            FROM PEC_ITEM_PEDIDO pip  
                            INNER JOIN PEC_PECA_ORDEM_COMPRA ppoc ON (ppoc.EMPRESA = pip.EMPRESA AND 
							                                          ppoc.REVENDA = pip.REVENDA AND 
							                                          ppoc.ITEM_ESTOQUE = pip.ITEM_ESTOQUE) 
                            WHERE 
                                pip.EMPRESA = :Empresa  
                            AND pip.REVENDA = :Revenda  
                            AND ppoc.ORDEM_COMPRA = :OrdemCompra ";

            return DbContext.ObterLista<PecItemPedidoModel>(selectSql, ordemCompraRequest, transaction: transaction);
        }

        /// <summary>
        /// Headers of pedidos that have a line for an item of the given purchase order. There is no
        /// DISTINCT, so a header repeats once per matching line and order piece.
        /// </summary>
        public List<PecPedidoModel> ObterListaPecPedidoOrdemCompra(PecasPedidoOrdemCompraRequest ordemCompraRequest, IDbTransaction transaction = null)
        {
            var selectSql = @"SELECT
	                            pp.EMPRESA Empresa,
	                            pp.REVENDA Revenda,
	                            pp.PEDIDO Pedido,
	                            pp.OBSERVACAO_PADRAO ObservacaoPadrao,
	                            pp.DTA_DISTRIBUICAO DtaDistribuicao,
	                            pp.TIPO Tipo,
	                            pp.CONDICAO Condicao,
	                            pp.CLIENTE Cliente,
	                            pp.DTA_EMISSAO DtaEmissao,
	                            pp.SITUACAO Situacao,
	                            pp.VIA_TRANSPORTE ViaTransporte,
	                            pp.DTA_TRANSMISSAO DtaTransmissao,
	                            pp.NUM_TRANSMISSAO NumTransmissao,
	                            pp.COMPRADOR Comprador,
	                            pp.VENDEDOR Vendedor,
	                            pp.PGTO_48HS Pgto48hs,
	                            pp.TRANSMITIR Transmitir,
	                            pp.CHASSI_ZENTEMEX ChassiZentemex,
	                            pp.KM_ZENTEMEX KmZentemex,
	                            pp.SG_ZENTEMEX SgZentemex,
	                            pp.TRANSPORTADORA_ZENTEMEX TransportadoraZentemex,
	                            pp.TIPO_PEDIDO_VW TipoPedidoVw,
	                            pp.PEDIDO_MONTADORA PedidoMontadora,
	                            pp.MOTIVO Motivo,
	                            pp.DTA_PREVISTA_ENTREGA DtaPrevistaEntrega,
	                            pp.USUARIO Usuario,
	                            pp.PEDIDO_DSH PedidoDsh,
	                            pp.TIPO_PEDIDO_PLR TipoPedidoPlr,
	                            pp.NUMERO_OS NumeroOs,
	                            pp.TIPO_PEDIDO_SELROZO TipoPedidoSelrozo,
	                            pp.PEDIDO_SELROZO PedidoSelrozo,
	                            pp.COTACAO_GESTAO CotacaoGestao,
	                            pp.NUMERO_COTACAO_COMLINK NumeroCotacaoComlink,
	                            pp.PEDIDO_DIMS PedidoDims,
	                            pp.TIPO_PEDIDO_SCANIA TipoPedidoScania,
	                            pp.SCA_OBSERVACAO ScaObservacao,
	                            pp.TIPO_PEDIDO_RIM TipoPedidoRim,
	                            pp.TIPO_SOLICITACAO_RIM TipoSolicitacaoRim
                            FROM PEC_PEDIDO pp 
                            INNER JOIN PEC_ITEM_PEDIDO pip ON (pip.EMPRESA = pp.EMPRESA AND 
							                               pip.REVENDA = pp.REVENDA AND 
							                               pip.PEDIDO = pp.PEDIDO) 
                            INNER JOIN PEC_PECA_ORDEM_COMPRA ppoc ON (ppoc.EMPRESA = pip.EMPRESA AND 
							                                          ppoc.REVENDA = pip.REVENDA AND 
							                                          ppoc.ITEM_ESTOQUE = pip.ITEM_ESTOQUE) 
                            WHERE 
                                pip.EMPRESA = :Empresa AND 
                                pip.REVENDA = :Revenda AND 
                                ppoc.ORDEM_COMPRA = :OrdemCompra ";
            return DbContext.ObterLista<PecPedidoModel>(selectSql, ordemCompraRequest, transaction: transaction);
        }

        /// <summary>
        /// Pending workshop pieces linked to the pedido through the PEDIDO column that
        /// ProcessaOrdemCompra sets. Each row carries the requesting user, the user who opened the
        /// contact and each one's manager from GER_USUARIO. Pieces without a PEC_ITEM_ESTOQUE row
        /// or a CAC_CONTATO row are left out by the inner joins.
        /// </summary>
        public List<EnviaMensagemRequisitantesModel> ObterListaEnviaMensagemRequisitantes(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            var selectSql = @"SELECT PIE.ITEM_ESTOQUE_PUB ItemEstoquePub,
                               PIE.DES_ITEM_ESTOQUE DesItemEstoque,
                               OPP.QUANTIDADE Quantidade,      
                               OPP.CONTATO Contato,         
                               OPP.NRO_OS NroOs,          
                               OPP.USUARIO_SOLICITANTE UsuarioSolicitante,
                               CCO.USUARIO_ABRIU UsuarioAbriu,      
                               (SELECT GERENTE         
                                  FROM GER_USUARIO     
                                 WHERE USUARIO = OPP.USUARIO_SOLICITANTE) GerenteSolicitante,
                               (SELECT GERENTE           
                                  FROM GER_USUARIO       
                                 WHERE USUARIO = CCO.USUARIO_ABRIU) GerenteAbriu
                          FROM OFI_PECA_PENDENTE OPP     
                         INNER JOIN PEC_ITEM_ESTOQUE PIE 
                            ON PIE.EMPRESA = OPP.EMPRESA 
                           AND PIE.ITEM_ESTOQUE = OPP.ITEM_ESTOQUE 
                         INNER JOIN CAC_CONTATO CCO
                            ON CCO.EMPRESA = OPP.EMPRESA
                           AND CCO.REVENDA = OPP.REVENDA
                           AND CCO.CONTATO = OPP.CONTATO
                         WHERE OPP.EMPRESA = :empresa           
                           AND OPP.REVENDA = :revenda           
                           AND OPP.PEDIDO  = :pedido ";
            return DbContext.ObterLista<EnviaMensagemRequisitantesModel>(selectSql, new { empresa, revenda, pedido }, transaction);
        }

        /// <summary>
        /// Runs the marca-specific close checks; each one stops the close by throwing a
        /// BeltaroException. A marca not listed gets no check. FecharPedido calls this before its
        /// transaction starts, so a refusal leaves nothing written.
        /// </summary>
        private void ValidacoesMarcas(string marca, PecPedidoModel pedido, string confirmaChassiNaoCadastrado)
        {
            if (marca == "RENA")
            {
                ValidacoesRenault(pedido);
            }
            if (marca == "ZENTEMEX")
            {
                ValidacoesZentemex(pedido);
            }
            if (marca == "NISS")
            {
                ValidacoesDrabetix(pedido, confirmaChassiNaoCadastrado);
            }
            if (marca == "FORD")
            {
                VerificarValorMinimoFord(pedido);
            }
            if (marca == "GM")
            {
                VerificarItemNaoOriginalGm(pedido.Empresa, pedido.Revenda, pedido.Pedido);
            }
        }

        /// <summary>
        /// RIM field checks run only when RIM is enabled for the revenda and the pedido is not of
        /// Tipo 'C'.
        /// </summary>
        private void ValidacoesDrabetix(PecPedidoModel pedido, string confirmaChassiNaoCadastrado)
        {
            NisParametroModulo nisParametroModulo = new NisParametroModulo(DbContext);
            if (nisParametroModulo.UtilizaRimDrabetix(pedido.Empresa, pedido.Revenda, null) == "S" && pedido.Tipo != 'C')
            {
                ValidarCamposDrabetixRim(pedido, confirmaChassiNaoCadastrado);
            }
        }

        /// <summary>
        /// Blocks warranty pedidos (Tipo 'G') at revendas on the new warranty while any line tied
        /// to a workshop solicitation lacks its service order number.
        /// </summary>
        private void ValidacoesRenault(PecPedidoModel pedido)
        {
            RenParametroModulo renParametroModulo = new RenParametroModulo(DbContext);
            if (renParametroModulo.UtilizaNovaGarantiaJalberex(pedido.Empresa, pedido.Revenda) && pedido.Tipo == 'G' && VerificaNumeroOsPendenteItensPedido(pedido.Empresa, pedido.Revenda, pedido.Pedido))
            {
                throw new BeltaroException("[Erro 2574] Falta número da ordem de serviço em algum item deste Pedido.");
            }
        }

        /// <summary>
        /// Tipo 'G' needs SgZentemex, KmZentemex and the chassis; Tipo 'E' needs the chassis. The
        /// non-original item check then runs for every type.
        /// </summary>
        private void ValidacoesZentemex(PecPedidoModel pedido)
        {
            if (pedido.Tipo == 'G')
            {
                if (!pedido.SgZentemex.HasValue || !pedido.KmZentemex.HasValue || string.IsNullOrEmpty(pedido.ChassiZentemex))
                {
                    throw new BeltaroException("Dados Obrigatórios para Pedido de Garantia não informados: Aba Dados Adicionais [Chassi, Km Veiculo, Solicitação Garantia]");
                }
            }
            else if (pedido.Tipo == 'E')
            {
                if (string.IsNullOrEmpty(pedido.ChassiZentemex))
                {
                    throw new BeltaroException("Dados Obrigatórios para Pedido de Emergência não informados: Aba Dados Adicionais [Chassi]");
                }
            }

            VerificarItemNaoOriginalZentemex(pedido.Empresa, pedido.Revenda, pedido.Pedido);
        }

        /// <summary>
        /// Closes a pedido in two phases. Checks come first, each able to stop the close or ask a
        /// question: the monthly limit, skipped for users with function 696; the monthly minimum
        /// per marca and grupo, skipped with function 776; the marca checks; and the emergency
        /// motivo. Then one transaction stamps the emission date and user, writes lote-economico
        /// discounts for three marcas and messages the requesters. Any failure there is rolled
        /// back, logged and rethrown. Answers to questions arrive in the request's Pergunta* fields
        /// on a repeated call.
        /// </summary>
        public void FecharPedido(FecharPedidoRequest request)
        {
            // The logged-in user id, used for the permission tests, as the approval requester and
            // as the USUARIO written on the header.
            int usuario = Convert.ToInt32(ContextRequest.ContextUser());
            FuncoesGerais funcoesGerais = new FuncoesGerais(DbContext);
            PecParametroModulo pecParametroModulo = new PecParametroModulo(DbContext);
            FatVendedorModulo fatVendedorModulo = new FatVendedorModulo(DbContext);

            PecParametroModel parametro = pecParametroModulo.ObterRegistroPecParametro(request.Empresa, request.Revenda);
            // Lines with marca, grupo, price and quantity; they feed both value checks, and an
            // empty pedido skips both.
            IList<PecaPedidoModel> listaItemsDoPedido = ListarPecasDoPedido(request.Empresa, request.Revenda, request.Pedido);
            PecPedidoModel pedidoModel = new PecPedidoModulo(DbContext).ObterPedido(request.Empresa, request.Revenda, request.Pedido);
            // Checked after the parameter and line reads; a missing pedido stops the close before
            // any question is asked.
            if (pedidoModel == null)
            {
                throw new BeltaroException("Pedido não cadastrado!");
            }
            // Read lazily and shared: the second check reuses the department already read by the
            // first.
            int? departamentoUsuario = null;

            // Also needs a positive monthly limit in the revenda parameters; a limit of 0 or null
            // turns this check off.
            if (!funcoesGerais.PermissaoFuncao(usuario, 696) &&
                parametro.ValorPedidos > 0 && listaItemsDoPedido.IsAny())
            {
                departamentoUsuario = fatVendedorModulo.ObterDepartamento(request.Empresa, request.Revenda, usuario);

                VerificarValor(
                    pedidoModel,
                    usuario,
                    departamentoUsuario.Value,
                    listaItemsDoPedido,
                    parametro,
                    request.PerguntaAutorizarValorMensalPedidosUltrapassado
                );
            }

            if (!funcoesGerais.PermissaoFuncao(usuario, 776) && listaItemsDoPedido.IsAny())
            {
                departamentoUsuario ??= fatVendedorModulo.ObterDepartamento(request.Empresa, request.Revenda, usuario);

                VerificarValorGrupo(
                    pedidoModel,
                    usuario,
                    departamentoUsuario.Value,
                    listaItemsDoPedido,
                    parametro,
                    request.PerguntaAutorizarValorMinimoMensalNaoAtingido
                );
            }

            // Marca read through a DbContext-bound GerRevendaModulo and reused for both the checks
            // and the transaction steps.
            string marca = new GerRevendaModulo(DbContext).ObterMarca(request.Empresa, request.Revenda);
            ValidacoesMarcas(marca, pedidoModel, request.PerguntaAutorizarChassiNaoCadastrado);

            // Emergency pedidos need a Motivo only when the parameter InformarMotivoPedido is 'S'.
            if (parametro.InformarMotivoPedido == 'S' && pedidoModel.Tipo == 'E')
            {
                if (pedidoModel.Motivo == null)
                {
                    throw new BeltaroException("Obrigatório informar Motivo para Pedido de Emergência.");
                }
            }

            // The transaction is begun, committed and rolled back through DbContext without
            // passing it to commit or rollback, while each step inside receives it explicitly.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // "TOYO" revendas also get their TIPO rewritten to 'E' on close; other marcas keep
                // the pedido type.
                AlterarDadosFechamentoPedido(request.Empresa, request.Revenda, request.Pedido, usuario, marca == "TOYO" ? 'E' : null, transaction);
                if (marca == "ZENTEMEX")
                {
                    GravarDescontoLoteEconomicoZentemex(request.Empresa, request.Revenda, request.Pedido, transaction);
                }

                if (marca == "FORD")
                {
                    GravarDescontoLoteEconomicoFord(request.Empresa, request.Revenda, request.Pedido, transaction);
                }

                if (marca == "GM")
                {
                    GravarDescontoLoteEconomicoGm(request.Empresa, request.Revenda, request.Pedido, transaction);
                }
                // Runs inside the transaction and pauses one second per pending piece, so the
                // transaction stays open that many seconds longer.
                EnviaMensagemRequisitantes(pedidoModel, transaction);

                DbContext.CommitTransaction();
            }
            catch (Exception e)
            {
                DbContext.RollbackTransaction();
                // Logs through a fresh FuncoesGerais built without the context, then rethrows the
                // original exception unchanged.
                new FuncoesGerais().GravaLogErro(
                    request.Empresa,
                    request.Revenda,
                    "Erro ao fechar pedido em Manutenção de Pedidos",
                    "ManutencaoPedidoModulo:FecharPedido",
                    e.Message
                );
                throw;
            }
        }

        /// <summary>
        /// Chassis rules for RIM pedidos: required for Tipo 'E', exactly 17 characters whenever
        /// given. An unknown chassis triggers a yes/no question. "N" aborts the close; "S" or any
        /// other non-empty answer lets it go on.
        /// </summary>
        private void ValidarCamposDrabetixRim(PecPedidoModel pedido, string confirmaChassiNaoCadastrado)
        {

            if (pedido.Tipo == 'E' && string.IsNullOrEmpty(pedido.ChassiZentemex))
            {
                throw new BeltaroException("O campo Chassi deve ser informado para pedidos PVI.");
            }
            if (!string.IsNullOrEmpty(pedido.ChassiZentemex) && pedido.ChassiZentemex.Length != 17)
            {
                throw new BeltaroException("O campo Chassi deve ser informado com 17 dígitos.");
            }
            OfiFichaSeguimentoModulo ofiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo(DbContext);
            if (!string.IsNullOrEmpty(pedido.ChassiZentemex) && !ofiFichaSeguimentoModulo.ChassiCadastrado(pedido.ChassiZentemex)) //valida se o chassi existe na fi_fichaseg
            {
                if (string.IsNullOrEmpty(confirmaChassiNaoCadastrado))
                {
                    BeltaroDialogConfirmationModel beltaroDialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Chassi [" + pedido.ChassiZentemex + "] não localizado na Ficha de Seguimento. Confirma a inclusão deste chassi no pedido PVI?");
                    // The InformacoesComplementares value is the name of the request field,
                    // PerguntaAutorizarChassiNaoCadastrado, through which FecharPedido passes the
                    // answer back on the repeated call.
                    beltaroDialogConfirmation.InformacoesComplementares = "PerguntaAutorizarChassiNaoCadastrado";
                    throw new BeltaroException(MensagemConfirmacao, "", beltaroDialogConfirmation);
                }
                if (confirmaChassiNaoCadastrado == "N")
                {
                    throw new BeltaroException("O pedido não foi fechado!");
                }
            }
        }


        /// <summary>
        /// Refuses to close while the pedido holds non-original items. The message lists each
        /// public code in brackets on its own line, for example [ABC1] and then [XY22].
        /// </summary>
        private void VerificarItemNaoOriginalZentemex(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            IList<string> itensNaoOriginais = ListarItensNaoOriginaisZentemex(empresa, revenda, pedido, transaction);
            if (itensNaoOriginais.IsAny())
            {
                string mensagemItens = string.Join("\n", itensNaoOriginais.Select(q => $"[{q}]"));
                throw new BeltaroException($"Não é possível Fechar o Pedido.\r\nO pedido contém o(s) seguinte(s) Iten(s) não originai(s):\r\n\r\n{mensagemItens}");
            }
        }

        /// <summary>
        /// Only pedidos whose client name starts with 'ZENTEMEX' return rows. ITEM_DE_FABRICA
        /// &lt;&gt; 'S' does not match rows where the flag is null, because a SQL comparison with
        /// null is never true.
        /// </summary>
        private IList<string> ListarItensNaoOriginaisZentemex(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            string sql = @"SELECT PIE.ITEM_ESTOQUE_PUB
                            FROM PEC_PEDIDO PP,
                                 PEC_ITEM_PEDIDO PIP,
                                 PEC_ITEM_ESTOQUE PIE,
                                 FAT_CLIENTE FC
                           WHERE PIP.EMPRESA      = :empresa
                             AND PIP.REVENDA      = :revenda
                             AND PIP.PEDIDO       = :pedido
                             AND PP.EMPRESA       = PIP.EMPRESA
                             AND PP.REVENDA       = PIP.REVENDA
                             AND PP.PEDIDO        = PIP.PEDIDO
                             AND PP.CLIENTE       = FC.CLIENTE
                             AND FC.NOME            LIKE 'ZENTEMEX%'
                             AND PIE.EMPRESA      = PIP.EMPRESA
                             AND PIE.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE
                             AND PIE.ITEM_DE_FABRICA <> 'S'";
            return DbContext.ObterListaScalar<string>(sql, new { empresa, revenda, pedido }, transaction);
        }

        /// <summary>
        /// Marks the pedido as emitted. The header gets DTA_EMISSAO and USUARIO, and TIPO too when
        /// tipo is non-null; the TIPO assignment is added to the SQL text only in that case. Every
        /// line gets DTA_EMISSAO. AlteraAbrirPedido clears these dates again.
        /// </summary>
        private void AlterarDadosFechamentoPedido(int empresa, int revenda, string pedido, int usuario, char? tipo = null, IDbTransaction transaction = null)
        {
            string sql = $@"UPDATE PEC_PEDIDO SET 
                                    DTA_EMISSAO = :dataAtual, 
                                    USUARIO = :usuario 
                                    {(tipo != null ? ", TIPO = :tipo " : "")}
                              WHERE EMPRESA = :empresa 
                                AND REVENDA = :revenda
                                AND PEDIDO = :pedido";
            DbContext.Execute(
                sql,
                new
                {
                    empresa,
                    revenda,
                    pedido,
                    tipo,
                    dataAtual = DateTime.Now,
                    usuario
                },
                transaction
            );
            // DateTime.Now is read again here, so header and line timestamps can differ slightly.
            sql = @"UPDATE PEC_ITEM_PEDIDO SET 
                               DTA_EMISSAO = :dataAtual 
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda
                           AND PEDIDO = :pedido";
            DbContext.Execute(
                sql,
                new
                {
                    empresa,
                    revenda,
                    pedido,
                    dataAtual = DateTime.Now
                },
                transaction
            );
        }

        /// <summary>
        /// Monthly limit over the whole empresa. The month total counts only emitted lines; this
        /// pedido, whose DTA_EMISSAO is set later in the close, is added on top. Example: limit
        /// 50,000, month 48,000, pedido 3,000; 51,000 exceeds the limit, so the question is asked.
        /// When nothing was emitted this month the total is 0 and nothing is checked.
        /// </summary>
        private void VerificarValor(
            PecPedidoModel pedido,
            int usuario,
            int departamentoUsuario,
            IList<PecaPedidoModel> listaItemsDoPedido,
            PecParametroModel pecParametro,
            string autorizarValorMensalPedidosUltrapassado,
            IDbTransaction transaction = null
        )
        {
            decimal? valorTotalPedidos = ValorTotalPedidosMesAtual(pedido.Empresa, transaction);
            decimal valorPedidos = pecParametro.ValorPedidos.GetValueOrDefault();

            if (valorTotalPedidos > 0)
            {
                // Value of this pedido: the sum of unit price times quantity over its lines.
                decimal valorPedidosLimiteParaAprovacao = listaItemsDoPedido.Sum(q => q.PrecoUnitario * q.QtdePedida);

                if (valorTotalPedidos + valorPedidosLimiteParaAprovacao > valorPedidos)
                {

                    // First pass: no answer yet, so the question is thrown; its
                    // InformacoesComplementares names the request field that must carry the
                    // answer.
                    if (string.IsNullOrEmpty(autorizarValorMensalPedidosUltrapassado))
                    {
                        BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Valor Mensal de Pedidos Ultrapassado [{(valorTotalPedidos + valorPedidosLimiteParaAprovacao)}]. Solicitar Autorização?");
                        dialogo.InformacoesComplementares = "PerguntaAutorizarValorMensalPedidosUltrapassado";
                        throw new BeltaroException(MensagemConfirmacao, "", dialogo);
                    }

                    // Answer "S" opens a contact and registers an approval request for function
                    // 696 carrying the pedido's value, then lets the close continue. Any other
                    // answer stops the close.
                    if (autorizarValorMensalPedidosUltrapassado == "S")
                    {
                        var contatoModulo = new CacContatoModulo(DbContext);
                        var revenda = pedido.Revenda;
                        var empresa = pedido.Empresa;
                        // NovoContato receives fixed codes plus the revenda's contact type,
                        // subtype, form and traffic origin, nulls becoming 0. The user id is
                        // passed twice and the pedido's client is the contact's client.
                        var codigoContato = contatoModulo.NovoContato(
                                "F",
                                "Pedido",
                                "A",
                                "M",
                                departamentoUsuario,
                                pecParametro.TipoContato ?? 0,
                                pecParametro.SubTipoContato ?? 0,
                                usuario,
                                usuario,
                                pedido.Cliente,
                                pecParametro.FormaContato ?? 0,
                                pecParametro.OrigemTrafego,
                                empresa,
                                revenda,
                                0,
                                "0",
                                "",
                                "",
                                0,
                                0,
                                transaction: transaction);

                        int codFuncao = 696;
                        // The user's manager, or 0 when none is found, is passed on as the
                        // approver.
                        var codUsuarioGerente = UsuariosModulo.BuscaGerenteUsuario(usuario) ?? 0;

                        GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                            empresa,
                            revenda,
                            codigoContato,
                            usuario,
                            codFuncao,
                            codUsuarioGerenteSubstituto: null,
                            setarCodigoContatoNegativo: true,
                            codigoUsuarioGerente: codUsuarioGerente,
                            codigoNegocio: -1,
                            tipoOrigemAprovacao: 'P',
                            codigoValor: 0,
                            percDesconto: 0,
                            valorDesconto: 0,
                            valorOrdem: valorPedidosLimiteParaAprovacao,
                            mensagemAprovacao: "",
                            aprovarSomenteValor: false,
                            setorContato: 0,
                            mensagemContatoAprovado: "Valor Mensal de Pedidos Ultrapassado"
                        );

                        return;
                    }
                    throw new BeltaroException("Não foi possível fechar o pedido");
                }
            }
        }

        private decimal SomarTotalItensPedido(IList<PecaPedidoModel> listaItemsDoPedido, TotalPedidosMarcaGrupoMesAtualModel itemPedidoMesAtual)
        {

            decimal valorTotalPedidos = 0;

            foreach (var item in listaItemsDoPedido)
            {
                if (item.Marca == itemPedidoMesAtual.Marca && item.Grupo == itemPedidoMesAtual.Grupo)
                {
                    valorTotalPedidos += item.PrecoUnitario * item.QtdePedida;
                }
            }

            return valorTotalPedidos;

        }

        /// <summary>
        /// Monthly minimum per marca and grupo. For each group that has emitted value this month
        /// and at least one line in this pedido, month plus pedido must reach the group's
        /// VALOR_MINIMO_COMPRAS. Example: minimum 10,000, month 6,000, pedido 2,000; 8,000 falls
        /// short, so the question is asked. Groups with no emitted value this month are absent from
        /// the totals and never checked.
        /// </summary>
        private void VerificarValorGrupo(PecPedidoModel pedido, int usuario, int departamentoUsuario, IList<PecaPedidoModel> listaItemsDoPedido, PecParametroModel pecParametro, string autorizarValorMinimoMensalNaoAtingido, IDbTransaction transaction = null)
        {
            IList<TotalPedidosMarcaGrupoMesAtualModel> listaTotalPorGrupoPedidos = TotalPedidosMarcaGrupoMesAtual(pedido.Empresa, transaction);

            if (listaTotalPorGrupoPedidos.IsAny())
            {
                decimal totalPedidos = 0;

                foreach (TotalPedidosMarcaGrupoMesAtualModel itemPedidoMesAtual in listaTotalPorGrupoPedidos)
                {
                    totalPedidos = SomarTotalItensPedido(listaItemsDoPedido, itemPedidoMesAtual);

                    if (totalPedidos > 0)
                    {
                        if (itemPedidoMesAtual.ValorPedidos + totalPedidos < itemPedidoMesAtual.ValorMinimoCompras)
                        {
                            if (string.IsNullOrEmpty(autorizarValorMinimoMensalNaoAtingido))
                            {
                                BeltaroDialogConfirmationModel dialogo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Valor mínimo mensal [{(itemPedidoMesAtual.ValorPedidos + totalPedidos)}] de pedidos não atingido para grupo do item. Solicitar autorização?");
                                dialogo.InformacoesComplementares = "PerguntaAutorizarValorMinimoMensalNaoAtingido";
                                throw new BeltaroException(MensagemConfirmacao, "", dialogo);
                            }


                            // The same answer serves every short group. "S" registers a separate
                            // approval for each one and the loop continues. Any other non-empty
                            // answer neither throws nor records anything, so the close goes on.
                            if (autorizarValorMinimoMensalNaoAtingido == "S")
                            {
                                var codigoContatoModulo = new CacContatoModulo(DbContext);
                                var revenda = pedido.Revenda;
                                var empresa = pedido.Empresa;
                                var codigoContato = codigoContatoModulo.NovoContato(
                                        "F",
                                        "PEDIDO",
                                        "A",
                                        "M",
                                        departamentoUsuario,
                                        pecParametro.TipoContato ?? 0,
                                        pecParametro.SubTipoContato ?? 0,
                                        usuario,
                                        usuario,
                                        pedido.Cliente,
                                        pecParametro.FormaContato ?? 0,
                                        pecParametro.OrigemTrafego,
                                        pedido.Empresa,
                                        revenda,
                                        0,
                                        "0",
                                        "",
                                        "",
                                        0,
                                        0,
                                        transaction: transaction);

                                // Function 776 and the group's month-plus-pedido value go with
                                // this approval, which is labelled with the marca and grupo.
                                int codFuncao = 776;
                                var codUsuarioGerente = UsuariosModulo.BuscaGerenteUsuario(usuario) ?? 0;

                                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                                    empresa,
                                    revenda,
                                    codigoContato,
                                    usuario,
                                    codFuncao,
                                    codUsuarioGerenteSubstituto: null,
                                    setarCodigoContatoNegativo: true,
                                    codigoUsuarioGerente: codUsuarioGerente,
                                    codigoNegocio: -1,
                                    tipoOrigemAprovacao: 'P',
                                    codigoValor: 0,
                                    percDesconto: 0,
                                    valorDesconto: 0,
                                    valorOrdem: itemPedidoMesAtual.ValorPedidos + totalPedidos,
                                    mensagemAprovacao: "",
                                    aprovarSomenteValor: false,
                                    setorContato: 0,
                                    mensagemContatoAprovado: $"Valor mínimo mensal de pedidos não atingido. Marca/Grupo: {itemPedidoMesAtual.Marca}/{itemPedidoMesAtual.Grupo}"
                                );
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the lote-economico tiers for each line whose item has a LOTE_ECONOMICO, on pedidos
        /// whose client name starts with 'GENERAL'. Stores on each line the discount chosen by
        /// ObterDescontoLoteEconomicoZentemexGm. Runs inside FecharPedido's transaction.
        /// </summary>
        private void GravarDescontoLoteEconomicoZentemex(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            string sql = @"SELECT PLE.QUANTIDADE_1 Quantidade1,
                                 PLE.DESCONTO_1 Desconto1,
                                 PLE.QUANTIDADE_2 Quantidade2,
                                 PLE.DESCONTO_2 Desconto2,
                                 PLE.QUANTIDADE_3 Quantidade3,
                                 PLE.DESCONTO_3 Desconto3,
                                 PLE.QUANTIDADE_4 Quantidade4,
                                 PLE.DESCONTO_4 Desconto4,
                                 PLE.QUANTIDADE_5 Quantidade5,
                                 PLE.DESCONTO_5 Desconto5,
                                 PLE.QUANTIDADE_MULTIMARCAS QuantidadeMultimarcas,
                                 PIE.LOTE_ECONOMICO,
                                 PIE.ITEM_ESTOQUE
                            FROM PEC_PEDIDO PP,
                                 PEC_ITEM_PEDIDO PIP,
                                 PEC_ITEM_ESTOQUE PIE,
                                 PEC_LOTE_ECONOMICO PLE,
                                 FAT_CLIENTE FC
                           WHERE PIP.EMPRESA        = :empresa
                             AND PIP.REVENDA        = :revenda
                             AND PIP.PEDIDO         = :pedido
                             AND PP.EMPRESA         = PIP.EMPRESA
                             AND PP.REVENDA         = PIP.REVENDA
                             AND PP.PEDIDO          = PIP.PEDIDO
                             AND PP.CLIENTE         = FC.CLIENTE
                             AND FC.NOME            LIKE 'GENERAL%'
                             AND PIE.EMPRESA        = PIP.EMPRESA
                             AND PIE.ITEM_ESTOQUE   = PIP.ITEM_ESTOQUE
                             AND PIE.EMPRESA        = PLE.EMPRESA
                             AND PIE.LOTE_ECONOMICO = PLE.COD_LOTE
                             AND PIE.LOTE_ECONOMICO IS NOT NULL";
            var lotesEconomicos = DbContext.ObterLista<DadoLoteEconomicoModel>(sql, new { empresa, revenda, pedido }, transaction);
            if (lotesEconomicos.IsAny())
            {
                foreach (DadoLoteEconomicoModel lote in lotesEconomicos)
                {
                    float? desconto = ObterDescontoLoteEconomicoZentemexGm(empresa, revenda, pedido, lote, transaction);
                    AtualizarPercentualDescontoLoteEconomico(empresa, revenda, pedido, lote.ItemEstoque.Value, desconto, transaction);
                }
            }
        }

        /// <summary>
        /// Total quantity ordered in this pedido over all lines whose item belongs to the given
        /// lote. The discount tier is chosen on this total, not on the single line. With no
        /// matching line SUM yields null.
        /// </summary>
        private int? ObterSomaQuantidadePedidoPorLote(int empresa, int revenda, string pedido, string loteEconomico, IDbTransaction transaction = null)
        {
            string sql = @"select SUM(PIP.QTDE_PEDIDA) QUANTIDADE_PEDIDA
                                from PEC_ITEM_PEDIDO PIP,
                                     PEC_ITEM_ESTOQUE PIE,
                                     PEC_LOTE_ECONOMICO PLE
                               where PIP.EMPRESA        = :empresa
                                 and PIP.REVENDA        = :revenda
                                 and PIP.PEDIDO         = :pedido
                                 and PIE.EMPRESA        = PIP.EMPRESA
                                 and PIE.ITEM_ESTOQUE   = PIP.ITEM_ESTOQUE
                                 and PIE.EMPRESA        = PLE.EMPRESA
                                 and PIE.LOTE_ECONOMICO = PLE.COD_LOTE
                                 and PLE.COD_LOTE       = :loteEconomico";
            return DbContext.ObterScalar<int?>(sql, new { empresa, revenda, pedido, loteEconomico }, transaction);
        }

        /// <summary>
        /// Writes only PERC_DESC_LOTE_ECONOMICO. The unit price stays as it is, unlike
        /// AtualizaDesconto, which rewrites PRECO_UNITARIO.
        /// </summary>
        private void AtualizarPercentualDescontoLoteEconomico(int empresa, int revenda, string pedido, int itemEstoque, float? desconto, IDbTransaction transaction = null)
        {
            string sql = @"UPDATE PEC_ITEM_PEDIDO
                               SET PERC_DESC_LOTE_ECONOMICO = :desconto
                             WHERE EMPRESA      = :empresa
                               AND REVENDA      = :revenda
                               AND PEDIDO       = :pedido
                               AND ITEM_ESTOQUE = :itemEstoque";
            DbContext.Execute(sql, new { empresa, revenda, pedido, desconto, itemEstoque }, transaction);
        }


        /// <summary>
        /// Sums the ordered quantity of the lote's lines whose public item code does not parse as a
        /// double. For example lines "A123" × 30 and "4567" × 90 give 30. Null quantities add
        /// nothing, and an empty result gives 0.
        /// </summary>
        private int BuscarItensMultimarcas(int empresa, int revenda, string pedido, string loteEconomico, IDbTransaction transaction = null)
        {
            string sql = @"SELECT PIE.ITEM_ESTOQUE_PUB ItemEstoquePub, 
                                 PIP.QTDE_PEDIDA QtdePedida
                            FROM PEC_ITEM_PEDIDO PIP,
                                 PEC_ITEM_ESTOQUE PIE,
                                 PEC_LOTE_ECONOMICO PLE
                           WHERE PIP.EMPRESA        = :empresa
                             AND PIP.REVENDA        = :revenda
                             AND PIP.PEDIDO         = :pedido
                             AND PIE.EMPRESA        = PIP.EMPRESA
                             AND PIE.ITEM_ESTOQUE   = PIP.ITEM_ESTOQUE
                             AND PIE.EMPRESA        = PLE.EMPRESA
                             AND PIE.LOTE_ECONOMICO = PLE.COD_LOTE
                             AND PLE.COD_LOTE       = :codLote";
            var quantidadeEstoque = DbContext.ObterLista<QuantidadeEstoqueModel>(sql, new { empresa, revenda, pedido, codLote = loteEconomico }, transaction);
            // TryParse decides the split: codes that read as numbers are left out of the sum.
            var somaItemsMultimarcas = quantidadeEstoque.Where(q => !(double.TryParse(q.ItemEstoquePub, out double valorConvertido))).Sum(q => q.QtdePedida);
            return somaItemsMultimarcas.GetValueOrDefault();
        }

        private void VerificarValorMinimoFord(PecPedidoModel pedido, IDbTransaction transaction = null)
        {
            string sql = @"SELECT PIP.ITEM_ESTOQUE ItemEstoque,
                                 PIP.QTDE_PEDIDA QtdePedida,
                                 FF.COD_FORNECEDOR CodFornecedor,
                                 FF.DES_FORNECEDOR DesFornecedor,
                                 FF.VAL_MINIMO_PEDIDO ValMinimoPedido
                            FROM PEC_PEDIDO PP,
                                 PEC_ITEM_PEDIDO PIP,
                                 PEC_ITEM_ESTOQUE PIE,
                                 FOR_FORNECEDOR FF,
                                 FAT_CLIENTE FC
                           WHERE PIP.EMPRESA      = :empresa
                             AND PIP.REVENDA      = :revenda
                             AND PIP.PEDIDO       = :pedido
                             AND PP.EMPRESA       = PIP.EMPRESA
                             AND PP.REVENDA       = PIP.REVENDA
                             AND PP.PEDIDO        = PIP.PEDIDO
                             AND PP.CLIENTE       = FC.CLIENTE
                             AND FC.NOME          LIKE 'FORD%'
                             AND PIE.EMPRESA      = PIP.EMPRESA
                             AND PIE.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE
                             AND PIE.FORNECEDOR   = FF.COD_FORNECEDOR
                             AND FF.VAL_MINIMO_PEDIDO > 0";
            List<DadosPedidoMinimoModel> dadosLista = DbContext.ObterLista<DadosPedidoMinimoModel>(sql, new { pedido.Empresa, pedido.Revenda, pedido.Pedido }, transaction);
            if (dadosLista.IsAny())
            {
                List<PedidoMinimoFordModel> listaPedidoMinimoFord = new List<PedidoMinimoFordModel>();
                foreach (var item in dadosLista)
                {
                    // Replacement cost comes from a new FuncoesGerais for each line, called
                    // without the transaction parameter.
                    double custoReposicao = FENLEMEXUtils.SimpleRoundTo(new FuncoesGerais().CalculaCustoReposicao(pedido.Empresa, pedido.Revenda, item.ItemEstoque), -2);
                    double valPedido = FENLEMEXUtils.SimpleRoundTo((custoReposicao * item.QtdePedida).GetValueOrDefault(), -2);
                    // The first line of a supplier creates its entry with the supplier minimum and
                    // the pedido data; later lines of the same supplier only add to ValPedido.
                    PedidoMinimoFordModel ItemExistenteLista = listaPedidoMinimoFord.Find(q => q.Fornecedor == item.CodFornecedor);
                    if (ItemExistenteLista != null)
                    {
                        ItemExistenteLista.ValPedido += valPedido;
                    }
                    else
                    {
                        PedidoMinimoFordModel pedidoMinimoFord = new PedidoMinimoFordModel
                        {
                            Fornecedor = item.CodFornecedor,
                            DesFornecedor = item.DesFornecedor,
                            ValPedido = valPedido,
                            ValMinimoPedido = item.ValMinimoPedido.ToDouble(),
                            Pedido = pedido.Pedido,
                            Comprador = pedido.Comprador,
                            CodFornecPedido = pedido.Cliente,
                            CondPagto = pedido.Condicao,
                            Tipo = pedido.Tipo
                        };
                        listaPedidoMinimoFord.Add(pedidoMinimoFord);
                    }
                }
                if (listaPedidoMinimoFord.Exists(q => q.ValMinimoPedido > q.ValPedido))
                {
                    throw new BeltaroException("PEDIDO ABAIXO DO VALOR MÍNIMO PERMITIDO PELA FORD PARA FORNECEDORES");
                }
            }
        }

        /// <summary>
        /// For each line with a lote, on pedidos whose client name starts with 'FORD', picks a
        /// discount from half-open ranges of the pedido's total for that lote: [Q1,Q2) gives D1,
        /// [Q2,Q3) D2, [Q3,Q4) D3, Q4 and above D4; tier 5 is not read. Example: Q1 10, Q2 20, Q3
        /// 50, Q4 100 and a total of 30 give D2. Below Q1, or a null bound in the matching range,
        /// leaves 0.
        /// </summary>
        private void GravarDescontoLoteEconomicoFord(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            string sql = @"SELECT PLE.QUANTIDADE_1 Quantidade1,
                                 PLE.DESCONTO_1 Desconto1,
                                 PLE.QUANTIDADE_2 Quantidade2,
                                 PLE.DESCONTO_2 Desconto2,
                                 PLE.QUANTIDADE_3 Quantidade3,
                                 PLE.DESCONTO_3 Desconto3,
                                 PLE.QUANTIDADE_4 Quantidade4,
                                 PLE.DESCONTO_4 Desconto4,
                                 PLE.QUANTIDADE_5 Quantidade5,
                                 PLE.DESCONTO_5 Desconto5,
                                 PLE.QUANTIDADE_MULTIMARCAS QuantidadeMultimarcas,
                                 PIE.LOTE_ECONOMICO,
                                 PIE.ITEM_ESTOQUE
                            FROM PEC_PEDIDO PP,
                                 PEC_ITEM_PEDIDO PIP,
                                 PEC_ITEM_ESTOQUE PIE,
                                 PEC_LOTE_ECONOMICO PLE,
                                 FAT_CLIENTE FC
                           WHERE PIP.EMPRESA        = :empresa
                             AND PIP.REVENDA        = :revenda
                             AND PIP.PEDIDO         = :pedido
                             AND PP.EMPRESA         = PIP.EMPRESA
                             AND PP.REVENDA         = PIP.REVENDA
                             AND PP.PEDIDO          = PIP.PEDIDO
                             AND PP.CLIENTE         = FC.CLIENTE
                             AND FC.NOME            LIKE 'FORD%'
                             AND PIE.EMPRESA        = PIP.EMPRESA
                             AND PIE.ITEM_ESTOQUE   = PIP.ITEM_ESTOQUE
                             AND PIE.EMPRESA        = PLE.EMPRESA
                             AND PIE.LOTE_ECONOMICO = PLE.COD_LOTE
                             AND PIE.LOTE_ECONOMICO IS NOT NULL";
            List<DadoLoteEconomicoModel> lotesEconomicos = DbContext.ObterLista<DadoLoteEconomicoModel>(sql, new { empresa, revenda, pedido }, transaction);
            if (lotesEconomicos.IsAny())
            {
                foreach (DadoLoteEconomicoModel lote in lotesEconomicos)
                {
                    sql = @"SELECT SUM(PIP.QTDE_PEDIDA) QUANTIDADE_PEDIDA
                                FROM PEC_ITEM_PEDIDO PIP,
                                     PEC_ITEM_ESTOQUE PIE,
                                     PEC_LOTE_ECONOMICO PLE
                               WHERE PIP.EMPRESA        = :empresa
                                 AND PIP.REVENDA        = :revenda
                                 AND PIP.PEDIDO         = :pedido
                                 AND PIE.EMPRESA        = PIP.EMPRESA
                                 AND PIE.ITEM_ESTOQUE   = PIP.ITEM_ESTOQUE
                                 AND PIE.EMPRESA        = PLE.EMPRESA
                                 AND PIE.LOTE_ECONOMICO = PLE.COD_LOTE
                                 AND PLE.COD_LOTE       = :codLote";
                    // Same sum as ObterSomaQuantidadePedidoPorLote, written inline.
                    int? quantidade = DbContext.ObterScalar<int?>(sql, new { empresa, revenda, pedido, codLote = lote.LoteEconomico }, transaction);
                    float? desconto = 0;
                    if (quantidade >= lote.Quantidade1 && quantidade < lote.Quantidade2)
                    {
                        desconto = lote.Desconto1;
                    }
                    else if (quantidade >= lote.Quantidade2 && quantidade < lote.Quantidade3)
                    {
                        desconto = lote.Desconto2;
                    }
                    else if (quantidade >= lote.Quantidade3 && quantidade < lote.Quantidade4)
                    {
                        desconto = lote.Desconto3;
                    }
                    else if (quantidade >= lote.Quantidade4)
                    {
                        desconto = lote.Desconto4;
                    }
                    AtualizarPercentualDescontoLoteEconomico(
                        empresa,
                        revenda,
                        pedido,
                        lote.ItemEstoque.Value,
                        desconto,
                        transaction
                    );
                }
            }
        }

        /// <summary>
        /// Same rule and message as the 'ZENTEMEX' check, for pedidos whose client name starts with
        /// 'GENERAL'.
        /// </summary>
        private void VerificarItemNaoOriginalGm(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            IList<string> itensNaoOriginais = ListarItensNaoOriginaisGm(empresa, revenda, pedido, transaction);
            if (itensNaoOriginais.IsAny())
            {
                string mensagemItens = string.Join("\n", itensNaoOriginais.Select(q => $"[{q}]"));
                throw new BeltaroException($"Não é possível Fechar o Pedido.\r\nO pedido contém o(s) seguinte(s) Iten(s) não originai(s):\r\n\r\n{mensagemItens}");
            }
        }

        private IList<string> ListarItensNaoOriginaisGm(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            string sql = @"SELECT PIE.ITEM_ESTOQUE_PUB
                            FROM PEC_PEDIDO PP,
                                 PEC_ITEM_PEDIDO PIP,
                                 PEC_ITEM_ESTOQUE PIE,
                                 FAT_CLIENTE FC
                           WHERE PIP.EMPRESA      = :empresa
                             AND PIP.REVENDA      = :revenda
                             AND PIP.PEDIDO       = :pedido
                             AND PP.EMPRESA       = PIP.EMPRESA
                             AND PP.REVENDA       = PIP.REVENDA
                             AND PP.PEDIDO        = PIP.PEDIDO
                             AND PP.CLIENTE       = FC.CLIENTE
                             AND FC.NOME            LIKE 'GENERAL%'
                             AND PIE.EMPRESA      = PIP.EMPRESA
                             AND PIE.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE
                             AND PIE.ITEM_DE_FABRICA <> 'S'";
            return DbContext.ObterListaScalar<string>(sql, new { empresa, revenda, pedido }, transaction);
        }

        /// <summary>
        /// Same selection as GravarDescontoLoteEconomicoZentemex, also filtered on 'GENERAL'; both
        /// use the cumulative tier rule of ObterDescontoLoteEconomicoZentemexGm.
        /// </summary>
        private void GravarDescontoLoteEconomicoGm(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            string sql = @"SELECT PLE.QUANTIDADE_1 Quantidade1,
                                 PLE.DESCONTO_1 Desconto1,
                                 PLE.QUANTIDADE_2 Quantidade2,
                                 PLE.DESCONTO_2 Desconto2,
                                 PLE.QUANTIDADE_3 Quantidade3,
                                 PLE.DESCONTO_3 Desconto3,
                                 PLE.QUANTIDADE_4 Quantidade4,
                                 PLE.DESCONTO_4 Desconto4,
                                 PLE.QUANTIDADE_5 Quantidade5,
                                 PLE.DESCONTO_5 Desconto5,
                                 PLE.QUANTIDADE_MULTIMARCAS QuantidadeMultimarcas,
                                 PIE.LOTE_ECONOMICO,
                                 PIE.ITEM_ESTOQUE
                            FROM PEC_PEDIDO PP,
                                 PEC_ITEM_PEDIDO PIP,
                                 PEC_ITEM_ESTOQUE PIE,
                                 PEC_LOTE_ECONOMICO PLE,
                                 FAT_CLIENTE FC
                           WHERE PIP.EMPRESA        = :empresa
                             AND PIP.REVENDA        = :revenda
                             AND PIP.PEDIDO         = :pedido
                             AND PP.EMPRESA         = PIP.EMPRESA
                             AND PP.REVENDA         = PIP.REVENDA
                             AND PP.PEDIDO          = PIP.PEDIDO
                             AND PP.CLIENTE         = FC.CLIENTE
                             AND FC.NOME            LIKE 'GENERAL%'
                             AND PIE.EMPRESA        = PIP.EMPRESA
                             AND PIE.ITEM_ESTOQUE   = PIP.ITEM_ESTOQUE
                             AND PIE.EMPRESA        = PLE.EMPRESA
                             AND PIE.LOTE_ECONOMICO = PLE.COD_LOTE
                             AND PIE.LOTE_ECONOMICO IS NOT NULL";
            var lotesEconomicos = DbContext.ObterLista<DadoLoteEconomicoModel>(sql, new { empresa, revenda, pedido }, transaction);
            if (lotesEconomicos.IsAny())
            {
                foreach (DadoLoteEconomicoModel lote in lotesEconomicos)
                {
                    float? desconto = ObterDescontoLoteEconomicoZentemexGm(empresa, revenda, pedido, lote, transaction);
                    AtualizarPercentualDescontoLoteEconomico(empresa, revenda, pedido, lote.ItemEstoque.Value, desconto, transaction);
                }
            }
        }

        /// <summary>
        /// Cumulative tiers: each tier reached overwrites the previous one, so the highest reached
        /// wins. Example: Q1 10 with D1 2, Q2 50 with D2 5, Q3 null; a total of 60 gives 5. Tier 5
        /// also needs the non-numeric-code quantity from BuscarItensMultimarcas to reach
        /// QuantidadeMultimarcas; if it does not, the earlier tier stays. A null total matches no
        /// tier and gives 0.
        /// </summary>
        private float? ObterDescontoLoteEconomicoZentemexGm(int empresa, int revenda, string pedido, DadoLoteEconomicoModel lote, IDbTransaction transaction = null)
        {
            int? quantidade = ObterSomaQuantidadePedidoPorLote(empresa, revenda, pedido, lote.LoteEconomico, transaction);
            float? desconto = 0;

            if (lote.Quantidade1 != null && quantidade >= lote.Quantidade1)
            {
                desconto = lote.Desconto1;
            }
            if (lote.Quantidade2 != null && quantidade >= lote.Quantidade2)
            {
                desconto = lote.Desconto2;
            }
            if (lote.Quantidade3 != null && quantidade >= lote.Quantidade3)
            {
                desconto = lote.Desconto3;
            }
            if (lote.Quantidade4 != null && quantidade >= lote.Quantidade4)
            {
                desconto = lote.Desconto4;
            }
            if (lote.Quantidade5 != null && quantidade >= lote.Quantidade5)
            {
                int quantidadeItensMultimarcas = BuscarItensMultimarcas(empresa, revenda, pedido, lote.LoteEconomico, transaction);
                if (quantidadeItensMultimarcas >= lote.QuantidadeMultimarcas)
                {
                    desconto = lote.Desconto5;
                }
            }
            return desconto;
        }

        /// <summary>
        /// Sends one message per pending piece to the requesting user, or to the user who opened
        /// the contact when no requester is stored, and another to that person's manager. Null
        /// recipients are skipped inside EnviarMensagem. The one-second pause per piece lengthens
        /// the close. The text returned only says whether any piece was found; FecharPedido does
        /// not use it.
        /// </summary>
        public string EnviaMensagemRequisitantes(PecPedidoModel pedido, IDbTransaction transaction = null)
        {
            var AnCount = 0;
            int? usuarioApontado = 0;
            int? gerenteUsuariomApontado = 0;
            var clienteModulo = new FatClienteModulo(DbContext);
            // Client name of the pedido, shown as FORNECEDOR in every message.
            string cliente = clienteModulo.ObterClienteNome(pedido.Cliente, (DbTransaction)transaction);
            var itensPendentes = ObterListaEnviaMensagemRequisitantes(pedido.Empresa, pedido.Revenda, pedido.Pedido, transaction);
            if (itensPendentes != null)
            {
                foreach (var item in itensPendentes)
                {
                    if (item.UsuarioSolicitante != null)
                    {
                        usuarioApontado = item.UsuarioSolicitante;
                        gerenteUsuariomApontado = item.GerenteSolicitante;
                    }
                    else
                    {
                        usuarioApontado = item.UsuarioAbriu;
                        gerenteUsuariomApontado = item.GerenteAbriu;
                    }
                    EnviarMensagem(usuarioApontado, cliente, pedido, item, transaction);
                    EnviarMensagem(gerenteUsuariomApontado, cliente, pedido, item, transaction);
                    AnCount++;
                    Thread.Sleep(1000);
                }
            }
            if (AnCount > 0)
            {
                return "Pedido gravado com sucesso";
            }
            else
            {
                return "Nenhum Pedido foi gravado";
            }
        }

        /// <summary>
        /// Posts an internal message from the logged-in user with the item, requested quantity,
        /// planned delivery (dd/MM/yyyy or blank), service order, contact and supplier, in
        /// situation 'N'. A null destinatario sends nothing.
        /// </summary>
        public void EnviarMensagem(int? destinatario, string fornecedor, PecPedidoModel pedido, EnviaMensagemRequisitantesModel item, IDbTransaction transaction = null)
        {

            if (destinatario != null)
            {
                var usuarioLogado = Convert.ToInt32(ContextRequest.ContextUser());
                var gerMensagemModulo = new GerMensagemModulo(DbContext, transaction);
                GerMensagemModel mensagemCentralAssistenciaModel = new GerMensagemModel();
                mensagemCentralAssistenciaModel.DtaMensagem = DateTime.Now;
                mensagemCentralAssistenciaModel.UsuarioOrigem = usuarioLogado;
                mensagemCentralAssistenciaModel.UsuarioDestino = (int)destinatario;
                mensagemCentralAssistenciaModel.Assunto = "PROVIDÊNCIA DE COMPRA: PEDIDO REGISTRADO";

                mensagemCentralAssistenciaModel.Mensagem = "ITEM: " + item.ItemEstoquePub + " - " + item.DesItemEstoque + "\r\n" +
                $"QUANTIDADE SOLICITADA:   {item.Quantidade} " + "\r\n" +
                "PREVISÃO DE ENTREGA: " + (pedido.DtaPrevistaEntrega != null ? pedido.DtaPrevistaEntrega.GetValueOrDefault().ToString("dd/MM/yyyy") : "") + " \r\n" +
                $"NRO. O.S.: {item.NroOs} " + "\r\n" +
                $"CONTATO: {item.Contato} "
                + "\r\nFORNECEDOR: " + fornecedor + " \r\n";

                mensagemCentralAssistenciaModel.Situacao = 'N';
                gerMensagemModulo.PostGerMensagem(mensagemCentralAssistenciaModel);
            }

        }

        /// <summary>
        /// Reopens a pedido for users holding function 645 by clearing DTA_EMISSAO on header and
        /// lines and recording the user, reversing AlterarDadosFechamentoPedido. :Usuario,
        /// :Empresa, :Revenda and :Pedido come from the request object. Returns text saying, per
        /// table, whether rows changed; a missing pedido yields the "nothing updated" texts, not an
        /// error. Without the function it returns a refusal text instead of throwing.
        /// </summary>
        public string AlteraAbrirPedido(AbrirPedidoRequest pedidoRequest, IDbTransaction transaction = null)
        {
            string sql, sql1, retorno, retorno2;
            int usuarioLogado = Convert.ToInt32(ContextRequest.ContextUser());
            if (UsuariosModulo.VerificaFuncao(usuarioLogado, 645).UsuarioPossuiFuncao == "S")
            {
                sql = @"UPDATE PEC_PEDIDO SET 
                                DTA_EMISSAO = NULL, 
                                USUARIO = :Usuario 
                            WHERE
						        EMPRESA = :Empresa AND 
					            REVENDA = :Revenda AND 
					            PEDIDO = :Pedido ";
                sql1 = @"UPDATE PEC_ITEM_PEDIDO SET 
                                DTA_EMISSAO = NULL
                            WHERE
						        EMPRESA = :Empresa AND 
					            REVENDA = :Revenda AND 
					            PEDIDO = :Pedido ";
                try
                {
                    int pedidoCount = DbContext.Execute(sql, pedidoRequest, transaction: transaction);
                    if (pedidoCount > 0)
                    {
                        retorno2 = "PEC_PEDIDO atualizado com sucesso. ";
                    }
                    else
                    {
                        retorno2 = "Nenhum registro na PEC_PEDIDO foi atualizado. ";
                    }

                    int itemPedidoCount = DbContext.Execute(sql1, pedidoRequest, transaction: transaction);
                    if (itemPedidoCount > 0)
                    {
                        retorno2 += "PEC_ITEM_PEDIDO atualizado com sucesso. ";
                    }
                    else
                    {
                        retorno2 += "Nenhum registro na PEC_ITEM_PEDIDO foi atualizado. ";
                    }
                    retorno = retorno2;

                }
                catch (Exception exception)
                {
                    // Any database error is rethrown as a BeltaroException with the full exception
                    // text appended.
                    throw new BeltaroException("Erro ao atualizar registro a tabela 'PEC_PEDIDO' ou 'PEC_ITEM_PEDIDO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + exception.ToString(), "");
                }
            }
            else
            {
                return "Usuário sem permissão. ";
            }
            return retorno;
        }

        /// <summary>
        /// Pass-through methods to the field helpers built in the constructor; each accepts an
        /// optional transaction and hands it on.
        /// </summary>
        public PecItemPedidoModel ObterRegistroPecItemPedido(PecItemPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return pecItemPedidoModulo.ObterRegistroPecItemPedido(identificadorRegistro, transaction);
        }

        public string AlteraRegistroPecItemPedido(PecItemPedidoModel registro,
            PecItemPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return pecItemPedidoModulo.AlteraRegistroPecItemPedido(registro, identificadorRegistro, transaction);
        }

        public string CriaRegistroPecItemPedido(PecItemPedidoModel registro, IDbTransaction transaction = null)
        {
            return pecItemPedidoModulo.CriaRegistroPecItemPedido(registro, transaction);
        }

        public string AlteraQtdePecItemRevenda(EditarPecItemRevendaRequest request, IDbTransaction transaction = null)
        {
            return pecItemRevendaModulo.AlteraQtdePecItemRevenda(request, transaction);
        }

        public List<PecPecaOrdemCompraModel> ListarPecasOrdemDeCompra(int empresa, int revenda, int ordemCompra, IDbTransaction transaction = null)
        {
            return pecPecaOrdemCompraModulo.ListarPecasOrdemDeCompra(empresa, revenda, ordemCompra, transaction);
        }

        /// <summary>
        /// Prepares the item selection screen for a pedido. It refuses cancelled or
        /// sent-and-cancelled pedidos and "TOYO" wholesale Tipo 'F', then fills in which columns
        /// hold price, quantity, order position and status, the valuation rule, supplier column
        /// visibility, source type and lot adjustment.
        /// </summary>
        public AbreSelecionarPecaPedidoResult AbreSelecionarPecaPedido(AbreSelecionarPecaPedidoRequest request)
        {
            AbreSelecionarPecaPedidoResult abreSelecionarPecaPedidoResult = new AbreSelecionarPecaPedidoResult();
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            NisParametroModulo nisParametroModulo = new NisParametroModulo();
            PecParametroModulo pecParametroModulo = new PecParametroModulo();
            PecParametroModel pecParametroModel = pecParametroModulo.ObterRegistroPecParametro(new PecParametroBaseModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda
            }, null);
            PecPedidoModel pecPedidoModel = new PecPedidoModulo().ObterPedido(request.Empresa, request.Revenda, request.Pedido);
            string marca = gerRevendaModulo.Marca;
            bool pedidoRimDrabetix = marca == "NISS" && new NisParametroModulo().UtilizaRimDrabetix(request.Empresa, request.Revenda, null) == "S";
            if (pecPedidoModel == null)
            {
                throw new BeltaroException("Nenhum pedido identificado!");
            }
            // Closed-pedido tab: any cancelled pedido (Situacao '9') is refused. Otherwise only a
            // pedido both emitted and cancelled is refused, and with RIM on only when
            // UsuarioNaoTemStatus(…, 'U') returns false.
            if (request.AbaIncluirItemPedidoFechado)
            {
                if (pecPedidoModel.Situacao == '9')
                {
                    throw new BeltaroException("Pedido Cancelado. Não é permitida a inclusão de itens.");
                }
            }
            else
            {
                if (pedidoRimDrabetix)
                {
                    if (new GerUsuario().UsuarioNaoTemStatus(request.Usuario, 'U') == false)
                    {
                        if (pecPedidoModel.DtaEmissao != null && pecPedidoModel.Situacao == '9')
                        {
                            throw new BeltaroException("Pedido já enviado e cancelado!");
                        }
                    }
                }
                else
                {
                    if (pecPedidoModel.DtaEmissao != null && pecPedidoModel.Situacao == '9')
                    {
                        throw new BeltaroException("Pedido já enviado e cancelado!");
                    }
                }
            }
            if (marca == "TOYO" && pecPedidoModel.Tipo == 'F')
            {
                throw new BeltaroException("Para tipo de Pedido Atacado, utiliza a opção Importar Ordem de Compra");
            }
            // Defaults for every pedido; the RIM, source type and "TOYO" blocks below override
            // some of them.
            abreSelecionarPecaPedidoResult.QtdeEmbalagem = true;
            abreSelecionarPecaPedidoResult.CampoPreco = "PRECO_UNITARIO";
            abreSelecionarPecaPedidoResult.CampoQuantidade = "QTDE_PEDIDA";
            abreSelecionarPecaPedidoResult.PedidoPecas = 'S';
            // Source type 3 unless the pedido's client has its own FatFonte entry, read further
            // down.
            abreSelecionarPecaPedidoResult.TipoFonte = 3;
            abreSelecionarPecaPedidoResult.UsaDrabetixRim = pedidoRimDrabetix;
            // Extra RIM fields are filled only for Tipo 'C' pedidos.
            if (pedidoRimDrabetix && pecPedidoModel.Tipo == 'C')
            {
                abreSelecionarPecaPedidoResult.OrigemItemPedidoRimDrabetix = nisParametroModulo.ObterOrigemItemPedido(request.Empresa, request.Revenda);
                abreSelecionarPecaPedidoResult.CampoOrdem = "ORDEM_ITEM_PEDIDO";
                abreSelecionarPecaPedidoResult.CampoStatusPd001 = "STATUS_PD001";
                abreSelecionarPecaPedidoResult.PedidoTransmitido = pecPedidoModel.DtaTransmissao != null;
            }
            abreSelecionarPecaPedidoResult.Valorizacao = pecParametroModel.ValorizacaoPedido;
            abreSelecionarPecaPedidoResult.CampoFornecedorVendaDiretaVisible = marca == "FORD";
            FatFonteModulo fatFonteModulo = new FatFonteModulo();
            FatFontesFornecedorasModel fatFonte = fatFonteModulo.GetFatFonteFornecedoraCliente(pecPedidoModel.Cliente);
            if (fatFonte != null)
            {
                abreSelecionarPecaPedidoResult.TipoFonte = fatFonte.tipoFonte;
            }
            // "TOYO": lot adjustment is on for every type except '1', '2' and '4', and the pedido
            // type is passed on as TipoPedidoSelrozo.
            if (marca == "TOYO")
            {
                if (pecPedidoModel.Tipo != '4' && pecPedidoModel.Tipo != '2' && pecPedidoModel.Tipo != '1')
                {
                    abreSelecionarPecaPedidoResult.AjustaLoteCompraSelrozo = true;
                }
                abreSelecionarPecaPedidoResult.TipoPedidoSelrozo = pecPedidoModel.Tipo;
            }

            return abreSelecionarPecaPedidoResult;
        }

        /// <summary>
        /// Adds one line per selected piece with zero baixada, vinculada and transport and Situacao
        /// '0'. For Tipo 'P' pedidos AtualizaDesconto then reprices every line. The closing RIM
        /// warning is thrown after the lines were written, when UsuarioNaoTemStatus(…, 'U') is true
        /// and the pedido was already transmitted.
        /// </summary>
        public void IncluirPecaPedido(IncluirPecaPedidoRequest request)
        {
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(request.Empresa, request.Revenda);
            string marca = gerRevendaModulo.Marca;
            PecPedidoModel pecPedidoModel = new PecPedidoModulo().ObterPedido(request.Empresa, request.Revenda, request.Pedido);
            bool pedidoRimDrabetix = marca == "NISS" && new NisParametroModulo().UtilizaRimDrabetix(request.Empresa, request.Revenda, null) == "S";
            foreach (var peca in request.ListaPecas)
            {
                CriaRegistroPecItemPedido(new PecItemPedidoModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Pedido = request.Pedido,
                    ItemEstoque = peca.ItemEstoque,
                    QtdePedida = peca.QtdePedida,
                    QtdeBaixada = 0,
                    Situacao = '0',
                    QtdeVinculada = 0,
                    QtdeBoTransporte = 0,
                    PrecoUnitario = peca.PrecoUnitario
                });
            }
            if (pecPedidoModel.Tipo == 'P')
            {
                AtualizaDesconto(request.Empresa, request.Revenda, request.Pedido);
            }
            if (pedidoRimDrabetix && new GerUsuario().UsuarioNaoTemStatus(request.Usuario, 'U'))
            {
                if (pecPedidoModel.DtaTransmissao != null)
                {
                    throw new BeltaroException("Este pedido já foi enviado para a montadora, qualquer manutenção no mesmo não será retransmitida para a Fábrica.");
                }
            }
        }

        /// <summary>
        /// Changes the quantity and unit price of one line. The refusals of
        /// AbreSelecionarPecaPedido apply; for RIM when UsuarioNaoTemStatus(…, 'U') is false, any
        /// emitted pedido is also refused and lines already sent (StatusPd001 "O") cannot change.
        /// The quantity is rounded up to the item's packaging or minimum-order multiple, the line
        /// is updated and the revenda's QTD_PEDIDA moves by the difference. Returns a note when
        /// rounding changed the quantity.
        /// </summary>
        public string AlteraPecaPedido(AlteraPecaPedidoRequest request)
        {
            string retorno = "";
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            NisParametroModulo nisParametroModulo = new NisParametroModulo();
            PecParametroModulo pecParametroModulo = new PecParametroModulo();
            PecParametroModel pecParametroModel = pecParametroModulo.ObterRegistroPecParametro(new PecParametroBaseModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda
            }, null);
            PecPedidoModel pecPedidoModel = new PecPedidoModulo().ObterPedido(request.Empresa, request.Revenda, request.Pedido);
            string marca = gerRevendaModulo.Marca;
            bool pedidoRimDrabetix = marca == "NISS" && new NisParametroModulo().UtilizaRimDrabetix(request.Empresa, request.Revenda, null) == "S";
            if (pecPedidoModel == null)
            {
                throw new BeltaroException("Nenhum pedido identificado!");
            }
            PecItemPedidoModel pecItemPedidoModel = new PecItemPedidoModulo().ObterPecItemPedido(request.Empresa, request.Revenda, request.Pedido, request.ItemEstoque);
            if (pecItemPedidoModel == null)
            {
                throw new BeltaroException("Nenhum item encontrado nesse pedido!");
            }
            if (request.AbaIncluirItemPedidoFechado)
            {
                if (pecPedidoModel.Situacao == '9')
                {
                    throw new BeltaroException("Pedido Cancelado. Não é permitida a inclusão de itens.");
                }
            }
            else
            {
                if (pedidoRimDrabetix)
                {
                    if (new GerUsuario().UsuarioNaoTemStatus(request.Usuario, 'U') == false)
                    {
                        if (pecPedidoModel.DtaEmissao != null && pecPedidoModel.Situacao == '9')
                        {
                            throw new BeltaroException("Pedido já enviado e cancelado!");
                        }
                    }
                }
                else
                {
                    if (pecPedidoModel.DtaEmissao != null && pecPedidoModel.Situacao == '9')
                    {
                        throw new BeltaroException("Pedido já enviado e cancelado!");
                    }
                }
            }
            if (pedidoRimDrabetix)
            {
                if (new GerUsuario().UsuarioNaoTemStatus(request.Usuario, 'U') == false)
                {
                    if (pecPedidoModel.DtaEmissao != null)
                    {
                        throw new BeltaroException("Pedido já enviado e cancelado!");
                    }
                    VerificaAlteracaoItemDrabetixRim(request.Empresa, request.Revenda, request.Pedido, request.ItemEstoque, false);
                }
            }
            if (marca == "TOYO")
            {
                if (pecPedidoModel.Tipo == 'F')
                {
                    throw new BeltaroException("Para tipo de Pedido Atacado, utiliza a opção Importar Ordem de Compra");
                }
            }

            double qtdeValida = request.QtdePedida;
            int qtdeAnterior = pecItemPedidoModel.QtdePedida;
            string descricao = "QTD_EMBALAGEM";
            string tabelaSql = "PEC_ITEM_ESTOQUE";
            string msgEmbalagem = "Quantidade mínima por embalagem [{0}].";
            // RIM revendas take the step from NIS_ITEM_ESTOQUE.QT_PEDIDO_MINIMO, others from
            // PEC_ITEM_ESTOQUE.QTD_EMBALAGEM; column and table names are fixed strings placed into
            // the SQL text.
            if (pedidoRimDrabetix)
            {
                descricao = "QT_PEDIDO_MINIMO";
                tabelaSql = "NIS_ITEM_ESTOQUE";
                msgEmbalagem = string.Format("Quantidade mínima por embalagem [{0}].", "por embalagem", "de Ordem");
            }
            string qtdMinimaSql = $@"SELECT {descricao}
                  FROM {tabelaSql}
                  WHERE EMPRESA      = :Empresa
                    AND ITEM_ESTOQUE =  :ItemEstoque ";
            double qtdAt = qtdeValida;
            double qtdMinima = DbContext.ExecuteScalar<double?>(qtdMinimaSql,
                new
                {
                    request.Empresa,
                    request.ItemEstoque

                }).GetValueOrDefault(0);
            // Null, zero or anything below 1 becomes 1, so the loop below always advances.
            if (qtdMinima < 1)
            {
                qtdMinima = 1;
            }
            // Rounds up to the next multiple: packaging 4 and quantity 10 give 4, 8, 12, so 12,
            // with the note "[4]"; quantity 8 stays 8. As in ProcessaOrdemCompra, a quantity of 0
            // becomes one full multiple.
            double inicio = qtdMinima;
            while (inicio < qtdeValida)
            {
                inicio = inicio + qtdMinima;
            }
            bool verificaPedidoEmitido = true; ;
            // Rounding is skipped for RIM pedidos already transmitted; the requested quantity is
            // then stored as given.
            if (pecPedidoModel.DtaTransmissao != null && pedidoRimDrabetix)
            {
                verificaPedidoEmitido = false;
            }
            if (verificaPedidoEmitido)
            {
                qtdeValida = inicio;
                if (!qtdeValida.IsEqual(qtdAt))
                {
                    retorno = string.Format(msgEmbalagem, qtdMinima.ToString());
                }

            }
            // In the closed-pedido tab the new quantity may not go below what was already baixada.
            if (request.AbaIncluirItemPedidoFechado)
            {
                if (qtdeValida < pecItemPedidoModel.QtdeBaixada)
                {
                    throw new BeltaroException("Item já possui quantidade baixada. Não pode inserir uma quantidade menor que a quantidade baixada");
                }
            }
            string sql = @"UPDATE PEC_ITEM_PEDIDO set 
                                        QTDE_PEDIDA = :QtdePedida,
                                        PRECO_UNITARIO = :PrecoUnitario
                                                where  EMPRESA = :Empresa
                                                  and  REVENDA = :Revenda
                                                  and  PEDIDO = :Pedido 
                                                  and  ITEM_ESTOQUE = :ItemEstoque ";

            DbContext.Execute(
               sql,
               new
               {
                   request.Empresa,
                   request.Revenda,
                   request.Pedido,
                   request.ItemEstoque,
                   QtdePedida = Convert.ToInt32(qtdeValida),
                   request.PrecoUnitario
               });
            // Old minus new is subtracted from the revenda's pending quantity: old 10 and new 12
            // give -2, so QTD_PEDIDA grows by 2; old 10 and new 6 give 4, so it shrinks by 4.
            double qtde = qtdeAnterior - qtdeValida;
            sql = @"UPDATE PEC_ITEM_REVENDA set 
                                        QTD_PEDIDA = QTD_PEDIDA - :Qtd
                                                where  EMPRESA = :Empresa
                                                  and  REVENDA = :Revenda
                                                  and  ITEM_ESTOQUE = :ItemEstoque ";
            DbContext.Execute(
               sql,
               new
               {
                   request.Empresa,
                   request.Revenda,
                   request.ItemEstoque,
                   Qtd = qtde
               });
            // Warning thrown after the update, under the same condition as in IncluirPecaPedido.
            if (pedidoRimDrabetix && new GerUsuario().UsuarioNaoTemStatus(request.Usuario, 'U'))
            {
                if (pecPedidoModel.DtaTransmissao != null)
                {
                    throw new BeltaroException("Este pedido já foi enviado para a montadora, qualquer manutenção no mesmo não será retransmitida para a Fábrica.");
                }
            }
            return retorno;
        }

        /// <summary>
        /// Removes one line after the usual refusals. In the closed-pedido tab a line with anything
        /// baixada cannot be removed, and RIM lines already sent cannot be either. Before the
        /// delete it posts a negative stock movement of the line's quantity, moves a "RENA"
        /// warranty solicitation back from '4' to '3', and for "TOYO" Tipo '3' pedidos tied to a
        /// TOY_SUGESTAO hands the pending workshop piece back.
        /// </summary>
        public void ExcluiPecaPedido(ExcluiPecaPedidoRequest request)
        {
            string sql;
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
            NisParametroModulo nisParametroModulo = new NisParametroModulo();
            PecParametroModulo pecParametroModulo = new PecParametroModulo();
            PecParametroModel pecParametroModel = pecParametroModulo.ObterRegistroPecParametro(new PecParametroBaseModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda
            }, null);
            PecPedidoModel pecPedidoModel = new PecPedidoModulo().ObterPedido(request.Empresa, request.Revenda, request.Pedido);
            string marca = gerRevendaModulo.Marca;
            bool pedidoRimDrabetix = marca == "NISS" && nisParametroModulo.UtilizaRimDrabetix(request.Empresa, request.Revenda, null) == "S";
            if (pecPedidoModel == null)
            {
                throw new BeltaroException("Nenhum pedido identificado!");
            }
            PecItemPedidoModel pecItemPedidoModel = new PecItemPedidoModulo().ObterPecItemPedido(request.Empresa, request.Revenda, request.Pedido, request.ItemEstoque);
            if (pecItemPedidoModel == null)
            {
                throw new BeltaroException("Nenhum item encontrado nesse pedido!");
            }
            if (request.AbaIncluirItemPedidoFechado)
            {
                if (pecPedidoModel.Situacao == '9')
                {
                    throw new BeltaroException("Pedido Cancelado. Não é permitida a inclusão de itens.");
                }
                if (pecItemPedidoModel.QtdeBaixada > 0)
                {
                    throw new BeltaroException("Item com quantidade baixada. Não é permitida a exclusão.");
                }
            }
            else
            {
                if (pedidoRimDrabetix)
                {
                    if (new GerUsuario().UsuarioNaoTemStatus(request.Usuario, 'U') == false)
                    {
                        if (pecPedidoModel.DtaEmissao != null && pecPedidoModel.Situacao == '9')
                        {
                            throw new BeltaroException("Pedido já enviado e cancelado!");
                        }
                    }
                }
                else
                {
                    if (pecPedidoModel.DtaEmissao != null && pecPedidoModel.Situacao == '9')
                    {
                        throw new BeltaroException("Pedido já enviado e cancelado!");
                    }
                }
            }
            if (pedidoRimDrabetix)
            {
                VerificaAlteracaoItemDrabetixRim(request.Empresa, request.Revenda, request.Pedido, request.ItemEstoque, true);
            }
            MovimentaItemModulo movimentaItemModulo = new MovimentaItemModulo();
            // Reverses the "PEDIDO"/"BALCAO" movement posted when the quantity entered the pedido;
            // a line of 5 posts -5.
            movimentaItemModulo.MovimentaItem(request.Empresa, request.Revenda, request.ItemEstoque, "PEDIDO", "BALCAO", (pecItemPedidoModel.QtdePedida * -1), DateTime.Now.Date);
            if (marca == "RENA")
            {
                RenParametroModulo renParametroModulo = new RenParametroModulo();
                if (renParametroModulo.UtilizaNovaGarantiaJalberex(request.Empresa, request.Revenda) && pecPedidoModel.Tipo == 'G')
                {
                    sql = @"update OFI_PECA_SOLICITADA 
                           set SITUACAO     = '3'
                         where EMPRESA      = :Empresa
                           and REVENDA      = :Revenda
                           and CONTATO      = :Contato
                           and ITEM_ESTOQUE = :ItemEstoque 
                           and SITUACAO     = '4' ";
                    DbContext.Execute(sql, new { request.Empresa, request.Revenda, pecItemPedidoModel.Contato, pecItemPedidoModel.ItemEstoque }, null);
                }
            }
            if (marca == "TOYO")
            {
                if (pecPedidoModel.Tipo == '3')
                {
                    // Suggestion number linked to the pedido, 0 when none; only a positive number
                    // releases the pending piece.
                    var sugestao = DbContext.ExecuteScalar<int?>(@"select SUGESTAO 
                                                         from TOY_SUGESTAO 
                                                        where EMPRESA  = :Empresa
                                                          and REVENDA  = :Revenda
                                                          and PEDIDO   = :Pedido ", new { pecItemPedidoModel.Empresa, pecItemPedidoModel.Revenda, pecItemPedidoModel.Pedido }).GetValueOrDefault(0);
                    if (sugestao > 0)
                    {
                        // The pending piece for this item and suggestion loses its pedido link and
                        // receives fixed status, providence and type codes.
                        sql = @"update OFI_PECA_PENDENTE 
                               set STATUS_PROVIDENCIA   = '0',
                                   PROVIDENCIA          = 'V',
                                   TIPO_PROVIDENCIA     = '1',
                                   PEDIDO               = NULL 
                             where EMPRESA      = :Empresa
                               and REVENDA      = :Revenda
                               and ITEM_ESTOQUE = :ItemEstoque
                               and PEDIDO       = :Pedido
                               and TOY_SUGESTAO = :sugestao ";
                        DbContext.Execute(sql, new { pecItemPedidoModel.Empresa, pecItemPedidoModel.Revenda, pecItemPedidoModel.ItemEstoque, pecItemPedidoModel.Pedido, sugestao }, null);
                    }

                }
            }
            sql = @"DELETE FROM PEC_ITEM_PEDIDO 
                      WHERE EMPRESA = :Empresa
                        AND REVENDA = :Revenda
                        AND PEDIDO = :Pedido
                        AND ITEM_ESTOQUE = :ItemEstoque ";
            DbContext.Execute(sql, new { pecItemPedidoModel.Empresa, pecItemPedidoModel.Revenda, pecItemPedidoModel.Pedido, pecItemPedidoModel.ItemEstoque }, null);
            // Same post-change warning as IncluirPecaPedido, thrown after the delete.
            if (pedidoRimDrabetix)
            {
                if (new GerUsuario().UsuarioNaoTemStatus(request.Usuario, 'U'))
                {
                    if (pecPedidoModel.DtaTransmissao != null)
                    {
                        throw new BeltaroException("Este pedido já foi enviado para a montadora, qualquer manutenção no mesmo não será retransmitida para a Fábrica.");
                    }
                }
            }
        }

        /// <summary>
        /// Refuses change or deletion of a line whose StatusPd001 is "O"; the exclusao flag only
        /// picks the word used in the message.
        /// </summary>
        public void VerificaAlteracaoItemDrabetixRim(int empresa, int revenda, string pedido, int itemEstoque, bool exclusao)
        {
            PecItemPedidoModulo pecItemPedidoModulo = new PecItemPedidoModulo();
            PecItemPedidoModel pecItemPedidoModel = pecItemPedidoModulo.ObterPecItemPedido(empresa, revenda, pedido, itemEstoque);
            if (pecItemPedidoModel.StatusPd001 == "O")
            {
                string txt = "";
                if (exclusao)
                {
                    txt = "exclusão";
                }
                else
                {
                    txt = "alteração";
                }
                throw new BeltaroException("Item já transmitido para a Drabetix. Não é permitida a " + txt);
            }
        }

        /// <summary>
        /// Reprices every line of the pedido with the lote-economico discount whose validity window
        /// contains today. Windows 1 to 5 are tested in order and the first match wins; null dates
        /// never match. No match or a zero discount leaves the line unchanged. The lote is looked
        /// up by the line's ItemEstoque as text.
        /// </summary>
        public void AtualizaDesconto(int empresa, int revenda, string pedido)
        {
            DateTime dataAtual = DateTime.Now.Date;
            PecItemPedidoModulo pecItemPedidoModulo = new PecItemPedidoModulo();
            List<PecItemPedidoModel> pecItemPedidoLista = pecItemPedidoModulo.ObterListaPecItemPedido(empresa, revenda, pedido);
            PecLoteEconomicoModulo pecLoteEconomicoModulo = new PecLoteEconomicoModulo();
            foreach (var item in pecItemPedidoLista)
            {
                PecLoteEconomicoModel loteEconomico = pecLoteEconomicoModulo.ObterRegistroPecLoteEconomico(empresa, item.ItemEstoque.ToString());
                double desconto = 0;
                if (loteEconomico != null)
                {
                    if (dataAtual >= loteEconomico.DtaValidadeIni1 && dataAtual <= loteEconomico.DtaValidadeFim1)
                    {
                        desconto = loteEconomico.Desconto1 ?? 0;
                    }
                    else if (dataAtual >= loteEconomico.DtaValidadeIni2 && dataAtual <= loteEconomico.DtaValidadeFim2)
                    {
                        desconto = loteEconomico.Desconto2 ?? 0;
                    }
                    else if (dataAtual >= loteEconomico.DtaValidadeIni3 && dataAtual <= loteEconomico.DtaValidadeFim3)
                    {
                        desconto = loteEconomico.Desconto3 ?? 0;
                    }
                    else if (dataAtual >= loteEconomico.DtaValidadeIni4 && dataAtual <= loteEconomico.DtaValidadeFim4)
                    {
                        desconto = loteEconomico.Desconto4 ?? 0;
                    }
                    else if (dataAtual >= loteEconomico.DtaValidadeIni5 && dataAtual <= loteEconomico.DtaValidadeFim5)
                    {
                        desconto = loteEconomico.Desconto5 ?? 0;
                    }
                }

                if (!desconto.IsEqual(0))
                {
                    // New price = stored price × (100 − discount) / 100; 200 with 10 gives 180.
                    // The stored PRECO_UNITARIO itself is multiplied, so the factor applies to
                    // whatever price the line holds when the call runs.
                    string sql = @"UPDATE PEC_ITEM_PEDIDO set PRECO_UNITARIO = :precoUnitario
                                                where  EMPRESA = :Empresa
                                                  and  REVENDA = :Revenda
                                                  and  PEDIDO = :Pedido 
                                                  and  ITEM_ESTOQUE = :ItemEstoque ";

                    DbContext.Execute(
                       sql,
                       new
                       {
                           item.Empresa,
                           item.Revenda,
                           item.Pedido,
                           item.ItemEstoque,
                           precoUnitario = item.PrecoUnitario.GetValueOrDefault(0) * (decimal)((100d - desconto) / 100d)
                       });
                }
            }
        }

        /// <summary>
        /// Line count and total quantity of the pedido; with no lines COUNT gives 0 and SUM gives
        /// null.
        /// </summary>
        public TotalizaPedidoResult TotalizaPedido(int empresa, int revenda, string pedido)
        {
            string selectSql = @"SELECT COUNT(PEDIDO) TotalItem, 
                          SUM(QTDE_PEDIDA) TotalQuantidades 
                     FROM PEC_ITEM_PEDIDO 
                    WHERE EMPRESA = :empresa
                      AND REVENDA = :revenda
                      AND PEDIDO = :pedido ";
            return DbContext.Obter<TotalizaPedidoResult>(selectSql, new { empresa, revenda, pedido });
        }

        /// <summary>
        /// Offers a planned delivery date for a pedido that has lines but no date yet. The day
        /// count comes from PEC_PREVISAO_ENTREGA_PED for the revenda and pedido type, narrowed to
        /// the first line's item category when it has one. The date counts from the transmission
        /// date, or from today if not transmitted. The first call asks; "S" stores the date, any
        /// other answer throws.
        /// </summary>
        public void AtualizaPrevisaoEntrega(AtualizaPrevisaoEntregaRequest request)
        {
            PecPedidoModel pecPedidoModel = new PecPedidoModulo().ObterPedido(request.Empresa, request.Revenda, request.Pedido);
            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
            List<PecItemPedidoModel> pecItemPedidoModel = new PecItemPedidoModulo().ObterListaPecItemPedido(request.Empresa, request.Revenda, request.Pedido);
            if (pecPedidoModel != null && pecItemPedidoModel.Count > 0)
            {
                if (pecPedidoModel.DtaPrevistaEntrega == null)
                {
                    var pecItemPedido = pecItemPedidoModel.First();
                    PecItemEstoqueCompletoModel pecItemEstoque = pecItemEstoqueModulo.GetPecItemEstoque(request.Empresa, pecItemPedido.ItemEstoque);
                    string catIt = "";
                    int? categoria = pecItemEstoque?.Categoria;
                    if (categoria != null)
                    {
                        catIt = " and CATEGORIA = :categoriaItem ";
                    }
                    string sql = "Select NR_DIAS_PREVISAO_ENTREGA from PEC_PREVISAO_ENTREGA_PED \n" +
                                                    "where  EMPRESA = :Empresa\n" +
                                                    "  and  REVENDA = :Revenda\n" +
                                                    "  and  TIPO_PEDIDO = :Tipo " + catIt;
                    int? qtdDias = DbContext.ExecuteScalar<int?>(
                       sql,
                       new
                       {
                           request.Empresa,
                           request.Revenda,
                           tipo = pecPedidoModel.Tipo,
                           categoriaItem = categoria
                       });
                    // Zero or missing days means no configuration, and nothing happens. Example: 7
                    // days on a pedido transmitted on some day gives that day plus 7.
                    if (qtdDias.GetValueOrDefault(0) != 0)
                    {
                        DateTime dataPrevistaEntrega = DateTime.Now.Date;
                        if (pecPedidoModel.DtaTransmissao != null)
                        {
                            dataPrevistaEntrega = pecPedidoModel.DtaTransmissao.Value;
                        }
                        dataPrevistaEntrega = dataPrevistaEntrega.AddDays((double)qtdDias);
                        if (string.IsNullOrEmpty(request.PerguntaPrevisaoEntrega))
                        {
                            BeltaroDialogConfirmationModel beltaroDialogConfirmation = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Deseja atualizar a 'Previsão Entrega' para " + dataPrevistaEntrega.ToString("dd/MM/yyyy") + "? ");
                            throw new BeltaroException(MensagemConfirmacao, "", beltaroDialogConfirmation);
                        }
                        else if (request.PerguntaPrevisaoEntrega == "S")
                        {
                            sql = "UPDATE PEC_PEDIDO set DTA_PREVISTA_ENTREGA = :data\n" +
                                                                "where  EMPRESA = :Empresa\n" +
                                                                "  and  REVENDA = :Revenda\n" +
                                                                "  and  PEDIDO = :Pedido ";
                            DbContext.Execute(
                               sql,
                               new
                               {
                                   request.Empresa,
                                   request.Revenda,
                                   pecPedidoModel.Pedido,
                                   data = dataPrevistaEntrega
                               });

                        }
                        else
                        {
                            throw new BeltaroException("Previsão de Entrega não atualizada");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Value, price times quantity, of the non-cancelled lines of every revenda of the empresa
        /// whose pedido was emitted this month, from the first day through 23:59:59 of the last.
        /// COALESCE turns no rows into 0. Lines of unemitted pedidos have a null date and are not
        /// counted.
        /// </summary>
        public decimal? ValorTotalPedidosMesAtual(int empresa, IDbTransaction transaction = null)
        {

            string sql = @"SELECT COALESCE(SUM(PRECO_UNITARIO * QTDE_PEDIDA), 0) VALOR_PEDIDOS 
                            FROM PEC_ITEM_PEDIDO
                           WHERE EMPRESA = :empresa
                              AND SITUACAO <> '9'
                              AND (SELECT DTA_EMISSAO 
                                     FROM PEC_PEDIDO
                                    WHERE EMPRESA = PEC_ITEM_PEDIDO.EMPRESA
                                      AND REVENDA = PEC_ITEM_PEDIDO.REVENDA
                                      AND PEDIDO  = PEC_ITEM_PEDIDO.PEDIDO) >= :dataInicial
                              AND (SELECT DTA_EMISSAO 
                                     FROM PEC_PEDIDO
                                    WHERE EMPRESA = PEC_ITEM_PEDIDO.EMPRESA
                                      AND REVENDA = PEC_ITEM_PEDIDO.REVENDA
                                      AND PEDIDO  = PEC_ITEM_PEDIDO.PEDIDO) <= :dataFinal";
            return DbContext.ObterScalar<decimal?>(sql, new { empresa, dataInicial = DateTime.Today.PrimeiroDia(), dataFinal = DateTime.Today.UltimoDia() + new TimeSpan(23, 59, 59) }, transaction);
        }

        /// <summary>
        /// Marca, grupo, price and quantity per line, joined through PEC_ITEM_RELACAO as in
        /// ObterListaPecasPedido; feeds both monthly checks of FecharPedido.
        /// </summary>
        public IList<PecaPedidoModel> ListarPecasDoPedido(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            string sql = @"SELECT IE.MARCA Marca, 
                                 IE.GRUPO Grupo, 
                                 PIP.PRECO_UNITARIO PrecoUnitario, 
                                 PIP.QTDE_PEDIDA QtdePedida 
                            FROM PEC_ITEM_ESTOQUE IE, PEC_ITEM_RELACAO TBR, 
                                 PEC_ITEM_PEDIDO PIP LEFT JOIN FAT_VENDEDOR FV ON FV.EMPRESA = PIP.EMPRESA AND FV.REVENDA = PIP.REVENDA AND FV.VENDEDOR = PIP.VENDEDOR_SOLICITANTE 
                           WHERE PIP.ITEM_ESTOQUE = TBR.ITEM_PUBLICO AND PIP.EMPRESA = TBR.EMPRESA AND TBR.ITEM_ESTOQUE = IE.ITEM_ESTOQUE AND TBR.EMPRESA = IE.EMPRESA 
                             AND PIP.EMPRESA = :empresa 
                             AND PIP.REVENDA = :revenda 
                             AND PIP.PEDIDO = :pedido";
            return DbContext.ObterLista<PecaPedidoModel>(sql, new { empresa, revenda, pedido }, transaction);
        }

        /// <summary>
        /// Month totals per marca and grupo over the empresa's emitted, non-cancelled lines, with
        /// each group's VALOR_MINIMO_COMPRAS from PEC_GRUPO. A group with no lines this month
        /// produces no row.
        /// </summary>
        public IList<TotalPedidosMarcaGrupoMesAtualModel> TotalPedidosMarcaGrupoMesAtual(int empresa, IDbTransaction transaction = null)
        {
            string sql = @"SELECT PEC.MARCA Marca, 
                                 PEC.GRUPO Grupo, 
                                 COALESCE(SUM(PRECO_UNITARIO * QTDE_PEDIDA), 0) ValorPedidos, 
                                 GR.VALOR_MINIMO_COMPRAS ValorMinimoCompras
                            FROM PEC_ITEM_PEDIDO, PEC_GRUPO GR, PEC_ITEM_ESTOQUE PEC 
                           WHERE PEC_ITEM_PEDIDO.EMPRESA = :empresa
                             AND PEC_ITEM_PEDIDO.SITUACAO <> '9'
                             AND PEC_ITEM_PEDIDO.ITEM_ESTOQUE = PEC.ITEM_ESTOQUE 
                             AND PEC_ITEM_PEDIDO.EMPRESA = PEC.EMPRESA
                             AND PEC.GRUPO = PEC.GRUPO
                             AND PEC.EMPRESA = PEC.EMPRESA
                             AND PEC.MARCA = GR.MARCA
                             AND PEC.GRUPO = GR.GRUPO
                             AND GR.EMPRESA = :empresa
                             AND (SELECT DTA_EMISSAO 
                                    FROM PEC_PEDIDO
                                   WHERE EMPRESA = PEC_ITEM_PEDIDO.EMPRESA
                                     AND REVENDA = PEC_ITEM_PEDIDO.REVENDA
                                     AND PEDIDO  = PEC_ITEM_PEDIDO.PEDIDO) >= :dataInicial
                             AND (SELECT DTA_EMISSAO 
                                    FROM PEC_PEDIDO
                                   WHERE EMPRESA = PEC_ITEM_PEDIDO.EMPRESA
                                     AND REVENDA = PEC_ITEM_PEDIDO.REVENDA
                                     AND PEDIDO  = PEC_ITEM_PEDIDO.PEDIDO) <= :dataFinal
                        GROUP BY PEC.MARCA, PEC.GRUPO, GR.VALOR_MINIMO_COMPRAS";
            return DbContext.ObterLista<TotalPedidosMarcaGrupoMesAtualModel>(sql, new { empresa, dataInicial = DateTime.Today.PrimeiroDia(), dataFinal = DateTime.Today.UltimoDia() + new TimeSpan(23, 59, 59) }, transaction);
        }

        /// <summary>
        /// True when a line of the pedido is tied to a workshop solicitation of the same contact
        /// and item and still has no NRO_OS; the "RENA" warranty check uses it.
        /// </summary>
        public bool VerificaNumeroOsPendenteItensPedido(int empresa, int revenda, string pedido, IDbTransaction transaction = null)
        {
            string selectSqlItemPedido = @"SELECT 1 
                            FROM PEC_ITEM_PEDIDO IP
                      INNER JOIN OFI_PECA_SOLICITADA PS 
                                 ON (PS.EMPRESA      = IP.EMPRESA and 
                                     PS.REVENDA      = IP.REVENDA and 
                                     PS.CONTATO      = IP.CONTATO and 
                                     PS.ITEM_ESTOQUE = IP.ITEM_ESTOQUE) 
                           WHERE IP.EMPRESA = :empresa
                             AND IP.REVENDA = :revenda
                             AND IP.PEDIDO  = :pedido
                             AND IP.NRO_OS IS NULL";
            var result = DbContext.ObterScalar<int?>(selectSqlItemPedido, new { empresa, revenda, pedido }, transaction);
            return result == 1;
        }

        #endregion
    }
}
