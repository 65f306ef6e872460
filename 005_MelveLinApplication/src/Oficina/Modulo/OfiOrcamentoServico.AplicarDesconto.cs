/*
 * Checks and applies item-level discounts on parts and labor lines of a workshop budget, and saves
 * a budget with its overall discounts. AplicarDescontoPeca and AplicarDescontoServico load one
 * requested line, derive the discount percent from an amount or the reverse, and pass the percent
 * to AplicarDescontoItem. AplicarDescontoItem rejects invalid discounts, asks for confirmation or
 * records an approval request when a limit is exceeded, and may replace the percent with an
 * approved one. The line is then saved with type "I". GravarOrcamento runs SimularDesconto, copies
 * its discounts and totals into the request and the saved result, then syncs parts and services
 * through one shared budget module.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using System.Web;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado;
using MelveLin.Oficina.Modulo;
using System.Data.Common;
using MelveLin.Utils.Extensions;
using MelveLin.Utils;
using MelveLin.Faturamento.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Application.VEP.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class OfiOrcamentoServico : BaseModulo, IOfiOrcamentoServico
    {
        #region AplicarDescontoItem
        /// <summary>
        /// Returns true or throws; it never returns false. pTipo "P" means a part and "S" a labor
        /// service. pPercentualDesconto is passed by ref and changes only when SolicitacaoAprovada
        /// succeeds and an approval record is found.
        /// </summary>
        private bool AplicarDescontoItem(
           string pTipo, int pEmpresa, int pRevenda, long pContato, int pOrcamento,
           int? pUsuarioAprovador, bool pPermiteDesconto, bool? pUtilizaDescontoAprovadoMaior, int pCodigo, ref decimal pPercentualDesconto, decimal pValUnitario, bool usaMelveLinOrcamento = false)
        {
            var _modAprovacaoModulo = new GerAprovacaoModulo();
            var _pecItemEstoqueModulo = new PecItemEstoqueModulo();
            // The current user is the requester in the approval record and the subject of both the
            // part discount analysis and the labor discount limit.
            int _usuario = Convert.ToInt32(ContextRequest.ContextUser());
            // The customer found here drives both the customer minimum discount and the part
            // discount analysis.
            int _nroCadastro = new OfiAtendimentoModulo().ObterClienteEmissaoNotaFiscal(pEmpresa, pRevenda, pContato);
            // The same function code 3 goes into the approval record, SolicitacaoAprovada, the
            // confirmation dialog and ObterAprovacao, so these lookups must keep matching.
            int _funcao = 3;
            // For parts this is overwritten by the analysis result. For services it stays -1, so
            // the part-only code checks below never match.
            int _permiteDescItem = -1;
            Int64 _nroSolicitacaoAprovacao = -1;
            // A part percent at or below this customer discount needs no approval, unless the item
            // would sell below cost.
            decimal _descontoMinimoCliente = new FatClienteModulo().ObterDescontoCliente(_nroCadastro);
            // A service percent above this user maximum sends the line down the approval path.
            double _percentualDescontoUsuario = UsuariosModulo.MaximoPercentualDescontoMoUsuario(_usuario);
            bool _aprovacaoSolicitacao = false;
            bool _aplicarDesconto = false;
            bool pIsPeca = pTipo == "P";
            string messageOut = string.Empty;
            // The requested percent goes into the parts field or the labor (Mo) field, depending
            // on pTipo, and the other field stays 0. This model is saved only when an approval
            // request is recorded.
            var _ret = new GerAprovacaoOrcamentoModel
            {
                Empresa = pEmpresa,
                Revenda = pRevenda,
                NumeroSolicitacaoAprovacao = -1,
                Contato = pContato,
                Funcao = _funcao,
                TipoOperacao = 'O',
                UsuarioSolicitante = _usuario,
                UsuarioAprovador = pUsuarioAprovador,
                PercentualSolicitado = pIsPeca ? (double?)pPercentualDesconto : 0,
                PercentualAprovado = 0,
                ValorSolicitado = 0,
                ValorAprovado = 0,
                PercentualSolicitadoMo = !pIsPeca ? (double?)pPercentualDesconto : 0,
                PercentualAprovadoMo = 0,
                ValorSolicitadoMo = 0,
                ValorAprovadoMo = 0,
                ObservacaoVolta = ""
            };

            // A budget number of 0 is stored as null in the approval request.
            if (pOrcamento == 0)
                _ret.NroOrcamento = null;
            else
                _ret.NroOrcamento = pOrcamento;

            // Only "S" and "P" are accepted. Any other type reaches the default branch and throws.
            switch (pTipo)
            {
                case "S":
                case "P":
                    if (pPermiteDesconto)
                    {
                        // Only exactly 100 is rejected here. No upper bound above 100 is checked
                        // in this method.
                        if (pPercentualDesconto == 100M)
                            throw new BeltaroException("[Erro 2945] Percentual de desconto não pode ser de 100%.");

                        if (pTipo == "P")
                        {
                            var pecModulo = new PecAnalisaDescontoIndividual();
                            // The codes used below, going by the messages, are: 1 for over the
                            // group or economic lot limit, 2 for over the user limit, 3 for below
                            // cost, and 4 for item not found.
                            _permiteDescItem = pecModulo.AnalisaDescontoIndividual(pEmpresa, pRevenda,
                                _usuario, AtendimentoBalcaoModulo.GetDepartamentoSelecionado(pEmpresa, pRevenda, pContato).Departamento, pCodigo,
                                Convert.ToDouble(pPercentualDesconto), pValUnitario, false, _nroCadastro, 0, "", 0M);

                            // Example: customer discount 5 and request 4 with code 2 gives code 0,
                            // so no approval is needed. A request of 4 with code 3 goes to the
                            // else branch and throws [Erro 2035], so the below-cost rule wins over
                            // the customer discount.
                            if (pPercentualDesconto <= _descontoMinimoCliente && _permiteDescItem != 3)
                                _permiteDescItem = 0;
                            else
                            {
                                if (_permiteDescItem == 4)
                                    throw new BeltaroParametrosRequestInvalidos(string.Format("[Erro 2034] Item do Estoque não encontrado ou removido. Item: [{0}].", _pecItemEstoqueModulo.ObtemItemEstoquePub(pEmpresa, pCodigo)));

                                if (_permiteDescItem == 3)
                                    throw new Exception(string.Format("[Erro 2035] Desconto pretendido ocasiona preço final MENOR que preço de custo. Item: [{0}].",
                                                                   _pecItemEstoqueModulo.ObtemItemEstoquePub(pEmpresa, pCodigo)));
                            }
                        }

                        // && binds before ||, so the test is a part with code 1 or 2, or a service
                        // over the user limit. Example: with a user maximum of 10, a 12% service
                        // discount needs approval, while 8% skips this block and keeps the percent
                        // unchanged.
                        if (pIsPeca && _permiteDescItem > 0 && _permiteDescItem <= 2 ||
                            pTipo == "S" && pPercentualDesconto > Convert.ToDecimal(_percentualDescontoUsuario))
                        {
                            // A true result sets _aplicarDesconto. False with
                            // _aprovacaoSolicitacao false leads to confirmation or a request.
                            // False with _aprovacaoSolicitacao true throws a 412 carrying
                            // messageOut.
                            if (!_modAprovacaoModulo.SolicitacaoAprovada(
                                    pEmpresa, pRevenda, pContato, _funcao, _usuario,
                                    ref _aprovacaoSolicitacao, 0M, 0M, pIsPeca ? pPercentualDesconto : 0M,
                                    !pIsPeca ? pPercentualDesconto : 0M, true, ref messageOut, usaMelveLinOrcamento: usaMelveLinOrcamento))
                            {
                                // Descontos requere confirmação, mas é permitido.
                                if (!_aprovacaoSolicitacao)
                                {
                                    // Only codes 1 and 2 can reach here for parts, because the
                                    // entry condition requires them.
                                    if (pIsPeca)
                                    {
                                        switch (_permiteDescItem)
                                        {

                                            case 1:
                                                _ret.ObservacaoIda =
                                                    string.Format("Desconto de {0}% é MAIOR que o desconto permitido para o grupo do Item.",
                                                    pPercentualDesconto.ToString("N2"));
                                                messageOut =
                                                    string.Format("Desconto para Item [{0}]" + "\r\n" + "Ultrapassa limite do Grupo de Desconto/Lote Econômico!" + "\r\n" + "Solicitar autorização?",
                                                                  _pecItemEstoqueModulo.ObtemItemEstoquePub(pEmpresa, pCodigo));
                                                break;
                                            case 2:
                                                _ret.ObservacaoIda =
                                                    string.Format("Desconto de {0}% é MAIOR que o desconto permitido este usuário.",
                                                    pPercentualDesconto.ToString("N2"));
                                                messageOut = string.Format("Desconto para Item [{0}]" + "\r\n" + "Ultrapassa limite de Desconto do Usuário!" + "\r\n" + "Solicitar autorização?",
                                                                           _pecItemEstoqueModulo.ObtemItemEstoquePub(pEmpresa, pCodigo));
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        _ret.ObservacaoIda =
                                            string.Format("Desconto de {0}% é MAIOR que o desconto permitido este usuário.",
                                            pPercentualDesconto.ToString("N2"));
                                        messageOut = string.Format("Desconto para Item [{0}]" + "\r\n" + "Ultrapassa limite de Desconto do Usuário!" + "\r\n" + "Solicitar autorização?",
                                                                   new OfiServicoModulo().BuscaMaoDeObra(pEmpresa, pCodigo));
                                    }

                                    // With no approver given, a 208 exception carrying a yes/no
                                    // question built from messageOut is thrown, and the percent is
                                    // not applied in this call.
                                    if (!pUsuarioAprovador.HasValue)
                                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", (object)ConfiguracoesComunsDeDialogo.PerguntaSimNao(messageOut, _funcao, null));

                                    // This clears the question text set above, so only text
                                    // written by GravaSolicitacaoAprovacaoOrcamento decides
                                    // whether the next check throws.
                                    messageOut = null;
                                    _nroSolicitacaoAprovacao = GerAprovacaoModulo.GravaSolicitacaoAprovacaoOrcamento(_ret, ref messageOut);

                                    // The message is used as a format string with the new request
                                    // number as {0}. With no message, the method returns true with
                                    // the percent unchanged.
                                    if (!string.IsNullOrWhiteSpace(messageOut))
                                        throw new BeltaroException(string.Format(messageOut, _nroSolicitacaoAprovacao), null, 412);
                                }
                                else//Não é permitido desconto.
                                    throw new BeltaroException(messageOut, null, 412);
                            }
                            else
                                _aplicarDesconto = true;
                        }

                        // This is true only after SolicitacaoAprovada returned true.
                        if (_aplicarDesconto)
                        {
                            GerAprovacaoModel _aprovacao;
                            if (pIsPeca)
                            {
                                // Parts look up the approval by the parts percent and leave the
                                // labor argument null.
                                _aprovacao = _modAprovacaoModulo.ObterAprovacao(pEmpresa, pRevenda, pContato, _funcao, pPercentualDesconto, null, null, null, true);
                                if (_aprovacao != null)
                                {
                                    // When the flag is null, VerificaValorSolicitadoAprovado
                                    // decides with "P". When true, the approved percent replaces
                                    // the request, with null read as 0. When false, the percent
                                    // becomes 0. If no approval is found, the request is kept.
                                    if (!pUtilizaDescontoAprovadoMaior.HasValue)
                                        _modAprovacaoModulo.VerificaValorSolicitadoAprovado(_aprovacao, "P");
                                    else if (pUtilizaDescontoAprovadoMaior.Value)
                                        pPercentualDesconto = (decimal)_aprovacao.PercentualAprovado.GetValueOrDefault(0);
                                    else
                                        pPercentualDesconto = 0;
                                }
                            }
                            else
                            {
                                // Services look up the approval by the labor percent and read
                                // PercentualAprovadoMo instead.
                                _aprovacao = _modAprovacaoModulo.ObterAprovacao(pEmpresa, pRevenda, pContato, _funcao, null, pPercentualDesconto, null, null, true);
                                if (_aprovacao != null)
                                {
                                    if (!pUtilizaDescontoAprovadoMaior.HasValue)
                                        _modAprovacaoModulo.VerificaValorSolicitadoAprovado(_aprovacao, "S");
                                    else if (pUtilizaDescontoAprovadoMaior.Value)
                                        pPercentualDesconto = (decimal)_aprovacao.PercentualAprovadoMo.GetValueOrDefault(0);
                                    else
                                        pPercentualDesconto = 0;
                                }
                            }
                        }
                    }
                    else
                        throw new Exception("Não é permitido desconto para este item. Verifique a opção [Desconto/Acréscimo (326)] em Peças - Cadastros - Itens.");
                    break;
                default:
                    throw new Exception("Tipo do item inválido.");
            }
            // Every path that does not throw ends here, so the callers' if blocks always run after
            // a successful check.
            return true;
        }
        #endregion

        /// <summary>
        /// Turns the request's percent or amount into a checked percent on a single solicited part
        /// line and saves it. A request with neither value clears the discount instead.
        /// </summary>
        public void AplicarDescontoPeca(AplicarDescontoPecaModel peca)
        {
            decimal _valorPecaItem = 0;
            decimal pPercDesconto = 0;
            bool flgPeca = true;
            var ofiPecaModulo = new OfiPecaSolicitadaModulo();
            // The line is fetched by solicitation and launch number, and only the first result is
            // used.
            var listaPecas = ofiPecaModulo.ObterOfiPecaSolicitadaPorOrcamento(peca.Empresa, peca.Revenda, peca.Contato, null, null, peca.NroSolicitacao, peca.NroLancamento);
            var _pecKitModulo = new PecKitModulo();
            var _promcCliente = new PromocoesClienteModulo();
            var ofiItemModulo = new OfiPecaSolicitadaModulo();
            var itens = listaPecas[0];

            // The base value is the adjusted price when it is nonzero, otherwise the unit price,
            // times quantity. Example: unit 50, quantity 4 and no adjusted price give 200; an
            // adjusted price of 45 gives 180.
            if (itens.ValAjustado.GetValueOrDefault(decimal.Zero) == decimal.Zero)
                _valorPecaItem = itens.ValUnitario.Value * itens.Quantidade.Value;
            else
                _valorPecaItem = itens.ValAjustado.Value * itens.Quantidade.Value;

            // The percent takes precedence over the amount. Example on a base of 200: 10% sets the
            // amount to 20, while a percent of 0 with an amount of 30 sets the percent to 15.
            if (peca.PercentualDesconto > 0M)
            {
                peca.ValorDesconto = _valorPecaItem * peca.PercentualDesconto / 100;
            }
            else if (peca.ValorDesconto > 0M)
            {
                peca.PercentualDesconto = peca.ValorDesconto * 100 / _valorPecaItem;
            }
            else
            {
                // With neither value positive, the line is saved with no discount and type "N",
                // and validation is skipped.
                itens.PerDesconto = 0;
                itens.ValDesconto = 0;
                itens.TipoDesconto = "N";
                ofiItemModulo.AlteraValoresDesconto(itens);
                flgPeca = false;
            }

            if (flgPeca)
            {
                // Permission is recomputed and stored on the line before validation. It uses the
                // order's service type, the kit, ACRESCIMO_DESCONTO (blank when null) and whether
                // the user has function permission 55.
                itens.PermiteDesconto = VerificaPermissaoDesconto(ref _pecKitModulo, ref _promcCliente,
                                                                                     peca.Empresa, peca.Revenda
                                                                                   , itens.ItemEstoque.Value
                                                                                   , new OfiSolicitacaoModulo().ObterTipoServicoOs(peca.Empresa, peca.Revenda, peca.Contato, peca.NroSolicitacao)
                                                                                   , itens.Kit, itens.ACRESCIMO_DESCONTO.GetValueOrDefault(' '), null
                                                                                   , FuncoesGerais.PermissaoFuncao(Convert.ToInt32(ContextRequest.ContextUser()), 55)
                                                                                );
                pPercDesconto = peca.PercentualDesconto;
                // usaMelveLinOrcamento is not passed here, so it takes its default of false.
                if (AplicarDescontoItem("P", peca.Empresa, peca.Revenda, peca.Contato, peca.Orcamento, peca.UsuarioAprovador,
                                                     itens.PermiteDesconto, peca.UtilizaDescontoAprovadoMaior, itens.ItemEstoque.Value, ref pPercDesconto, itens.ValUnitario.GetValueOrDefault(decimal.Zero)))
                {
                    itens.PerDesconto = pPercDesconto;
                    // The amount is recomputed from the final percent, so the request's
                    // ValorDesconto is not saved. Example: an approved 8% on 200 stores 16.
                    itens.ValDesconto = _valorPecaItem * pPercDesconto / 100;
                    itens.TipoDesconto = "I";
                    ofiItemModulo.AlteraValoresDesconto(itens);
                }
            }
        }

        /// <summary>
        /// Labor counterpart of AplicarDescontoPeca. The service line stores doubles, so values are
        /// cast between double and decimal.
        /// </summary>
        public void AplicarDescontoServico(AplicarDescontoServicoModel servico)
        {
            decimal _valorPecaItem = 0;
            decimal pPercDesconto = 0;
            var flgServico = true;
            var ofiServicoModulo = new OfiServicoSolicitadoModulo();
            var listaServicos = ofiServicoModulo.ObterOfiServicoSolicitadoPorOrcamento(servico.Empresa, servico.Revenda, servico.Contato, null, null, servico.NroSolicitacao, servico.NroLancamento);
            var _pecKitModulo = new PecKitModulo();
            var _promcCliente = new PromocoesClienteModulo();
            var ofiItemModulo = new OfiServicoSolicitadoModulo();
            var itens = listaServicos[0];

            // The adjusted value is a double, so it is compared to zero through IsEqual with a
            // tolerance of 0.000001 rather than with ==.
            if (itens.ValAjustado.GetValueOrDefault(0).IsEqual(0, 0.000001f))
                _valorPecaItem = (decimal)(itens.ValUnitario.Value * itens.Quantidade);
            else
                _valorPecaItem = (decimal)(itens.ValAjustado.Value * itens.Quantidade);

            // The rules match the part method: the percent wins, the amount yields a percent, and
            // with neither value the line is reset with type 'N'.
            if (servico.PercentualDesconto > 0M)
            {
                servico.ValorDesconto = _valorPecaItem * servico.PercentualDesconto / 100;
            }
            else if (servico.ValorDesconto > 0M)
            {
                servico.PercentualDesconto = servico.ValorDesconto * 100 / _valorPecaItem;
            }
            else
            {
                itens.PerDesconto = 0;
                itens.ValDesconto = 0;
                itens.TipoDesconto = 'N';
                ofiItemModulo.AlteraValoresDesconto(itens);
                flgServico = false;
            }

            if (flgServico)
            {
                // This overload takes only the company, the kit, the ACRESCIMO_DESCONTO value and
                // a flag that is true when that value is 'D' or 'S'.
                itens.PermiteDesconto = VerificaPermissaoDesconto(ref _pecKitModulo, servico.Empresa,
                                                                                     itens.Kit,
                                                                                     itens.ACRESCIMO_DESCONTO.GetValueOrDefault(' '), (itens.ACRESCIMO_DESCONTO == 'D' || itens.ACRESCIMO_DESCONTO == 'S')
                                                                                );
                pPercDesconto = servico.PercentualDesconto;
                // The line's service code is passed as pCodigo, which feeds the labor lookup in
                // the confirmation message.
                if (AplicarDescontoItem("S", servico.Empresa, servico.Revenda, servico.Contato, servico.Orcamento, servico.UsuarioAprovador,
                                                       itens.PermiteDesconto, servico.UtilizaDescontoAprovadoMaior, itens.Servico, ref pPercDesconto, (decimal)itens.ValUnitario.GetValueOrDefault(0)))
                {
                    // The final percent and its amount are cast back to double for the service
                    // line's fields.
                    itens.PerDesconto = (double)pPercDesconto;
                    itens.ValDesconto = (double)(_valorPecaItem * pPercDesconto / 100);
                    itens.TipoDesconto = 'I';
                    ofiItemModulo.AlteraValoresDesconto(itens);
                }
            }
        }

        /// <summary>
        /// Saves the budget after SimularDesconto has settled the overall part and service
        /// discounts, and returns the budget number.
        /// </summary>
        public int GravarOrcamento(GravarOrcamentoRequestModel parametros, bool usaMelveLinOrcamento = false)
        {
            var OfiOrcamentoModulo = new OfiOrcamentoModulo();
            // The solicitation number derived from the parts and services feeds both
            // VerificaReferenciaCruzada and SimularDesconto.
            var NroSolicitacao = OfiOrcamentoModulo.ObterNroSolicitacao(parametros.Pecas, parametros.Servicos);
            VerificaReferenciaCruzada(parametros, NroSolicitacao);

            var parametrosDescontoRequest = new SimularDescontoRequestModel
            {
                Empresa = parametros.Empresa,
                Revenda = parametros.Revenda,
                Contato = parametros.Contato,
                Orcamento = parametros.Orcamento,
                ValorDescontoPecas = parametros.ValorDescontoPeca,
                ValorDescontoServicos = parametros.ValorDescontoServico,
                PercDescontoPecas = parametros.PercentualDescontoPeca,
                PercDescontoServicos = parametros.PercentualDescontoServico,
                UsuarioAprovador = parametros.UsuarioAprovador,
                UtilizaDescontoAprovadoMaiorPecas = parametros.UtilizaDescontoAprovadoMaiorPecas,
                UtilizaDescontoAprovadoMaiorServicos = parametros.UtilizaDescontoAprovadoMaiorServicos
            };

            // The simulation runs before GravaOrcamento, so anything it throws stops the call
            // before the save here. Its results then overwrite the request's percents and values,
            // so the saved discounts are the simulated ones.
            var resultadoSimularDesconto = SimularDesconto(parametrosDescontoRequest, NroSolicitacao, usaMelveLinOrcamento);
            parametros.PercentualDescontoPeca = resultadoSimularDesconto.PercentualDescontoPeca;
            parametros.PercentualDescontoServico = resultadoSimularDesconto.PercentualDescontoServico;
            parametros.ValorDescontoPeca = resultadoSimularDesconto.ValorDescontoPeca;
            parametros.ValorDescontoServico = resultadoSimularDesconto.ValorDescontoServico;

            var orcamento = OfiOrcamentoModulo.GravaOrcamento(parametros, usaMelveLinOrcamento: usaMelveLinOrcamento);
            // Totals are copied onto the returned object after the save, not sent to
            // GravaOrcamento. The sync calls below receive the object with these totals.
            orcamento.TotalPecas = resultadoSimularDesconto.TotalPecas;
            orcamento.TotalServicos = resultadoSimularDesconto.TotalServicos;
            orcamento.TotalBruto = resultadoSimularDesconto.TotalBruto;
            orcamento.ValorPcc = resultadoSimularDesconto.ValorPcc;
            orcamento.ValorIss = resultadoSimularDesconto.ValorIss;
            orcamento.ValorIcmsDesconto = resultadoSimularDesconto.ValorIcmsDesconto;
            orcamento.Total = resultadoSimularDesconto.Total;
            // The same module instance is passed by ref to both syncs, parts first and then
            // services.
            SincronizaPecas(orcamento, ref OfiOrcamentoModulo);
            SincronizaServicos(orcamento, ref OfiOrcamentoModulo);
            // The number comes from the saved object, so a new budget returns its assigned number.
            return orcamento.Orcamento;
        }
    }
}
