using MelveLin.Application.BeltaroPromo;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Results.BeltaroPromo.Motor;
using MelveLin.ExceptionManager;
using MelveLin.SisLog.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.BeltaroPromo
{
    /// <summary>
    /// This controller's prefix is just "BeltaroPromo", so its routes sit beside the catalogue
    /// export routes under the same root.
    /// </summary>
    [Route("BeltaroPromo")]
    [ApiController]
    public class BeltaroPromoMotorController : ControllerBase
    {
        /// <summary>
        /// The motor, coupon and card modules are created per controller instance, so a new set is
        /// made on every request.
        /// </summary>
        private readonly BeltaroPromoMotorModulo motor = new BeltaroPromoMotorModulo();
        private readonly BeltaroPromoMotorCupomModulo beltaroPromoMotorCupom = new BeltaroPromoMotorCupomModulo();
        private readonly BeltaroPromoMotorCartaoModulo beltaroPromoMotorCartao = new BeltaroPromoMotorCartaoModulo();

        /// <summary>
        /// Aplica as regras de negócio necessárias a venda e retorna os resultados calculados.
        /// </summary>
        /// <param name="request">Dados da venda</param>
        /// <returns>O resultado dos cálculos das regras de negócio</returns>
        [HttpPost, Route("Sales")]
        [ProducesResponseType(typeof(BeltaroPromoMessageResult), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoMessageResult> Sales(BeltaroPromoBaseRequest request)
        {
            try
            {
                // Sales is the only action here that logs its exception before mapping it to a
                // response.
                return Ok(motor.Sales(request));
            }
            catch (Exception ex)
            {
                // Loga a exceção
                SisLogSingleton.GravarLogExcecaoAsync(new DTO.Models.SisLog.SisLogBaseModel()
                {
                    Descricao = ex.Message,
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Processo = DTO.Models.SisLog.EnumListaProcessos.BeltaroPromoMotor,
                    Operacao = 3
                }, ex);

                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Validar o cupom informado para a Empresa e Contato (Atendimento) e a Regra de Cupom associada. 
        /// Caso o cupom seja valido, fará a Inclusão dos Produtos e Serviços de Brinde de acordo com as configurações de pendência na tabela (NorvinoPromoCupom).
        /// Caso o cupom seja invalido, irá retornar a mensagem de erro.
        /// </summary>
        /// <param name="request">Dados a serem Preenchidos</param>
        /// <returns>O resultado dos cálculos das regras de negócio</returns>
        [HttpPost, Route("Cupom/Aplicar")]
        [ProducesResponseType(typeof(BeltaroPromoDadosAtendimentoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoDadosAtendimentoModel> AplicarCupom(BeltaroPromoMotorCupomRequest request)
        {
            try
            {
                // The response carries the sale data that results from applying the coupon, not
                // just a success flag.
                return Ok(beltaroPromoMotorCupom.AplicarCupom(request));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Remover o cupom associado a Empresa e Contato (Atendimento).
        /// Fará a remoção dos Produtos e Serviços de Brinde de acordo com as configurações de pendência na tabela (NorvinoPromoCupom).
        /// </summary>
        /// <param name="request">Dados a serem Preenchidos</param>
        /// <returns>O resultado dos cálculos das regras de negócio</returns>
        [HttpPost, Route("Cupom/Remover")]
        [ProducesResponseType(typeof(BeltaroPromoDadosAtendimentoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoDadosAtendimentoModel> RemoverCupom(BeltaroPromoMotorCupomRequest request)
        {
            try
            {
                // Removal goes through the same request type as application, so both need the same
                // identifying fields.
                return Ok(beltaroPromoMotorCupom.RemoverCupom(request));
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Obter o cupom associado ao contato informado.
        /// </summary>
        /// <param name="empresa">Número da Empresa (Rede) compatível com móvel.</param>
        /// <param name="revenda">Número da Revenda compatível com móvel.</param>
        /// <param name="contato">Contato</param>
        [HttpGet, Route("Cupom/Obter/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ObterCupomAtendimento(int empresa, int revenda, long contato)
        {
            try
            {
                // When no coupon record exists for this empresa, revenda and contato, or the
                // record's Cupom is null, the response is an empty string with status 200 rather
                // than an error.
                var cupom = new NorvinoPromoCupomModulo().ObterRegistroNorvinoPromoCupom(empresa, revenda, contato)?.Cupom ?? "";
                return Ok(cupom);
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Obtém os dados do cupom e do cartão de fidelidade na venda.
        /// </summary>
        /// <param name="request">Dados a serem Preenchidos</param>
        /// <returns>Dados do cupom e do cartão de fidelidade</returns>
        [HttpPost, Route("PreparaTela")]
        [ProducesResponseType(typeof(BeltaroPromoMotorInicializaResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoMotorInicializaResult> PreparaTela(BeltaroPromoMotorCartaoRequest request)
        {
            try
            {
                // This builds the screen state from four separate lookups, none of which depends
                // on another's result. A missing coupon record becomes an empty string and a
                // missing card record becomes a value of zero.
                var beltaroPromoMotorInicializaResult = new BeltaroPromoMotorInicializaResult()
                {
                    Cupom = new NorvinoPromoCupomModulo().ObterRegistroNorvinoPromoCupom(request.Identificador.Empresa, request.Identificador.Revenda, request.Identificador.Contato)?.Cupom ?? "",
                    UtilizaCartaoFidelidade = beltaroPromoMotorCartao.UtilizaCartaoFidelidade(request.Identificador.Empresa),
                    CartaoFidelidade = beltaroPromoMotorCartao.ObterDadosCartao(request),
                    ValCartao = new NorvinoPromoCartaoModulo().ObterRegistroNorvinoPromoCartao(request.Identificador.Empresa, request.Identificador.Revenda, request.Identificador.Contato)?.ValUtilizado ?? 0
                };

                return Ok(beltaroPromoMotorInicializaResult);
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Obtém os valores com desconto do cupom e do Cartão de fidelidade na venda.
        /// </summary>
        /// <param name="empresa">Número da Empresa (Rede) compatível com móvel.</param>
        /// <param name="revenda">Número da Revenda compatível com móvel.</param>
        /// <param name="contato">Contato</param>
        /// <param name="codigoOrigem">ID do Atendimento</param>
        /// <returns>Valores do atendimento informado</returns>
        [HttpGet, Route("ObterValoresAtendimento/{empresa}/{revenda}/{contato}/{codigoOrigem}")]
        [ProducesResponseType(typeof(BeltaroPromoDadosAtendimentoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoDadosAtendimentoModel> ObterValoresAtendimento(int empresa, int revenda, long contato, int codigoOrigem)
        {
            try
            {
                // Although the variable is named cupom, it holds the full sale values, which cover
                // both the coupon and the loyalty card.
                var cupom = beltaroPromoMotorCupom.ObterValoresAtendimento(empresa, revenda, contato, codigoOrigem);
                return Ok(cupom);
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        ///<summary>
        /// Manter o cartão de fidelidade informado no contato da venda em aberto.
        /// Caso o cartão tenha valores a serem consumidos no atendimento será projetado esses valores na venda.
        ///</summary>
        ///<param name="request">Dados a serem Preenchidos</param>
        ///<returns>Valores do atendimento informado</returns>
        [HttpPost, Route("ManterCartaoFidelidade")]
        [ProducesResponseType(typeof(BeltaroPromoDadosAtendimentoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<BeltaroPromoDadosAtendimentoModel> ManterCartaoFidelidade(BeltaroPromoMotorCartaoRequest request)
        {
            try
            {
                // The result is the updated sale values after the card is kept on the open sale,
                // including any card amounts projected onto it.
                var cupom = beltaroPromoMotorCartao.ManterCartaoFidelidade(request);
                return Ok(cupom);
            }
            catch (Exception ex)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
    }
}
