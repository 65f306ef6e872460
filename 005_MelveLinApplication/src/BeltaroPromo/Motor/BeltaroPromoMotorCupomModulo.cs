/*
 * Applies or removes a promotion coupon on a customer attendance and recalculates its totals, or
 * reads back the discounts already on it. Applying and removing share one path: check the
 * promotion is active for the company, accept only an empty, "E" or "B" service type, validate the
 * request, fetch promotion options, update the attendance, recompute values by origin or order
 * type, then attach the card amount used. ObterValoresAtendimento only reads and sums existing
 * part and service discounts. All three methods work through the helper modules held in the
 * fields.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Results.BeltaroPromo.Motor;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Linq;

namespace MelveLin.Application.BeltaroPromo.Motor
{
    /// <summary>
    /// Each instance owns its helper modules, so the order-closing module's state is not shared
    /// with other instances.
    /// </summary>
    public class BeltaroPromoMotorCupomModulo : BaseModulo
    {
        #region VARIAVEIS

        /// <summary>
        /// These helpers are built with their parameterless constructors and are not handed the
        /// context given to this class's constructor.
        /// </summary>
        private readonly BeltaroPromoMotorModulo beltaroPromoMotorModulo = new();
        private readonly BeltaroPromoMotorAtualizaAtendimentoModulo beltaroPromoMotorAtualizaAtendimentoModulo = new();
        private readonly NorvinoPromoCartaoModulo norvinoPromocartao = new NorvinoPromoCartaoModulo();
        /// <summary>
        /// CalculaImpostosFechamentoOs takes no arguments, so it works on what
        /// InicializaProcessosFechamentoOs set up just before; the two calls must stay in that
        /// order.
        /// </summary>
        private readonly ProcessaFechamentoOsModulo processaFechamentoOsModulo = new ProcessaFechamentoOsModulo();

        #endregion VARIAVEIS

        /// <summary>
        /// Chains to the context constructor with null, leaving the base class to handle the
        /// missing context.
        /// </summary>
        public BeltaroPromoMotorCupomModulo()
            : this(null)
        {
        }

        public BeltaroPromoMotorCupomModulo(IMelveLinDbContext? _dbContext)
            : base(_dbContext)
        { }

        /// <summary>
        /// Returns an empty model, with every value at its default, when the promotion is inactive
        /// for the company or the service type is not accepted.
        /// </summary>
        public BeltaroPromoDadosAtendimentoModel AplicarCupom(BeltaroPromoMotorCupomRequest request)
        {
            if (BeltaroPromoUtils.BeltaroPromoAtivo(request.Identificador.Empresa))
            {
                // An empty or null type counts as "E" and short-circuits before the second test,
                // so Equals is never called on null. Traces: null gives "E" and passes, "B" fails
                // the first test and passes the second, "X" fails both and gets the empty model.
                if ((!string.IsNullOrEmpty(request.Identificador.TipoServicoOS) ? request.Identificador.TipoServicoOS : "E").Equals("E") ||
                    request.Identificador.TipoServicoOS.Equals("B"))
                {
                    // The same request object goes to validation, option lookup and the attendance
                    // update, so changes to its shared Cupom reach all three.
                    BeltaroPromoBaseRequest _requestValidar = new()
                    {
                        Empresa = request.Identificador.Empresa,
                        Revenda = request.Identificador.Revenda,
                        Usuario = request.Identificador.Usuario,
                        CodigoOrigem = request.Identificador.CodigoOrigem,
                        Contato = request.Identificador.Contato,
                        Devolucao = false,
                        Cupom = request.Cupom,
                        InitTck = false,
                        TipoServicoOS = request.Identificador.TipoServicoOS
                    };

                    // Validation runs before options are fetched, so its result can supply the
                    // coupon type used by the later calls.
                    var result = beltaroPromoMotorModulo.ValidarRequisicao(_requestValidar);

                    if (result != null)
                        if ((result.PromoMessageResult?.Loyalty?.Coupons?.Coupon?.Count ?? 0) > 0)
                        {
                            // Picks the couponId whose Barcode equals the entered code. With no
                            // match, FirstOrDefault returns the default and overwrites any Tipo
                            // already set. Because Cupom is shared with _requestValidar, the new
                            // Tipo is seen by ObterOpcoes and AtualizaAtendimento.
                            request.Cupom.Tipo = result.PromoMessageResult.Loyalty.Coupons.Coupon
                                        .Where(x => x.Barcode == request.Cupom.Cupom)
                                        .Select(x => x.couponId)
                                        .FirstOrDefault();
                        }

                    BeltaroPromoItemPromocaoModel promoAtendimento = beltaroPromoMotorModulo.ObterOpcoes(_requestValidar);

                    // The two trailing nulls leave those optional inputs unset; the returned model
                    // is what this method finally returns.
                    var dadosAtendimento = beltaroPromoMotorAtualizaAtendimentoModulo.AtualizaAtendimento(promoAtendimento, request.Identificador, _requestValidar, null, null);

                    // Origin 32 recalculates profitability and totals through the counter-sale
                    // module, with both nullable flags defaulting to false. Any other origin falls
                    // through to the order-closing branch.
                    if (request.Identificador.CodigoOrigem == 32)
                    {
                        new AtendimentoBalcaoModulo().RetornaValorRentabilidadeETotal(request.Identificador.Empresa, request.Identificador.Revenda, request.Identificador.Contato, request.ConsiderarCustoFinanceiro ?? false, request.SomaIcmsNormalEmNotaPecaImportada ?? false, null, false);
                    }
                    else if (request.Identificador.TipoServicoOS == "E")
                    {
                        // Order closing runs only for type "E" with a positive order number, and
                        // the number is narrowed to int. The customer fills all four client
                        // fields. The ICMS flag is 'N' only when the reseller parameter equals
                        // "S", and 'S' for any other value, including none.
                        if (request.Identificador.NroOs > 0)
                        {
                            processaFechamentoOsModulo.InicializaProcessosFechamentoOs(
                                new DTO.Requests.Oficina.ProcessaFechamentoOsRequest
                                {
                                    Empresa = request.Identificador.Empresa,
                                    Revenda = request.Identificador.Revenda,
                                    NroOs = (int)request.Identificador.NroOs,
                                    Contato = request.Identificador.Contato,
                                    TipoServicoOs = request.Identificador.TipoServicoOS.ToChar(),
                                    Usuario = request.Identificador.Usuario,
                                    ClienteNf = request.Cliente,
                                    ClienteNfSer = request.Cliente,
                                    ClienteFaturamento = request.Cliente,
                                    ClienteFaturamentoServico = request.Cliente,
                                    DescontarValorICMSDesoneradoNota = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(request.Identificador.Empresa, request.Identificador.Revenda, "NAODESCONTAR_ICMSDESONERADO") == "S" ? 'N' : 'S',
                                }, null);
                            processaFechamentoOsModulo.CalculaImpostosFechamentoOs();
                        }
                    }
                    // When no card record exists the null-conditional gives null and the amount
                    // falls back to 0.
                    dadosAtendimento.ValCartaoUtilizado = norvinoPromocartao.ObterRegistroNorvinoPromoCartao(request.Identificador.Empresa, request.Identificador.Revenda, request.Identificador.Contato)?.ValUtilizado ?? 0d;
                    return dadosAtendimento;
                }
            }
            return new BeltaroPromoDadosAtendimentoModel();
        }

        /// <summary>
        /// Follows the same steps as AplicarCupom, but the coupon is passed on unchanged, with no
        /// Tipo lookup.
        /// </summary>
        public BeltaroPromoDadosAtendimentoModel RemoverCupom(BeltaroPromoMotorCupomRequest request)
        {
            if (BeltaroPromoUtils.BeltaroPromoAtivo(request.Identificador.Empresa))
            {
                if ((!string.IsNullOrEmpty(request.Identificador.TipoServicoOS) ? request.Identificador.TipoServicoOS : "E").Equals("E") ||
                    request.Identificador.TipoServicoOS.Equals("B"))
                {
                    BeltaroPromoBaseRequest _requestValidar = new()
                    {
                        Empresa = request.Identificador.Empresa,
                        Revenda = request.Identificador.Revenda,
                        Usuario = request.Identificador.Usuario,
                        CodigoOrigem = request.Identificador.CodigoOrigem,
                        Contato = request.Identificador.Contato,
                        Devolucao = false,
                        Cupom = request.Cupom,
                        InitTck = false,
                        TipoServicoOS = request.Identificador.TipoServicoOS
                    };

                    // The validation result is not read here; the call still runs before
                    // ObterOpcoes, keeping the order used when applying.
                    beltaroPromoMotorModulo.ValidarRequisicao(_requestValidar);

                    BeltaroPromoItemPromocaoModel promoAtendimento = beltaroPromoMotorModulo.ObterOpcoes(_requestValidar);

                    var dadosAtendimento = beltaroPromoMotorAtualizaAtendimentoModulo.AtualizaAtendimento(promoAtendimento, request.Identificador, _requestValidar, null, null);

                    // Origin 32 takes precedence over the service type, as in AplicarCupom.
                    if (request.Identificador.CodigoOrigem == 32)
                    {
                        new AtendimentoBalcaoModulo().RetornaValorRentabilidadeETotal(request.Identificador.Empresa, request.Identificador.Revenda, request.Identificador.Contato, request.ConsiderarCustoFinanceiro ?? false, request.SomaIcmsNormalEmNotaPecaImportada ?? false, null, false);
                    }
                    else if (request.Identificador.TipoServicoOS == "E")
                    {
                        // Without an order number no closing recalculation happens, and the model
                        // comes only from the attendance update.
                        if (request.Identificador.NroOs > 0)
                        {
                            processaFechamentoOsModulo.InicializaProcessosFechamentoOs(
                                new DTO.Requests.Oficina.ProcessaFechamentoOsRequest
                                {
                                    Empresa = request.Identificador.Empresa,
                                    Revenda = request.Identificador.Revenda,
                                    NroOs = (int)request.Identificador.NroOs,
                                    Contato = request.Identificador.Contato,
                                    TipoServicoOs = request.Identificador.TipoServicoOS.ToChar(),
                                    Usuario = request.Identificador.Usuario,
                                    ClienteNf = request.Cliente,
                                    ClienteNfSer = request.Cliente,
                                    ClienteFaturamento = request.Cliente,
                                    ClienteFaturamentoServico = request.Cliente,
                                    DescontarValorICMSDesoneradoNota = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(request.Identificador.Empresa, request.Identificador.Revenda, "NAODESCONTAR_ICMSDESONERADO") == "S" ? 'N' : 'S',
                                }, null);
                            // Must follow the initialization call above, which prepares the data
                            // it works on.
                            processaFechamentoOsModulo.CalculaImpostosFechamentoOs();
                        }
                    }
                    // Reports 0 when the attendance has no card record.
                    dadosAtendimento.ValCartaoUtilizado = norvinoPromocartao.ObterRegistroNorvinoPromoCartao(request.Identificador.Empresa, request.Identificador.Revenda, request.Identificador.Contato)?.ValUtilizado ?? 0d;
                    return dadosAtendimento;
                }
            }
            return new BeltaroPromoDadosAtendimentoModel();
        }

        /// <summary>
        /// Unlike applying and removing, this runs without the promotion-active check or the
        /// service-type filter and changes nothing, it only sums current values.
        /// </summary>
        public BeltaroPromoDadosAtendimentoModel ObterValoresAtendimento(int empresa, int revenda, long contato, int codigoOrigem)
        {
            var origemDadosPecas = new ParametrosSelecaoPecasModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = contato
            };

            // Part selection depends on the origin code, while the service selection below uses
            // only company, reseller and contact.
            var pecas = beltaroPromoMotorAtualizaAtendimentoModulo.OrigemDadosSelecionadosPecas(origemDadosPecas, codigoOrigem);

            // A null list gives 0, and a null promotion discount on an item counts as 0. For
            // example, promotion discounts 10, null and 5.5 sum to 15.5.
            BeltaroPromoDadosAtendimentoModel result = new()
            {
                ValDescontoPecaBeltaroPromo = pecas != null ? pecas.Sum(x => x.DescontoBeltaroPromo ?? 0d) : 0d,
                ValDescontoPeca = pecas != null ? pecas.Sum(x => x.Desconto) : 0d
            };

            var servicos = beltaroPromoMotorAtualizaAtendimentoModulo.OrigemDadosSelecionadosServicos(origemDadosPecas);

            // Labour totals follow the same rules as parts: a null list gives 0 and null promotion
            // discounts add nothing.
            result.ValDescontoMoBeltaroPromo = servicos != null ? servicos.Sum(x => x.DescontoBeltaroPromo ?? 0d) : 0d;
            result.ValDescontoMo = servicos != null ? servicos.Sum(x => x.Desconto) : 0d;

            // Same card lookup as the other methods, defaulting to 0 when no record exists.
            result.ValCartaoUtilizado = norvinoPromocartao.ObterRegistroNorvinoPromoCartao(empresa, revenda, contato)?.ValUtilizado ?? 0d;

            return result;
        }
    }
}
