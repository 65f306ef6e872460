/*
 * Inserts a part into an existing selection or updates one already there, holding a lock for the
 * whole operation. The flow checks discounts, normalizes and validates the quantity, resolves the
 * transaction type and contact, then collects tax, client and dealership parameters, logging each
 * set. It then branches on the item counter. A new item gets an index, passes the fiscal-operation
 * check in ValidaTributacao, is saved, and its associated items are returned. An existing item has
 * its quantity, two-taxation quantity and record updated, and some origins also record it through
 * the counter-sale module.
 */
using System;
using System.Data.Common;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina;
using MelveLin.Oficina.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using Newtonsoft.Json;
using QRCoder;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
#nullable enable
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        public PecInsereItemConfereAssociadosModel AtualizaListaDeSelecionados(SelPecaPaiInsereNaSelecaoModel dadosOperacao, int numeroDeOrdem,
            DateTime? dataProcessamento, bool usaRentabilidadeReal = false, DbTransaction? dbTransaction = null)
        {
            // All work below, including the new index from CalculaIndiceItemParaInsert and the
            // write that uses it, runs while indiceItemLock is held, so other callers of this
            // method in the same process wait until the whole insert or update has finished.
            lock (indiceItemLock)
            {
                // Both discount checks run before ValidacoesSelecao, so they see the quantity as
                // received, before a zero becomes 1 or an entry-note quantity replaces it.
                TrataDescontoMaximoPemitido(dadosOperacao, 0, true);
                // Read once per company and dealership and reused by the discount descriptor,
                // ValidacoesSelecao and ValidaTributacao, so all three agree on the multi-taxation
                // setting.
                bool usaMaisDeUmaTributacao = pecParametroModulo.UsaMaisDeUmaTributacao(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa, dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda);
                PecParametroDescontoMaximoItem descontoMaximoItem = new PecParametroDescontoMaximoItem
                {
                    GravarItem = true,
                    NumeroDeOrdem = numeroDeOrdem,
                    UsaMaisDeUmaTributacao = usaMaisDeUmaTributacao
                };

                VerificaDescontoMaximoPermitidoItem(dadosOperacao, 0, null, descontoMaximoItem, true);

                // The result is assigned back because ValidaAlteracaoQuantidadeBiTributacao may
                // return a different object; every later step must use the returned instance.
                dadosOperacao = ValidacoesSelecao(dadosOperacao, usaMaisDeUmaTributacao);

                int? codigoAtendimento = null;
                // An attendance code is looked up only for autoshop origins; for any other origin
                // PesquisaTipoTransacao receives null.
                if (SelPecaPaiOrigemModulo.TestaOrigem(dadosOperacao.dadosOrigem.configuracaoOrigem).AtendimentoAutoshop())
                    codigoAtendimento = AchaClienteAtendimento(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa, dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda, dadosOperacao.contato, "");

                var tipoTransacao = PesquisaTipoTransacao(dadosOperacao.dadosOrigem.configuracaoOrigem,
                                                          dadosOperacao.contato,
                                                          codigoAtendimento);
                // A null or empty lookup result leaves the TipoTransacao already in
                // parametrosSelecao unchanged instead of clearing it.
                if (string.IsNullOrEmpty(tipoTransacao) == false)
                {
                    dadosOperacao.dadosOrigem.parametrosSelecao.TipoTransacao = tipoTransacao;
                }

                // Both fields start null. The insert branch fills both, while the update branch
                // sets only ContadorItem, so ItensAssociados stays null on updates.
                PecInsereItemConfereAssociadosModel retorno = new PecInsereItemConfereAssociadosModel()
                {
                    ContadorItem = null,
                    ItensAssociados = null
                };

                // The operation's contact is copied in only when parametrosSelecao has none; an
                // existing contact there is kept. This matters because the tax lookup below reads
                // parametrosSelecao.Contato, not dadosOperacao.contato.
                if (dadosOperacao.dadosOrigem.parametrosSelecao.Contato is null)
                {
                    if (dadosOperacao.contato != null)
                        dadosOperacao.dadosOrigem.parametrosSelecao.Contato = dadosOperacao.contato;
                }
                // Runs before any logging or write. If it throws, the exception leaves the method
                // and the lock statement releases indiceItemLock.
                VerificaQueSelecaoJaFoiCriadaEQueUsuarioPodeEditar(dadosOperacao.dadosOrigem.configuracaoOrigem, numeroDeOrdem, dbTransaction);

                SisLogSingleton.GravarLogAsync(new SisLogBaseModel
                {
                    Descricao = $"SPPS.ALS entrada:" + JsonConvert.SerializeObject(new
                    {
                        dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                        dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                        dadosOperacao.dadosOrigem.configuracaoOrigem.IdentificadorOrigem,
                        dadosOperacao.contato,
                        dadosOperacao.dadosDoItem.ItemEstoque,
                        dadosOperacao.dadosDoItem.ValorUnitario,
                        dadosOperacao.dadosDoItem.Desconto,
                        dadosOperacao.dadosDoItem.DescontoBeltaroPromo,
                        dadosOperacao.dadosDoItem.Quantidade,
                        dadosOperacao.dadosDoItem.PermitirItemCoringa,
                        dadosOperacao.dadosDoItem.ItemCoringa,
                        dadosOperacao.detalhesDesconto.valorTotal,
                        dadosOperacao.detalhesDesconto.rentabilidadePercentual,
                    }),
                    Processo = DTO.Models.SisLog.EnumListaProcessos.TOMADAORCAMENTO,
                    Operacao = MelveLin.DTO.Enumeradores.Configuracoes.EnumeradorOperacaoRegistroSisLog.Inserir
                }, DTO.Models.SisLog.EnumListaSeveridades.Detalhado);

                // Empty defaults stand in when there is no contact, so CriaRegistro,
                // PreencheDadosDoRegistro and ValidaTributacao receive default-valued objects
                // rather than null.
                ParametrosParaCalculoDeImpostosModel parametrosImposto = new ParametrosParaCalculoDeImpostosModel();
                ParametrosClienteParaCodigoTributacaoModel parametrosCliente = new ParametrosClienteParaCodigoTributacaoModel();

                // Tax and client parameters are computed only when a contact exists. Dealership
                // parameters below are fetched in every case.
                if (dadosOperacao.contato.HasValue)
                {
                    parametrosImposto = CalculaParametrosParaCalculoDoImposto(dadosOperacao.dadosOrigem.configuracaoOrigem, dadosOperacao.dadosOrigem.parametrosSelecao.Contato, "", dbTransaction, dadosOperacao.dadosOrigem.parametrosSelecao);

                    SisLogSingleton.GravarLogAsync(new SisLogBaseModel
                    {
                        Descricao = $"SPPS.ALS: parâmetros impostos: " + JsonConvert.SerializeObject(new
                        {
                            dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                            dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                            dadosOperacao.contato,
                            parametrosImposto
                        }),
                        Processo = DTO.Models.SisLog.EnumListaProcessos.TOMADAORCAMENTO,
                        Operacao = MelveLin.DTO.Enumeradores.Configuracoes.EnumeradorOperacaoRegistroSisLog.Inserir
                    }, DTO.Models.SisLog.EnumListaSeveridades.Detalhado);

                    // Depends on CodigoCliente from parametrosImposto, so it must follow
                    // CalculaParametrosParaCalculoDoImposto.
                    parametrosCliente = GerRetornaCodigoFiscalDeOperacao
                        .GetParametrosCliente(parametrosImposto.CodigoCliente);

                    SisLogSingleton.GravarLogAsync(new SisLogBaseModel
                    {
                        Descricao = $"SPPS.ALS: parâmetros cliente: " + JsonConvert.SerializeObject(new
                        {
                            dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                            dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                            dadosOperacao.contato,
                            parametrosCliente
                        }),
                        Processo = DTO.Models.SisLog.EnumListaProcessos.TOMADAORCAMENTO,
                        Operacao = MelveLin.DTO.Enumeradores.Configuracoes.EnumeradorOperacaoRegistroSisLog.Inserir
                    }, DTO.Models.SisLog.EnumListaSeveridades.Detalhado);
                }

                var parametrosRevenda = GerRevendaModulo.GetParametrosParaCalculoCodigoTributacao(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                        dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda
                    );
                SisLogSingleton.GravarLogAsync(new SisLogBaseModel
                {
                    Descricao = $"SPPS.ALS: parâmetros revenda: " + JsonConvert.SerializeObject(new
                    {
                        dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                        dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                        dadosOperacao.contato,
                        parametrosRevenda
                    }),
                    Processo = DTO.Models.SisLog.EnumListaProcessos.TOMADAORCAMENTO,
                    Operacao = MelveLin.DTO.Enumeradores.Configuracoes.EnumeradorOperacaoRegistroSisLog.Inserir
                }, DTO.Models.SisLog.EnumListaSeveridades.Detalhado);

                // Runs after every parameter set is gathered and before either branch writes
                // anything.
                AutorizacaoDescontoPorItem(dadosOperacao, dbTransaction);

                // A null, zero or negative counter means a new item, and a positive one means an
                // update. For example, null ?? 0 gives 0, so the item is inserted; a counter of 5
                // updates item 5.
                if ((dadosOperacao.dadosDoItem.ContadorItem ?? 0) <= 0)
                {
                    // CriaRegistro allocates the new item index through
                    // CalculaIndiceItemParaInsert.
                    var registro = CriaRegistro(dadosOperacao, numeroDeOrdem, usaRentabilidadeReal, dbTransaction, parametrosImposto, parametrosCliente, parametrosRevenda);

                    var calculaStPeca = CalculaStPeca(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                        dadosOperacao.dadosDoItem.ItemEstoque, parametrosImposto.CategoriaPecaSubstituicaoTributaria,
                        dbTransaction);

                    bool campoICMSRetido = false;
                    // Quotes (CodigoOperacoesPecas.BalcaoPecasCotacao) skip the retained-ICMS check, so campoICMSRetido
                    // stays false and only the other two conditions can trigger the fiscal-code
                    // check in ValidaTributacao.
                    if (dadosOperacao.dadosOrigem.configuracaoOrigem.CodigoOrigem != (int)CodigoOperacoesPecas.BalcaoPecasCotacao)
                        campoICMSRetido = CampoICMSRetido(parametrosImposto.BaseCalculoIcmsRetido, parametrosImposto.CodigoCliente, dbTransaction);

                    var calculaSTOPPeca = ObterCalculaSTOPPeca(
                        dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                        dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                        dadosOperacao.dadosDoItem.ItemEstoque,
                        parametrosImposto.BaseCalculoIcmsRetido,
                        parametrosImposto.CodigoCliente,
                        dbTransaction
                        );

                    // Runs after the record is built but before GravaRegistroPecaSelecionada, so a
                    // missing fiscal operation throws before this branch writes the item.
                    ValidaTributacao(dadosOperacao, dbTransaction, usaMaisDeUmaTributacao, parametrosImposto, calculaStPeca, campoICMSRetido, calculaSTOPPeca);

                    GravaRegistroPecaSelecionada(registro, dataProcessamento, dadosOperacao.contato, dbTransaction);

                    // The counter returned to the caller is the newly allocated index carried by
                    // the saved record.
                    retorno.ContadorItem = registro.ContadorItem;
                    // Associated items are read through a new SelPecaPaiModulo, and dbTransaction
                    // is not passed to this call.
                    retorno.ItensAssociados = new SelPecaPaiModulo().ObtemItensAssociados(new SelPecaFiltroOutrasInformacoesModel
                    {
                        CodigoEstoque = dadosOperacao.dadosDoItem.ItemEstoque,
                        CodigoOrigem = dadosOperacao.dadosOrigem.configuracaoOrigem.CodigoOrigem,
                        Empresa = dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                        Revenda = dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                        Usuario = dadosOperacao.dadosOrigem.configuracaoOrigem.Usuario,
                        Valorizacao = dadosOperacao.valorizacao
                    });
                }
                else
                {
                    const bool atualizaQuantidade = true;
                    // Unlike the insert path, the existing counter is reused and
                    // atualizaQuantidade is passed as true.
                    var registro = PreencheDadosDoRegistro(dadosOperacao.dadosDoItem, dadosOperacao.dadosOrigem, numeroDeOrdem, dadosOperacao.dadosDoItem.ContadorItem.Value, parametrosImposto, parametrosRevenda, parametrosCliente, atualizaQuantidade, false, dbTransaction);
                    // The two-taxation quantity is changed before the selection record itself; the
                    // quantity is converted to decimal for that call.
                    new PecPecaDuasTributacoesModulo().AlteraQuantidadeItemBalcaoAjustePecPecaDuasTributacoes(registro.Empresa, registro.Revenda, dadosOperacao.contato, registro.ItemEstoque,
                        registro.ContadorItem, Convert.ToDecimal(dadosOperacao.dadosDoItem.Quantidade));
                    AtualizaRegistroPecaSelecionada(registro, dataProcessamento, dbTransaction);
                    // Copies the record's taxes into the discount details so the GravarItem call
                    // below works with them.
                    dadosOperacao.detalhesDesconto.impostos = registro.Impostos;

                    // Only origins that are none of autoshop attendance, workshop attendance or
                    // no-contact processes reach GravarItem, and this happens only on updates.
                    if (!SelPecaPaiOrigemModulo.TestaOrigem(dadosOperacao.dadosOrigem.configuracaoOrigem).AtendimentoAutoshop()
                        && !SelPecaPaiOrigemModulo.TestaOrigem(dadosOperacao.dadosOrigem.configuracaoOrigem).AtendimentoOficina()
                        && !SelPecaPaiOrigemModulo.TestaOrigem(dadosOperacao.dadosOrigem.configuracaoOrigem).ProcessoSemContato())
                    {
                        const bool incluiMenu = false;
                        const bool CalcularMargemML = true;
                        new AtendimentoBalcaoModulo(beltaroPromoMotorAlteraOpcaoModulo).GravarItem(dadosOperacao, incluiMenu, CalcularMargemML);
                    }

                    retorno.ContadorItem = registro.ContadorItem;
                }

                return retorno;
            }
        }

        /// <summary>
        /// Validation runs when any of three cases holds: retained ICMS, part ST and a
        /// retained-ICMS base other than 'N' are all present; the STOP calculation applies; or the
        /// consumer is 'F' with a transaction type set and retained ICMS. If none holds, the method
        /// returns without doing anything.
        /// </summary>
        private void ValidaTributacao(SelPecaPaiInsereNaSelecaoModel dadosOperacao, DbTransaction? dbTransaction, bool usaMaisDeUmaTributacao, ParametrosParaCalculoDeImpostosModel parametrosImposto, bool calculaStPeca, bool campoICMSRetido, bool calculaSTOPPeca)
        {
            // Valida se tem codigo fiscal
            if ((campoICMSRetido && calculaStPeca && parametrosImposto.BaseCalculoIcmsRetido != 'N')
                || calculaSTOPPeca
                || (ConsumidorPessoaFisicaJuridica(parametrosImposto.CodigoCliente, dbTransaction) == 'F' && (!string.IsNullOrEmpty(dadosOperacao.dadosOrigem.parametrosSelecao.TipoTransacao)) && campoICMSRetido))
            {
                // Needs a contact, because .Value on a null contato throws
                // InvalidOperationException.
                var indPres = AchaIndicadorDePresenca(
                                dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                                dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                                dadosOperacao.contato.Value,
                                dbTransaction
                            );

                int codigoTributacao = -1;
                // The entry-note tax code is used only when multi-taxation is on, an entry note
                // exists and its code is above 0. Otherwise the gratuity code is used when IndTot
                // is set and that code is 0 or more; failing that, the regular exit code applies.
                // For example, IndTot true with a gratuity code of -1 falls back to
                // ObtemCodigoTributacaoSaida.
                if (usaMaisDeUmaTributacao &&
                    dadosOperacao.ItemNotaEntrada is object && dadosOperacao.ItemNotaEntrada.CodigoTributacaoItem > 0)
                {
                    codigoTributacao = dadosOperacao.ItemNotaEntrada.CodigoTributacaoItem;
                }
                else
                {
                    int codigoTributacaoSaidaGratuidade = ObtemCodigoTributacaoSaidaGratuidade(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa, dadosOperacao.dadosDoItem.ItemEstoque);
                    codigoTributacao = (dadosOperacao.dadosDoItem.IndTot &&
                        codigoTributacaoSaidaGratuidade >= 0) ? codigoTributacaoSaidaGratuidade :
                        ObtemCodigoTributacaoSaida(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa, dadosOperacao.dadosDoItem.ItemEstoque);
                }

                // The dealership's state is one of the inputs to the fiscal-operation lookup.
                var uf = GerRevendaModulo.GetUF(
                        dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                        dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda
                    );

                var cfop = Geral.Modulos.GerRetornaCodigoFiscalDeOperacao.RetornaCFO(
                    dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                    dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                    uf,
                    dadosOperacao.dadosOrigem.parametrosSelecao.TipoTransacao,
                    parametrosImposto.CodigoCliente,
                    codigoTributacao,
                    "P",
                    "",
                    ObtemPosicaoFiscal(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa, dadosOperacao.dadosDoItem.ItemEstoque),
                    indPres);

                // Only a negative result counts as not found; 0 and above are accepted. The
                // exception uses the warning status code.
                if (cfop < 0)
                    throw new BeltaroException("Não foram encontradas operações fiscais para esta situação. \r\n\r\nA referência deve ser cadastrada em [Faturamento - Cadastros - Referência Código Fiscal Operação] ou [Faturamento - Cadastros - Ref. NCM x Cód. Trib x CFOP].", "", null, CodigoStatusWarning);
            }
        }

        /// <summary>
        /// Both branches allocate the item index the same way and pass the caller's transaction.
        /// They differ only in the ninth argument to PreencheDadosDoRegistro and in the discount
        /// truncation done afterwards.
        /// </summary>
        private SelPecaPaiSelectionModel CriaRegistro(SelPecaPaiInsereNaSelecaoModel dadosOperacao, int numeroDeOrdem, bool usaRentabilidadeReal, DbTransaction? dbTransaction, ParametrosParaCalculoDeImpostosModel parametrosImposto, ParametrosClienteParaCodigoTributacaoModel parametrosCliente, ParametrosRevendaParaCalculoCodigoTributacaoModel parametrosRevenda)
        {
            SelPecaPaiSelectionModel registro;

            if (usaRentabilidadeReal)
            {
                // The real-profitability path passes the caller's transaction to PreencheDadosDoRegistro,
                // then truncates the discount to 2 decimals. For example, 12.3456 becomes 12.34
                // with no rounding up.
                registro = PreencheDadosDoRegistro(dadosOperacao.dadosDoItem, dadosOperacao.dadosOrigem, numeroDeOrdem, CalculaIndiceItemParaInsert(dadosOperacao.dadosOrigem, numeroDeOrdem, dbTransaction), parametrosImposto, parametrosRevenda, parametrosCliente, false, true, dbTransaction);
                dadosOperacao.dadosDoItem.Desconto = dadosOperacao.dadosDoItem.Desconto.Trunca(2);
            }
            else
                registro = PreencheDadosDoRegistro(dadosOperacao.dadosDoItem, dadosOperacao.dadosOrigem, numeroDeOrdem, CalculaIndiceItemParaInsert(dadosOperacao.dadosOrigem, numeroDeOrdem, dbTransaction), parametrosImposto, parametrosRevenda, parametrosCliente, false, false, dbTransaction);

            return registro;
        }

        /// <summary>
        /// Checks run in a fixed order. The quantity may first be replaced, either by the entry
        /// note's used quantity or by the bi-taxation adjustment. A negative quantity then throws,
        /// a zero becomes 1, and gratuity is validated last on the final quantity.
        /// </summary>
        private SelPecaPaiInsereNaSelecaoModel ValidacoesSelecao(SelPecaPaiInsereNaSelecaoModel dadosOperacao, bool usaMaisDeUmaTributacao)
        {
            // Applies only to items not yet saved, meaning a counter of null or 0. With
            // multi-taxation on and a used quantity of, say, 3 on the entry note, the requested
            // quantity becomes 3.
            if (usaMaisDeUmaTributacao
            && (dadosOperacao.dadosDoItem.ContadorItem == null
                || dadosOperacao.dadosDoItem.ContadorItem == 0)
            && dadosOperacao.ItemNotaEntrada is object && dadosOperacao.ItemNotaEntrada.QuantidadeUtilizada > 0)
                dadosOperacao.dadosDoItem.Quantidade = dadosOperacao.ItemNotaEntrada.QuantidadeUtilizada;

            // A null counter compares as false here, so only saved items with a positive counter
            // go through the bi-taxation permission check.
            if (usaMaisDeUmaTributacao
            && dadosOperacao.dadosDoItem.ContadorItem > 0)
            {
                var msg =
                    new PecPecaDuasTributacoesModulo().PermiteAlterarQuantidadeItemBiTributacao(
                        new PecPecaBalcaoChaveModel
                        {
                            Empresa = dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                            Revenda = dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                            AtendeBalcao = dadosOperacao.contato,
                            ItemEstoque = dadosOperacao.dadosDoItem.ItemEstoque,
                            Ordem = dadosOperacao.dadosDoItem.ContadorItem,
                            CodigoOrigem = dadosOperacao.dadosOrigem.configuracaoOrigem.CodigoOrigem
                        });
                // An empty message means the change is allowed; any other text is raised as a
                // warning exception.
                if (msg != "")
                    throw new BeltaroException(msg, "", null, CodigoStatusWarning);

                dadosOperacao = ValidaAlteracaoQuantidadeBiTributacao(dadosOperacao);
            }

            // This check sees the quantity after any replacement above. For example, -2 throws,
            // while 0 passes and is changed to 1 by the next step.
            if (dadosOperacao.dadosDoItem.Quantidade < 0)
                throw new BeltaroException("Quantidade deve ser maior que zero!", "", null, CodigoStatusWarning);

            if (dadosOperacao.dadosDoItem.Quantidade.Equals(0))
                dadosOperacao.dadosDoItem.Quantidade = 1;

            // Gratuity items are validated here with a null second argument, after the quantity
            // has been normalized.
            if (dadosOperacao.dadosDoItem.IndTot)
            {
                ValidaGratuidade(dadosOperacao, null);
            }

            return dadosOperacao;
        }
    }
}
