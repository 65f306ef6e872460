/*
 * Handles CWS shipment work on top of a database module. It lists clients, operations and
 * suggestions, checks and records the client and operation location for a contact, deletes
 * suggested parts, and turns an issued invoice into a counter attendance. GravarNotaRemessa runs
 * the main path. It reads the invoice header and items, opens a new contact, links it to the
 * client and location, and creates the attendance. It then loads each invoice item as a part,
 * records the parts through AtualizaPecasBalcaoCws, commits them, validates a payment condition
 * and confirms the attendance. Each stage uses origin code 32 and the transaction type from the
 * operation location record, and wraps its failures in BeltaroException with status 412.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Fabrica;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Interfaces;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Application.BeltaroPromo.Motor;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaRemessaCwsService : BaseModulo
    {
        /// <summary>
        /// Built once in the constructor from base.DbContext. Every list, check, insert and delete
        /// in this class goes through it.
        /// </summary>
        private readonly MelveLin.Fabrica.Ixrano.Modulos.ScaRemessaCwsModulo bdModulo;
        /// <summary>
        /// Chains to the context constructor with null, so the module gets whatever base.DbContext
        /// holds after a null context.
        /// </summary>
        public ScaRemessaCwsService() : this(null) { }
        /// <summary>
        /// Shared instance used only to calculate discount details in AtualizaPecasBalcaoCws. The
        /// selection list there is handled by a separate per-call instance built with a promotion
        /// engine.
        /// </summary>
        private readonly SelPecaPaiSelectionModulo selPecaPai = new SelPecaPaiSelectionModulo();

        public ScaRemessaCwsService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            bdModulo = new ScaRemessaCwsModulo(base.DbContext);
        }

        public List<ScaRemessaClienteCwsResult> BuscaClientesCws(ScaRemessaOperacaoCwsRequest filtro)
        {
            return bdModulo.ObterListaClientesCws(filtro);
        }

        public List<ScaRemessaCwsResult> BuscaOperacaoCws(ScaRemessaCwsRequest filtro)
        {
            return bdModulo.ObterListaOperacaoCws(filtro);
        }

        public List<ScaRemessaSugestaoCwsResult> BuscaSugestaoCws(ScaRemessaSugestaoCwsRequest filtro)
        {
            return bdModulo.ObterListaSugestaoCws(filtro);
        }

        /// <summary>
        /// Turns each part with a positive QtdCws into a counter selection item and registers it in
        /// the selection list numbered numeroDeOrdem. Only after every item is registered does it
        /// write each one to the attendance. An empty or all-zero list writes nothing and returns
        /// an empty list. The returned items carry the counters that the selection list assigned.
        /// </summary>
        public List<SelPecaPaiInsereNaSelecaoModel> AtualizaPecasBalcaoCws(List<SelPecaPaiModel> retornaPecas, int empresa, int revenda, int usuario, int contato, int numeroDeOrdem, string tipoTransacao)
        {
            AtendimentoBalcaoModulo objAdicionarPecaBalcao = new AtendimentoBalcaoModulo();
            SelPecaPaiSelectionModulo objSelecionarPeca = new SelPecaPaiSelectionModulo(new BeltaroPromoMotorModulo(), null, null);
            List<SelPecaPaiInsereNaSelecaoModel> pecasAtendimento = new List<SelPecaPaiInsereNaSelecaoModel>();
            foreach (var pecas in retornaPecas)
            {
                // Zero or negative quantities are skipped. For example, a part with QtdCws 0 never
                // reaches the selection list or GravarItem.
                if(pecas.QtdCws > 0)
                {
                    // The unit value is Preco and the quantity is QtdCws cast to double, with no
                    // discount. Origin code 32 and the given transaction type tag the item, and
                    // the valuation is the literal "K".
                    SelPecaPaiInsereNaSelecaoModel pecaBalcao = new()
                    {
                        dadosDoItem = new()
                        {
                            ItemEstoque = pecas.CodigoEstoque,
                            Quantidade = (double)pecas.QtdCws,
                            ValorUnitario = pecas.Preco,
                            Desconto = 0,
                            DescontoBeltaroPromo = 0,
                            ContadorItem = 0,
                            PermitirItemCoringa = false,
                            OrdemCompraCliente = null,
                            CodigoItemPedidoCompra = null,
                            NroSolicitacao = null,
                            Kit = null,
                            KitEditavel = null,
                            Aprovacao = null

                        },
                        dadosOrigem = new()
                        {
                            configuracaoOrigem = new()
                            {
                                Empresa = empresa,
                                Revenda = revenda,
                                Usuario = usuario,
                                CodigoOrigem = 32
                            },
                            parametrosSelecao = new()
                            {
                                Empresa = empresa,
                                Revenda = revenda,
                                Contato = contato,
                                Solicitacao = null,
                                CodigoKit = 0,
                                TipoTransacao = tipoTransacao
                            }
                        },
                        valorizacao = "K",
                        contato = contato,
                        QuantidadeInteira = true,
                        exibirDescontoEValor = true,
                        permiteEditarValorDesconto = true,
                        exibirOrdemDeCompra = false
                    };

                    // Discount details are set on the item before it goes to the selection list,
                    // so both the list and the later write receive them.
                    pecaBalcao.detalhesDesconto = selPecaPai.CalculaDetalhesDesconto(pecaBalcao, null, null, null, null, false, false, false, false, false, false);
                    var atualizaLista = objSelecionarPeca.AtualizaListaDeSelecionados(pecaBalcao, numeroDeOrdem, null, true, null);
                    // The counter assigned by the selection list replaces the initial 0, and
                    // GravarItem below receives the item with that counter.
                    pecaBalcao.dadosDoItem.ContadorItem = atualizaLista.ContadorItem;
                    pecasAtendimento.Add(pecaBalcao);
                }
            }
            // Writing happens in a second loop, so every item is already in the selection list
            // before any is recorded. An exception here ends the loop before the remaining items
            // are written.
            foreach(var finalizaAton in pecasAtendimento)
            {
                objAdicionarPecaBalcao.GravarItem(finalizaAton, true, true, null, numeroDeOrdem, false, true);
            }
            return pecasAtendimento;
        }

        /// <summary>
        /// Checks the contact by company, dealer and contact number. ExcluiPecasSugestaoCws uses
        /// the same module check to allow deletion.
        /// </summary>
        public bool VerificaContatoCws(ScaRemessaContatoCwsRequest retornaCws)
        {
            return bdModulo.VerificaCws(retornaCws.Empresa, retornaCws.Revenda, retornaCws.Contato);
        }

        /// <summary>
        /// Uses the same key as VerificaContatoCws but checks for items. GravaClienteOperacaoCws
        /// refuses to record when this returns true.
        /// </summary>
        public bool VerificaExistenciaItemCws(ScaRemessaContatoCwsRequest retornaCws)
        {
            return bdModulo.VerificaItemCws(retornaCws.Empresa, retornaCws.Revenda, retornaCws.Contato);
        }

        /// <summary>
        /// Looks up a contact by operation location and client, not by contact number.
        /// </summary>
        public long RetornaContatoCws(ScaRemessaRetornaContatoCwsRequest retornaCws)
        {
            return bdModulo.RetornaContatoCws(retornaCws.Empresa, retornaCws.Revenda, retornaCws.IdLocalOperacao, retornaCws.IdCliente);
        }

        /// <summary>
        /// Records the client and operation location only when the contact has no items yet.
        /// Otherwise it throws with status 412 and nothing is written. The optional transaction is
        /// passed to the insert only, not to the check before it.
        /// </summary>
        public string GravaClienteOperacaoCws(ScaRemessaGravaCliCwsRequest retornaCws, System.Data.IDbTransaction transaction = null)
        {
            if (bdModulo.VerificaItemCws(retornaCws.Empresa, retornaCws.Revenda, retornaCws.Contato))
            {
                throw new BeltaroException("Já Existem Itens Inseridos de um Cliente.", null, 412, "", null);
            }
            else
            {
                return bdModulo.GravaClienteOperacaoCws(retornaCws.Empresa, retornaCws.Revenda, retornaCws.Contato, retornaCws.IdCliente, retornaCws.IdLocalOperacao, transaction);
            }
        }

        /// <summary>
        /// Deletes the contact's parts only when the CWS check passes. A contact that fails the
        /// check raises status 412 and keeps its items. The transaction goes to the delete only.
        /// </summary>
        public string ExcluiPecasSugestaoCws(ScaRemessaGravaCliCwsRequest retornaCws, System.Data.IDbTransaction transaction = null)
        {
            if (bdModulo.VerificaCws(retornaCws.Empresa, retornaCws.Revenda, retornaCws.Contato))
            {
                return bdModulo.ExcluiPecasCws(retornaCws.Empresa, retornaCws.Revenda, retornaCws.Contato, transaction);
            }
            else
            {
                throw new BeltaroException("Itens deste Contato não são de Sugestão - CWS.", null, 412, "", null);
            }
        }

        /// <summary>
        /// Runs four stages in order, each in its own try block: open the contact and attendance,
        /// add and commit the parts, validate payment, then confirm and hand the attendance on.
        /// Each stage wraps its failures with a stage message, and the outer catch wraps that
        /// again, so an error message carries both prefixes. Stages that already finished are not
        /// undone by this method. On success it returns a fixed confirmation string.
        /// </summary>
        public string GravarNotaRemessa(ScaPecaBalcaoCwsRequest filtro)
        {
            try
            {
                // Declared outside the stages so later error messages can include the new contact
                // number. It is still 0 if creating the contact failed.
                int contato = 0;

                // Invoice header and items are read with the key from the request. The header
                // supplies the client and the total, and the items supply the parts, quantities
                // and values.
                var notaFiscalCapa = new MelveLin.Faturamento.Modulo.FatMovimentoCapaModulo().RetornaFatMovimentoCapa(filtro.Empresa, filtro.Revenda, filtro.NumeroNotaFiscal, filtro.SerieNotaFiscal, filtro.TipoTransacao, filtro.Contador, null);
                var notaFiscalItens = new MelveLin.Faturamento.Modulo.FatMovimentoItemModulo().VerificaFatMovimentoItem(filtro.Empresa, filtro.Revenda, filtro.NumeroNotaFiscal, filtro.SerieNotaFiscal, filtro.TipoTransacao, filtro.Contador);
                var retornaProximoContato = new MelveLin.CRM.Modulo.CacContatoModulo();
                // The request's existing contact serves as a template. Its department, types,
                // client and traffic origin are copied into the new contact, and its opening user
                // acts as the user in every later stage.
                var contatoAtendimento = retornaProximoContato.DadosContato(filtro.Empresa, filtro.Revenda, filtro.Contato, null);

                var identificaLocalOperacao = new ScaLocalOperacaoCwsBaseModel()
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    IdLocalOperacao = filtro.IdLocalOperacao
                };
                // This record supplies TipoTransacaoEnvio, the transaction type used for the new
                // contact, the selection, the payment and the confirmation.
                var localEnvioCwsRegistro = new MelveLin.Fabrica.Modulos.ScaLocalOperacaoCwsModulo().ObterRegistroScaLocalOperacaoCws(identificaLocalOperacao, null);

                try
                {
                    contato = retornaProximoContato.NovoContato("A", "Atendimento Balcão", "P", "P", contatoAtendimento.Departamento,
                                                            contatoAtendimento.TipoContato, contatoAtendimento.SubtipoContato,
                                                            contatoAtendimento.UsuarioAbriu, contatoAtendimento.UsuarioAbriu,
                                                            contatoAtendimento.Cliente, contatoAtendimento.FormaContato, contatoAtendimento.OrigemTrafego,
                                                            filtro.Empresa, filtro.Revenda, 0, "0",
                                                            "", "", 0, 0, false, false,
                                                            localEnvioCwsRegistro.TipoTransacaoEnvio, null, null);

                    // Links the new contact directly to the client and location, without the item
                    // check that GravaClienteOperacaoCws applies.
                    bdModulo.GravaClienteOperacaoCws(filtro.Empresa, filtro.Revenda, contato, filtro.IdCliente, filtro.IdLocalOperacao, null);

                    // The attendance client comes from the invoice header. Cliente.Value throws
                    // when the header has no client, and that error is reported through this
                    // stage's message.
                    AtendimentoBalcaoModulo.CriaAtendimento(filtro.Empresa, filtro.Revenda, contato, filtro.Usuario, notaFiscalCapa.Cliente.Value, 0);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Erro ao cadastrar a Nota de Remessa. " + ex.Message, null, 412, "", null);
                }

                try
                {
                    var selecaoPecas = new SelPecaPaiSelectionModulo();
                    var configuraSelecao = new SelPecaPaiConfiguraOrigemModel()
                    {
                        configuracaoOrigem = new()
                        {
                            CodigoOrigem = 32,
                            Empresa = filtro.Empresa,
                            Revenda = filtro.Revenda,
                            Usuario = contatoAtendimento.UsuarioAbriu,
                        },
                        parametrosSelecao = new()
                        {
                            Empresa = filtro.Empresa,
                            Revenda = filtro.Revenda,
                            Contato = contato,
                            TipoTransacao = localEnvioCwsRegistro.TipoTransacaoEnvio
                        }
                    };

                    // Preparing the selection yields IndiceSelecao, the selection list number
                    // under which AtualizaPecasBalcaoCws registers the parts.
                    var prepararSelecao = selecaoPecas.PreparaSelecao(configuraSelecao, null, false, null, null, null);

                    var atualizaPecasAtendimento = new CompartilhadoPecasFaturamentoModulo();

                    List<SelPecaPaiModel> atendimentoPecas = new();

                    foreach (var itens in notaFiscalItens)
                    {
                        var consultaItens = new FiltroSelPecaPaiModel()
                        {
                            CodigoEstoque = itens.ItemEstoque,
                            ConfiguracaoBase = new IdentificadorBaseAtendimentoModel()
                            {
                                CodigoOrigem = 32,
                                Empresa = filtro.Empresa,
                                Revenda = filtro.Revenda,
                                Usuario = contatoAtendimento.UsuarioAbriu
                            }
                        };
                        // Only the first match for the stock code is used. An empty result throws
                        // on indexing and fails the stage.
                        var retornaItens = atualizaPecasAtendimento.ConsultaItens(new SelPecaPaiModulo(), consultaItens, null, null);
                        // Example: an item with quantity 4 and a total of 100 gets QtdCws 4 and
                        // Preco 25. A zero quantity gives an infinite or NaN price, but
                        // AtualizaPecasBalcaoCws then skips that item.
                        retornaItens[0].QtdCws = itens.Quantidade;
                        // The invoice item's total value divided by its quantity goes into Preco,
                        // which AtualizaPecasBalcaoCws uses as the unit value, with the invoice
                        // quantity as the quantity.
                        retornaItens[0].Preco = (double)itens.ValTotalNotaItem / (double)retornaItens[0].QtdCws;
                        atendimentoPecas.Add(retornaItens[0]);
                    }

                    // Records the parts under the new contact, using the template contact's
                    // opening user and the prepared selection number.
                    AtualizaPecasBalcaoCws(atendimentoPecas, filtro.Empresa, filtro.Revenda, contatoAtendimento.UsuarioAbriu, contato, prepararSelecao.IndiceSelecao, localEnvioCwsRegistro.TipoTransacaoEnvio);

                    var identificadorAtendimento = new DadosIdentificacaoAtendimentoModel()
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Contato = contato,
                        CodigoOrigem = 32,
                        Usuario = contatoAtendimento.UsuarioAbriu
                    };

                    // Called after every part has been written, with the same contact, origin and
                    // user as the recording step.
                    new CompartilhadoPecasCRMModulo(null).ComprometerItem(identificadorAtendimento);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Erro ao cadastrar os itens do atendimento " + contato.ToString() + ": " + ex.Message, null, 412, "", null);
                }

                try
                {
                    var formasPagamento = new FormasPagamentoModulo((MelveLin.Infra.Interfaces.IMelveLinDbContext)null);
                    var dadosFormaPagamento = new DadosCondicoesPagamentoModel()
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Usuario = contatoAtendimento.UsuarioAbriu,
                        Contato = contato,

                        Cliente = contatoAtendimento.Cliente,
                        CodigoOrigem = 32,
                        ConsiderarCustoFinanceiro = false,
                        NumeroNotaFiscal = 0,
                        PercentualDescontoGlobal = 0,
                        SerieNotaFiscal = "0",
                        SomaIcmsNormalEmNotaPecaImportada = false,
                        TipoTransacao = localEnvioCwsRegistro.TipoTransacaoEnvio,
                        ValorDescontoGlobal = 0,
                        TipoServicoOS = "B",
                        DescontarValorICMSDesoneradoNota = 'N',
                        NroOs = 0,
                        NroSolicitacao = 0
                    };

                    // Payment conditions are listed for the new contact and the first one is
                    // chosen. An empty list throws on indexing.
                    var retornaCondicaoPagamento = formasPagamento.ListaCondicoesPagamento(dadosFormaPagamento, null, null, null);

                    // Pays 100 percent of the invoice total with that condition, dated now.
                    // TotNotaFiscal.Value throws if the header has no total.
                    var pagamento = new ValorPagamentoRequest()
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Usuario = contatoAtendimento.UsuarioAbriu,
                        Contato = contato,
                        CodigoOrigem = 32,
                        Cliente = contatoAtendimento.Cliente,
                        ClienteEmissaoNf = contatoAtendimento.Cliente,
                        NotaDespesa = false,
                        NroOs = 0,
                        NumeroDeDias = 0,
                        CondicaoSelecionada = retornaCondicaoPagamento.ListaCondicaoPagamento[0],
                        Diferenca = 0,
                        Percentual = 100,
                        Valor = notaFiscalCapa.TotNotaFiscal.Value,
                        TipoOperacao = 'O',
                        TipoServicoOS = "B",
                        TipoTransacao = localEnvioCwsRegistro.TipoTransacaoEnvio,
                        DataPagamento = DateTime.Now
                    };

                    // Only validation is called with the payment here. Its errors surface under
                    // this stage's message.
                    formasPagamento.ValidacaoCondicaoPagamento(pagamento, null);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Erro ao cadastrar a condição do pagamento " + contato.ToString() + ": " + ex.Message, null, 412, "", null);
                }

                try
                {
                    var finalizarAtendimento = new CompartilhadoPecasFaturamentoModulo();
                    var identificaAtendimento = new DadosConfirmacaoAtendimento
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Usuario = contatoAtendimento.UsuarioAbriu,
                        CodigoOrigem = 32,
                        Contato = contato,
                        TipoServicoOS = "B",
                        RetornaModalCondicaoPagamento = false,
                        ConsiderarCustoFinanceiro = false,
                        SomaIcmsNormalEmNotaPecaImportada = false,
                        Cliente = contatoAtendimento.Cliente,
                        ClienteNotaFiscal = contatoAtendimento.Cliente,
                        AjusteEstorno = 'N',
                        TipoTransacao = localEnvioCwsRegistro.TipoTransacaoEnvio,
                        ValorTotal = notaFiscalCapa.TotNotaFiscal.Value,
                        RefereOutraNotaFiscal = 'N'
                    };

                    // The confirmation check runs first, so an attendance that fails it never
                    // reaches InsereFrenteCaixaOuExpedicao. The total passed on is the invoice
                    // total.
                    new Application.Pecas.Modulo.ValidacoesConfirmarAtendimentoModulo().ValidaSePodeConfirmar(identificaAtendimento);
                    finalizarAtendimento.InsereFrenteCaixaOuExpedicao(identificaAtendimento, 2, false, contatoAtendimento.UsuarioAbriu, new BeltaroPromoMotorModulo());
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Erro ao  a condição do pagamento " + contato.ToString() + ": " + ex.Message, null, 412, "", null);
                }


                return "A Nota de Remessa foi enviada ao Frente de Caixa.";
            }
            catch(Exception ex)
            {
                // Also catches the stage exceptions, so callers receive a BeltaroException with
                // status 412 whose message starts with this prefix.
                throw new BeltaroException("Ocorreu um erro ao cadastrar a Nota de Remessa: "+ ex.Message, null, 412, "", null);
            }
        }

    }
}
