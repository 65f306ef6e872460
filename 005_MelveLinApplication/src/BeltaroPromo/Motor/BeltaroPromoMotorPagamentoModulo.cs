/*
 * Applies the BeltaroPromo engine to payment selection on a service order, but only when the
 * promotion is active for the company and the order type is E or B. AlteraValoresBeltaroPromo asks
 * the engine for options using the whole total as one payment and stores the outcome in the
 * attendance record. When a discount came back, it fills the result with the discount difference
 * and recalculated payment values. RemovePagamento sends a removal request for one condition and
 * updates the attendance the same way, without returning anything. Both methods call ObterOpcoes
 * first and then AtualizaAtendimento on the helper modules held in fields.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Results;
using MelveLin.DTO.Results.BeltaroPromo.Motor;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using static MelveLin.Utils.Extensions.DoubleExtensions;
using System.Collections.Generic;

namespace MelveLin.Application.BeltaroPromo.Motor
{
    public class BeltaroPromoMotorPagamentoModulo : BaseModulo
    {
        /// <summary>
        /// Helper modules are built with their parameterless constructors, so the context given to
        /// this class's constructor is not passed on to them.
        /// </summary>
        private readonly BeltaroPromoMotorModulo beltaroPromoMotorModulo = new();
        private readonly FormasPagamentoModulo formaPagamento = new(new ProcessaFechamentoOsModulo());
        private readonly BeltaroPromoMotorAtualizaAtendimentoModulo beltaroPromoMotorAtualizaAtendimentoModulo = new();

        /// <summary>
        /// Chains to the other constructor, handing BaseModulo a null context.
        /// </summary>
        public BeltaroPromoMotorPagamentoModulo() : this(null) { }

        public BeltaroPromoMotorPagamentoModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        public void AlteraValoresBeltaroPromo(BeltaroPromoMotorPagamentoRequest request, BeltaroPromoMotorPagamentoResult result)
        {
            var beltaroPromoAtivo = BeltaroPromoUtils.BeltaroPromoAtivo(request.Identificador.Empresa);

            if (beltaroPromoAtivo)
            {
                // A missing type is treated as "E". The check below compares whole strings, so a
                // value such as "EX" does not match here, while RemovePagamento's first-character
                // test would accept it.
                var tipoServicoOS = string.IsNullOrEmpty(request.Identificador.TipoServicoOS) ? "E" : request.Identificador.TipoServicoOS;

                if (tipoServicoOS == "E" || request.Identificador.TipoServicoOS == "B")
                {
                    // Runs only when nothing has been paid yet and the percentage is 100, or when
                    // the selection is being cancelled. For example, Pagamentos 0 with Percentual
                    // 100 proceeds, while Percentual 60 without cancellation leaves result
                    // untouched.
                    if ((request.Valores.Pagamentos == 0 && request.Percentual.IsEqual(100)) || request.CancelaSelecao)
                    {
                        // The whole total is sent as a single payment on the request's condition.
                        // RemoverPagamento mirrors CancelaSelecao, so a cancellation reaches the
                        // engine as a removal. The raw, possibly empty, type is passed on rather
                        // than the defaulted one.
                        var beltaroPromo = beltaroPromoMotorModulo.ObterOpcoes(new BeltaroPromoBaseRequest
                        {
                            Empresa = request.Identificador.Empresa,
                            Revenda = request.Identificador.Revenda,
                            Usuario = request.Identificador.Usuario,
                            CodigoOrigem = request.Identificador.CodigoOrigem,
                            Contato = request.Identificador.Contato,
                            Devolucao = false,
                            Pagamento = new BeltaroPromoPagamentoModel
                            {
                                ValorTotal = request.Valores.Total,
                                RemoverPagamento = request.CancelaSelecao,
                                Pagamentos = new List<BeltaroPromoCodicaoPagamento>()
                                {
                                    new BeltaroPromoCodicaoPagamento()
                                    {
                                        Condicao = request.Condicao,
                                        ValorPagamento = request.Valores.Total
                                    }
                                }
                            },
                            InitTck = false,
                            TipoServicoOS = request.Identificador.TipoServicoOS
                        }, false);

                        // The attendance is updated even when the selection is cancelled, so the
                        // engine's outcome is stored before the early return below.
                        var atendimento = beltaroPromoMotorAtualizaAtendimentoModulo.AtualizaAtendimento(beltaroPromo, request.Identificador);

                        // Groups as (no Peca discount and no Mo discount) or cancellation; in
                        // either case result keeps its incoming values. A Peca discount of 10 with
                        // Mo 0 goes on to fill the result.
                        if ((atendimento.ValDescontoPecaBeltaroPromo <= 0) && (atendimento.ValDescontoMoBeltaroPromo <= 0) || request.CancelaSelecao)
                        {
                            return;
                        }

                        result.DescontoBeltaroPromo = atendimento.DiferencaDescontoBeltaroPromo;

                        // Payment values are recalculated for the order named by the request's
                        // identification fields and client, after the attendance was updated
                        // above.
                        result.Valores = formaPagamento.CalculaValorDiferenca(new DadosCondicoesPagamentoModel
                        {
                            Empresa = request.Identificador.Empresa,
                            Revenda = request.Identificador.Revenda,
                            Contato = request.Identificador.Contato,
                            Cliente = request.Cliente,
                            CodigoOrigem = request.Identificador.CodigoOrigem,
                            TipoServicoOS = request.Identificador.TipoServicoOS,
                            NroOs = request.Identificador.NroOs,
                            DescontarValorICMSDesoneradoNota = request.DescontarValorICMSDesoneradoNota
                        });
                    }
                }
            }
        }

        public void RemovePagamento(DadosRemocaoCondicaoModel model)
        {
            var beltaroPromoAtivo = BeltaroPromoUtils.BeltaroPromoAtivo(model.Empresa);

            if (beltaroPromoAtivo)
            {
                // Only the first character is compared. As in AlteraValoresBeltaroPromo, an empty
                // or null type is treated as "E" here.
                if (string.IsNullOrEmpty(model.TipoServicoOS) || model.TipoServicoOS[0] == 'E'|| (model.TipoServicoOS[0] == 'B'))
                {
                    // Asks for options with a zero total and removal set, passing only the
                    // condition and value being removed as the single payment.
                    var beltaroPromo = beltaroPromoMotorModulo.ObterOpcoes(new BeltaroPromoBaseRequest
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Usuario = model.Usuario,
                        CodigoOrigem = model.CodigoOrigem,
                        Contato = model.Contato.GetValueOrDefault(),
                        Devolucao = false,
                        Pagamento = new BeltaroPromoPagamentoModel
                        {
                            ValorTotal = 0,
                            RemoverPagamento = true,
                            Pagamentos = new List<BeltaroPromoCodicaoPagamento>()
                            {
                                new BeltaroPromoCodicaoPagamento()
                                {
                                    Condicao = model.Condicao,
                                    ValorPagamento = model.Valor
                                }
                            }
                        },
                        InitTck = false,
                        TipoServicoOS = model.TipoServicoOS?.ToString()
                    }, false);

                    // The returned attendance is discarded. A null Contato is sent as its type's
                    // default value, both here and in the request above.
                    beltaroPromoMotorAtualizaAtendimentoModulo.AtualizaAtendimento(beltaroPromo, new DadosIdentificacaoAtendimentoModel 
                        {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                            Contato = model.Contato.GetValueOrDefault(),
                            CodigoOrigem = model.CodigoOrigem,
                            Usuario = model.Usuario,
                            TipoServicoOS = model.TipoServicoOS?.ToString()
                        });
                }
            }
        }
    }
}
