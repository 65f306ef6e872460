/*
 * Holds two steps of the vehicle receipt: the ICMS base check of one vehicle and the fixed
 * sequence of receipt validations. BuscaBaseICMS compares the ICMS base percentage implied by the
 * invoice with the taxation register. When they differ, it asks the user through BeltaroException
 * dialogs whether to go on. The answer returns on a later call in
 * request.PerguntaLocalizaTributacao, which selects the branch taken.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;

namespace MelveLin.Application.Veiculos
{
    public partial class VeiApplicationRecebimentoVeiculosModulo
    {
        private void BuscaBaseICMS(ConfirmarRecebimentoveiculosRequest request,
                                             VeiculosNota veiculo,
                                             OperacaoRecebimentoVeiculoModel infoOperacao,
                                             VeiParametroGeralModel parametrosRevenda)
        {
            decimal cemPorcento = 100;

            // The check runs only when the dealership parameter ConsisteBaseIcms is 'S' and the
            // operation's transaction type is "E"; otherwise the vehicle is left as is.
            if (parametrosRevenda.ConsisteBaseIcms == 'S' && infoOperacao.TipoTransacao == "E")
            {
                int codigoTributacao = FuncoesGerais.RetornaCodTributacao(request.Empresa, request.Revenda,
                                                                          infoOperacao.TipoTransacao, veiculo.TributaVeiculo,
                                                                          request.InformacoesNotaEVeiculos.Fornecedor == null ?
                                                                          0 : request.InformacoesNotaEVeiculos.Fornecedor.Value);

                var listaTributacao = new GerCodigoTributacaoModulo().ObterListaGerCodigoTributacao(request.Empresa);

                decimal? baseIcmsCalculado, baseIcmsCadastro;
                List<GerCodigoTributacaoModel> listaTributacaoPorIcmsCalculado;

                // The base as a percentage of the purchase value is 100 - 100*(purchase -
                // base)/purchase, that is 100*base/purchase. For example, a purchase of 50000 with
                // a base of 20000 gives 100 - 100*30000/50000 = 40.
                baseIcmsCalculado = cemPorcento - ((cemPorcento * (veiculo.ValCompraVeiculo - request.InformacoesNotaEVeiculos.BaseIcms)) / veiculo.ValCompraVeiculo);
                baseIcmsCalculado = CNPUtils.RoundToCNPDecimal((decimal)baseIcmsCalculado, -6);
                // The registered base is taken from the first row of the company's taxation list.
                baseIcmsCadastro = (decimal)listaTributacao[0].BaseICM;

                // The lookup uses the calculated base cut to an integer by the cast, so 40.75
                // searches with 40.
                listaTributacaoPorIcmsCalculado = new GerCodigoTributacaoModulo().ObterListaGerCodigoTributacao(request.Empresa, (int)baseIcmsCalculado.Value);

                // Nothing changes and no question is asked when the calculated base equals the
                // registered one.
                if (baseIcmsCalculado != listaTributacao[0].BaseICM)
                {
                    if (listaTributacaoPorIcmsCalculado != null)
                    {
                        // With no answer yet, the question is raised as a BeltaroException with
                        // code 208 and a yes/no dialog. The request has to come back with
                        // PerguntaLocalizaTributacao set.
                        if (string.IsNullOrEmpty(request.PerguntaLocalizaTributacao))
                        {
                            string msg = $"O valor base da tributação do veículo é {baseIcmsCadastro} " +
                            $"e o valor calculado é {baseIcmsCalculado}. Não foi localizado um cadastro de tributação com a base calculada " +
                            "cadastrada. Confirma a entrada do veículo com os dados selecionados?";

                            throw new BeltaroException(
                                "Operação necessita de confirmação",
                                "",
                                new StackTrace(),
                                208,
                                "",
                                ConfiguracoesComunsDeDialogo.PerguntaSimNao(msg)
                            );
                        }
                        else if (request.PerguntaLocalizaTributacao == "S")
                        {
                            // On 'S' the vehicle and its options both take the first taxation code
                            // found for the calculated base, and the check ends. Any other answer
                            // falls through and changes nothing.
                            veiculo.TributaVeiculo = listaTributacaoPorIcmsCalculado[0].CodigoTributacao;
                            veiculo.TributaOpcionaisVeiculo = listaTributacaoPorIcmsCalculado[0].CodigoTributacao;
                            return;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(request.PerguntaLocalizaTributacao))
                        {
                            string msg = $"O valor base da tributação do veículo é {baseIcmsCadastro} " +
                            $"e o valor calculado é {baseIcmsCalculado}. Não foi localizado um cadastro de tributação com a base calculada " +
                            "cadastrada. Confirma a entrada do veículo com os dados selecionados?";

                            throw new BeltaroException(
                                "Operação necessita de confirmação",
                                "",
                                new StackTrace(),
                                208,
                                "",
                                ConfiguracoesComunsDeDialogo.PerguntaSimNao(msg)
                            );
                        }
                        else if (request.PerguntaLocalizaTributacao == "N")
                        {
                            // Without a register for the calculated base, 'N' aborts with 412. Any
                            // other answer lets the receipt go on with the taxation already
                            // selected.
                            throw new BeltaroException(
                                "Operação abortada! Não foi confirmada a entrada do Veículo.",
                                new StackTrace(),
                                412
                            );
                        }
                    }
                }
            }
        }

        private void ValidarProcessoRecebimentoVeiculos(ConfirmarRecebimentoveiculosRequest request, OperacaoRecebimentoVeiculoModel infoOperacao, VeiParametroGeralModel parametrosRevenda)
        {
            // The checks run in this order; an exception from any of them stops the later ones and
            // the whole confirmation.
            ValidarLotacaoVeiculos(request, parametrosRevenda);
            ValidarEmpresaRevendaVeiculos(request);
            ValidarContato(request);
            ValidarNotaFiscal(request);
            ValidarDadosAdicionaisVeiculos(request, infoOperacao, parametrosRevenda);
            ValidarJustificativaParaNotaestorno(request);
        }
    }
}
