/*
 * Forwards each request to a module and returns the module's result with 200. Four POST actions
 * share the AtivoModulo field. The user list and the revenda selection each build their own module
 * per call instead. Every action maps exceptions through ExceptionManager.RetornaMensagemDeErro,
 * using the returned StatusCode or 500 when it is null.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.FluxoOficina.Agendamento;
using MelveLin.DTO.Responses.FluxoOficina.Agendamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoOficina.Agendamento
{
    [Route("FluxoOficina/Agendamento/Ativo")]
    [ApiController]
    public class AtivoController : ControllerBase
    {
        /// <summary>
        /// The field is not readonly, but nothing in the class reassigns it. It is created per
        /// controller instance, and ASP.NET Core creates controllers per request by default.
        /// </summary>
        private AtivoModulo ativoModulo = new AtivoModulo();

        [HttpPost, Route("ConsultarContatos")]
        [ProducesResponseType(200, Type = typeof(List<ConsultarContatosResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultarContatosResponse>> ConsultarContatos(ConsultarContatosRequest request)
        {
            try
            {
                // The module's list is returned as is, so its order and contents are whatever the
                // module produces.
                return Ok(this.ativoModulo.ConsultarContatos(request));
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        /// <summary>
        /// This action takes the same ConsultarContatosRequest as ConsultarContatos, but returns a
        /// single int from the module instead of the list. One filter object therefore serves both
        /// the list and its summary value.
        /// </summary>
        [HttpPost, Route("RetornaSumarioContatos")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> RetornaSumarioContatos(ConsultarContatosRequest request)
        {
            try
            {
                return Ok(ativoModulo.RetornaSumarioContatos(request));
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        /// <summary>
        /// This action uses its own SumarioContatosRequest type and returns one
        /// SumarioContatosResponse object instead of a bare int.
        /// </summary>
        [HttpPost, Route("RetornaTodosSumarioContatos")]
        [ProducesResponseType(200, Type = typeof(SumarioContatosResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SumarioContatosResponse> RetornaTodosSumarioContatos(SumarioContatosRequest request)
        {
            try
            {
                return Ok(ativoModulo.RetornaTodosSumarioContatos(request));
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        [HttpPost, Route("RetornaAgendaOperador")]
        [ProducesResponseType(200, Type = typeof(AgendaOperadorResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AgendaOperadorResponse> RetornaAgendaOperador(AgendaOperadorRequest request)
        {
            try
            {
                // The request passes straight through, and the module alone shapes the
                // AgendaOperadorResponse.
                return Ok(ativoModulo.RetornaAgendaOperador(request));
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        /// <summary>
        /// This is the only GET in the controller and the only action without parameters. It builds
        /// a new UsuariosModulo on each call and returns RetornaListaTodosUsuarios unfiltered.
        /// </summary>
        [HttpGet("RetornarListaUsuarios")]
        [ProducesResponseType(200, Type = typeof(List<UsuarioInfoModel>))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<UsuarioInfoModel>> RetornarListaUsuarios()
        {
            try
            {
                var usuariosModulo = new UsuariosModulo();
                return Ok(usuariosModulo.RetornaListaTodosUsuarios());
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        [HttpPost, Route("SelRegistroRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda(GerRevendaModulo pFiltro)
        {
            try
            {
                // The module is constructed with the Empresa and Revenda read from the bound
                // filter, and the same filter is passed again to SelRegistroGerRevenda. The second
                // argument is fixed at 2 rather than taken from the request.
                var gerRevenda = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
                return Ok(gerRevenda.SelRegistroGerRevenda(pFiltro, 2, true));
            }
            catch (Exception ex)
            {
                // Exceptions from both the constructor and the selection call are mapped here,
                // with 500 when StatusCode is null.
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }
    }
}
