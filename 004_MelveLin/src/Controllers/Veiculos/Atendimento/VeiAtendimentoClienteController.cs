/*
 * Serves vehicle customer-service HTTP endpoints under Veiculos/AtendimentoCliente, and each
 * action passes its route, query or body values to a module method and returns the result with
 * 200. Every action has the same try/catch: ExceptionManager.RetornaMensagemDeErro maps any
 * exception to a status code and a payload. Two module objects are held in fields. The vendor,
 * proposal and client modules are created inside the action that uses them.
 */
using System;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;

using MelveLin.Modulos.Veiculo.Atendimento;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Controllers.Veiculos.Atendimento
{
    /// <summary>
    /// With [ApiController], complex parameters such as the POST models bind from the JSON request
    /// body. Invalid model state is answered with 400 before the action body runs.
    /// </summary>
    [Route("Veiculos/AtendimentoCliente")]
    [ApiController]
    public class VeiAtendimentoClienteController : ControllerBase
    {
        /// <summary>
        /// This field is created with the controller. Under the default controller activation, a
        /// controller is built per request, so each request gets a fresh module.
        /// </summary>
        private readonly VeiAtendimentoClienteModulo veiAtendimentoClienteModulo = new VeiAtendimentoClienteModulo();
        private readonly CacParametroModulo cacParametroModulo = new CacParametroModulo();

        /// <summary>
        /// Both path segments bind to int. A segment that cannot be parsed fails model binding and
        /// yields 400 instead of reaching the module.
        /// </summary>
        [HttpGet]
        [Route("InputVisiveisNovoContato/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InputVisiveisNovoContatoResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InputVisiveisNovoContatoResult> InputVisiveisNovoContato(int empresa, int revenda)
        {
            try
            {
                // The module result is returned as-is. A null result still goes through Ok, which
                // serializes to an empty or null body instead of 404.
                return Ok(veiAtendimentoClienteModulo.InputVisiveisNovoContato(empresa, revenda));
            }
            catch (Exception ex)
            {
                // The mapper decides both the status and the payload. When it leaves StatusCode
                // null, the response falls back to 500, so the 412 and 500 documented by the
                // attributes depend on how the mapper classifies the exception.
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? StatusCodes.Status500InternalServerError, ret.Value);
            }
        }

        /// <summary>
        /// The ValidacaoAtendimentoClienteModel arrives in the POST body and is handed to the
        /// module unchanged. Any validation failure signalled by an exception reaches the client
        /// through the shared catch block.
        /// </summary>
        [HttpPost]
        [Route("ValidacaoAtendimentoCliente")]
        [ProducesResponseType(typeof(VeiRetornoAtendimentoClienteModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<VeiRetornoAtendimentoClienteModel> ValidacaoAtendimentoCliente(ValidacaoAtendimentoClienteModel atendimentoClienteModel)
        {
            try
            {
                return Ok(veiAtendimentoClienteModulo.ValidacaoAtendimentoCliente(atendimentoClienteModel));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? StatusCodes.Status500InternalServerError, ret.Value);
            }
        }

        [HttpPost]
        [Route("IncluirContatoAtendimentoVeiculo")]
        [ProducesResponseType(typeof(RetornoInclusaoContatoAtendimentoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RetornoInclusaoContatoAtendimentoModel> IncluirContatoAtendimentoVeiculo(NovoContatoAtendimentoVeiculoModel novoContatoAtendimentoVeiculoModel)
        {
            try
            {
                // The inclusion result is kept in a local only to return it. The whole insert
                // happens inside the module, so a throw there leaves nothing for this action to
                // undo.
                var retorno = veiAtendimentoClienteModulo.IncluirNovoContatoAtendimentoVeiculo(novoContatoAtendimentoVeiculoModel);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? StatusCodes.Status500InternalServerError, ret.Value);
            }
        }

        /// <summary>
        /// Unlike the other actions, this one uses a new FatVendedorModulo per call, with three int
        /// path segments.
        /// </summary>
        [HttpGet]
        [Route("ConsultaVendedorUsuario/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(int), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<int> ConsultaVendedorUsuario(int empresa, int revenda, int usuario)
        {
            try
            {
                // The fourth argument is passed as null. Only empresa, revenda and usuario from
                // the route drive the lookup.
                int? retorno = new FatVendedorModulo().ObterVendedor(empresa, revenda, usuario, null);

                // A null vendor is sent as 200 with 0, for example empresa 1, revenda 2, usuario 3
                // with no match returns 0. Callers must treat 0 as "none".
                return Ok(retorno ?? 0);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? StatusCodes.Status500InternalServerError, ret.Value);
            }
        }

        [HttpPost]
        [Route("ListarPropostasCliente")]
        [ProducesResponseType(typeof(VeiPropostaSimplificadoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<VeiPropostaSimplificadoModel> ListarPropostasCliente(VeiPropostaSimplesFiltroModel pFiltro)
        {
            try
            {
                // The filter comes from the POST body, and a new VeiPropostaModulo is created for
                // this request.
                var retorno = new VeiPropostaModulo().ListarPropostasCliente(pFiltro);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? StatusCodes.Status500InternalServerError, ret.Value);
            }
        }

        [HttpPost]
        [Route("AlterarDadosCliente")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarDadosCliente(AtendimentoAtualizaClienteModel dados)
        {
            try
            {
                // The module call has no result here. Reaching the next line means it completed
                // without throwing.
                veiAtendimentoClienteModulo.AlterarDadosCliente(dados);
                // The success text is fixed and is only sent when AlterarDadosCliente returns
                // normally.
                return Ok("Dados do cliente alterados com sucesso!");
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? StatusCodes.Status500InternalServerError, ret.Value);
            }
        }

        /// <summary>
        /// cliente has no route segment, so it binds from the query string, as in ?cliente=42. When
        /// it is absent, it binds as 0 rather than failing.
        /// </summary>
        [HttpGet]
        [Route("ObterDadosContatoCliente")]
        [ProducesResponseType(typeof(FatClienteDadosContatoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<FatClienteDadosContatoModel> ObterDadosContatoCliente(int cliente)
        {
            try
            {
                var retorno = new FatClienteModulo().ObterDadosContatoCliente(cliente);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? StatusCodes.Status500InternalServerError, ret.Value);
            }
        }

        [HttpPost]
        [Route("ValidaAtendimentoProposta")]
        [ProducesResponseType(typeof(ValidaAtendimentoPropostaResult), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ValidaAtendimentoPropostaResult> ValidaAtendimentoProposta(ValidaAtendimentoPropostaRequest request)
        {
            try
            {
                // The request body is validated by the module. A rejection raised as an exception
                // comes back through the mapper with whatever status it assigns, such as 412.
                return Ok(veiAtendimentoClienteModulo.ValidaAtendimentoProposta(request));
            }
            catch (Exception ex)
            {
                var ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? StatusCodes.Status500InternalServerError, ret.Value);
            }
        }
    }
}
