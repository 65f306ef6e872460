/*
 * Looks up and applies a customer's loyalty card through the promotion engine, gated by
 * per-company settings. ObterDadosCartao checks that the engine is active, that the company
 * parameter enables the card, and that the service type is "E" or "B". It then queries the card
 * through BeltaroPromoMotorModulo, creates the card when the engine answers ack 9500, and throws a
 * 412 exception for any other error. ManterCartaoFidelidade checks the amount against the balance,
 * gets engine options and updates the service record. It then recalculates counter totals or
 * work-order closing taxes, depending on origin and service type, and reports the amount used from
 * the card record.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.DTO.Results.BeltaroPromo.Motor;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Linq;

namespace MelveLin.Application.BeltaroPromo.Motor
{
    public class BeltaroPromoMotorCartaoModulo : BaseModulo
    {
        public BeltaroPromoMotorCartaoModulo() : this(null) { }

        /// <summary>
        /// These helper modules are built with their own parameterless constructors, so they do not
        /// receive the context passed to this instance; they persist across calls on the same
        /// object.
        /// </summary>
        private readonly BeltaroPromoMotorModulo beltaroPromoMotorModulo = new BeltaroPromoMotorModulo();
        private readonly BeltaroPromoMotorAtualizaAtendimentoModulo beltaroPromoMotorAtualizaAtendimentoModulo = new BeltaroPromoMotorAtualizaAtendimentoModulo();
        private readonly ProcessaFechamentoOsModulo processaFechamentoOsModulo = new ProcessaFechamentoOsModulo();

        public BeltaroPromoMotorCartaoModulo(IMelveLinDbContext _dbContext) : base(_dbContext) { }

        public bool UtilizaCartaoFidelidade(int empresa)
        {
            // COALESCE turns a null column into 'N', and the ?? below covers a company with no
            // parameter row; any value other than 'S', including 'N', yields false.
            string sql = @"select coalesce(CARTAO_FIDELIDADE, 'N') 
                           from GER_PARAMETRO_BELTARO_PROMO 
                           where empresa = :empresa";

            char utilizaCartaoFidelidade = DbContext.ExecuteScalar<char?>(sql, new { empresa = empresa }) ?? 'N';

            return utilizaCartaoFidelidade == 'S';
        }

        public BeltaroPromoLoyaltycard ObterDadosCartao(BeltaroPromoMotorCartaoRequest request)
        {
            // A null or empty service type counts as "E", so "E", "B", "" and null pass, while for
            // example "I" falls through to an empty card object rather than null.
            if (!(BeltaroPromoUtils.BeltaroPromoAtivo(request.Identificador.Empresa) &&
                  UtilizaCartaoFidelidade(request.Identificador.Empresa) &&
                  ((string.IsNullOrEmpty(request.Identificador.TipoServicoOS) ? "E" : request.Identificador.TipoServicoOS) == "E" ||
                    request.Identificador.TipoServicoOS == "B")))
            {
                return new BeltaroPromoLoyaltycard();
            }
            
            BeltaroPromoBaseRequest objConsulta = new()
            {
                Empresa = request.Identificador.Empresa,
                Revenda = request.Identificador.Revenda,
                Usuario = request.Identificador.Usuario,
                CodigoOrigem = request.Identificador.CodigoOrigem,
                Contato = request.Identificador.Contato,
                Devolucao = false,
                InitTck = false,
                TipoServicoOS = request.Identificador.TipoServicoOS,
                Cliente = request.Cliente
            };

            BeltaroPromoMotorResult result = beltaroPromoMotorModulo.ConsultaCartao(objConsulta, false);

            // Each ?. makes the comparison false when the engine sent no error list, so a missing
            // list is treated as success.
            if (result.PromoMessageResult?.Loyalty?.Errors?.Error?.Count > 0)
            {
                // When any error carries ack 9500, the card is created with the same request and
                // its result replaces the lookup result; other errors are ignored in that case.
                if (result.PromoMessageResult.Loyalty.Errors.Error.Exists(x => x.Ack == 9500))
                {
                    result = beltaroPromoMotorModulo.CriaCartao(objConsulta, true);
                }
                else
                {
                    string messageMotor = "";
                    // Each ack is translated and joined with a newline; for two errors the message
                    // holds two lines, thrown with code 412.
                    foreach (BeltaroPromoErrorResult error in result.PromoMessageResult.Loyalty.Errors.Error)
                    {
                        messageMotor += BeltaroPromoAckModulo.AckMessageException(error.Ack) + " " + Environment.NewLine;
                    }
                    throw new BeltaroException(messageMotor, null, 412);
                }
            }

            // This can return null when the engine result has no cards, unlike the disabled path
            // above, which returns an empty object.
            return result?.PromoMessageResult?.Loyalty?.Loyaltycards?.Loyaltycard?.FirstOrDefault();
        }
        public BeltaroPromoDadosAtendimentoModel ManterCartaoFidelidade(BeltaroPromoMotorCartaoRequest request)
        {
            // This uses the same engine and service-type gate as ObterDadosCartao, but it does not
            // check the loyalty-card company parameter.
            if (BeltaroPromoUtils.BeltaroPromoAtivo(request.Identificador.Empresa) &&
                  ((string.IsNullOrEmpty(request.Identificador.TipoServicoOS) ? "E" : request.Identificador.TipoServicoOS) == "E" ||
                    request.Identificador.TipoServicoOS == "B"))
            {
                // An amount equal to the balance is allowed. For example, Valor 50 with Saldo 40
                // throws, and Valor 40 with Saldo 40 proceeds.
                if (request.Cartao.Valor > request.Cartao.Saldo)
                {
                    throw new BeltaroException("Valor informado maior que o saldo disponível.", null, 412);
                }

                // Unlike the lookup request, this one carries the card but no customer.
                BeltaroPromoBaseRequest objConsulta = new()
                {
                    Empresa = request.Identificador.Empresa,
                    Revenda = request.Identificador.Revenda,
                    Usuario = request.Identificador.Usuario,
                    CodigoOrigem = request.Identificador.CodigoOrigem,
                    Contato = request.Identificador.Contato,
                    Devolucao = false,
                    Cartao = request.Cartao,
                    InitTck = false,
                    TipoServicoOS = request.Identificador.TipoServicoOS
                };

                BeltaroPromoItemPromocaoModel opcoes = beltaroPromoMotorModulo.ObterOpcoes(objConsulta, false);

                BeltaroPromoDadosAtendimentoModel resultAtualizaAtendimento = beltaroPromoMotorAtualizaAtendimentoModulo.AtualizaAtendimento(opcoes, request.Identificador, objConsulta);

                // Origin 32 takes the counter-totals recalculation, and the missing nullable flags
                // default to false; other origins reach the work-order branch only for type "E",
                // so "B" and empty types skip both.
                if (request.Identificador.CodigoOrigem == 32)
                {
                    new AtendimentoBalcaoModulo().RetornaValorRentabilidadeETotal(request.Identificador.Empresa, request.Identificador.Revenda, request.Identificador.Contato, request.ConsiderarCustoFinanceiro ?? false, request.SomaIcmsNormalEmNotaPecaImportada ?? false);
                }
                else if (request.Identificador.TipoServicoOS == "E")
                {
                    // A null work-order number counts as 0, so closing taxes are computed only for
                    // an actual order.
                    if ((request.Identificador.NroOs ?? 0) > 0)
                    {
                        processaFechamentoOsModulo.InicializaProcessosFechamentoOs(new DTO.Requests.Oficina.ProcessaFechamentoOsRequest
                        {
                            Empresa = request.Identificador.Empresa,
                            Revenda = request.Identificador.Revenda,
                            NroOs = request.Identificador.NroOs ?? 0,
                            Contato = request.Identificador.Contato,
                            TipoServicoOs = request.Identificador.TipoServicoOS.ToChar(),
                            Usuario = request.Identificador.Usuario,
                            ClienteNf = request.Cliente,
                            ClienteNfSer = request.Cliente,
                            ClienteFaturamento = request.Cliente,
                            ClienteFaturamentoServico = request.Cliente,
                            DescontarValorICMSDesoneradoNota = MelveLin.Geral.Modulos.GerRevendaModulo.BuscaGerRevenda(request.Identificador.Empresa, request.Identificador.Revenda, "NAODESCONTAR_ICMSDESONERADO") == "S" ? 'N' : 'S'
                        });

                        // This runs after InicializaProcessosFechamentoOs on the same shared field
                        // instance.
                        processaFechamentoOsModulo.CalculaImpostosFechamentoOs();
                    }
                }
                // The result is 0 when no card record exists for the contact or its used value is
                // null.
                resultAtualizaAtendimento.ValCartaoUtilizado = new NorvinoPromoCartaoModulo().ObterRegistroNorvinoPromoCartao(request.Identificador.Empresa, request.Identificador.Revenda, request.Identificador.Contato)?.ValUtilizado ?? 0;
                return resultAtualizaAtendimento;
            }
            return new BeltaroPromoDadosAtendimentoModel();
        }
    }
}
