/*
 * Exposes POST endpoints under one route prefix that each turn a request body into a result
 * object. Five selection actions call a static factory on their own request type, run the object
 * it builds with execute() and return that same object. The revenda action hands its filter to a
 * new GerRevendaModulo, and PesquisarProvidencias passes its body model and route empresa to the
 * module held in the field. Every action shares one error path: the exception goes to
 * ExceptionManager.RetornaMensagemDeErro, whose StatusCode and Value become the response. When no
 * StatusCode is given, the response falls back to 500.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.CRM.Compartilhado;
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Every action under this prefix is POST, so the filters travel in the request body rather
    /// than the query string.
    /// </summary>
    [Route("FluxoAtendimento/Acompanhamento/Providencias")]
    [ApiController]
    public class AcompanhamentoProvidenciasController : ControllerBase
    {
        /// <summary>
        /// The module is created with the controller instance, and ASP.NET Core builds a controller
        /// per request by default, so each request gets a fresh module. Only PesquisarProvidencias
        /// uses it.
        /// </summary>
        private readonly AcompanhamentoProvidenciasModulo modulo = new AcompanhamentoProvidenciasModulo();

        #region 4 - Selecionar Revendas
        [HttpPost, Route("SelecionarRevendas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevendas(GerRevendaModulo pFiltro, int Usuario)
        {
            try
            {
                // The lookup runs on a new parameterless GerRevendaModulo, not on pFiltro. pFiltro
                // only supplies the filter argument, Usuario comes from the query, and the third
                // argument is fixed at true.
                var gerRevenda = new GerRevendaModulo();
                return Ok(gerRevenda.SelRegistroGetRevenda(pFiltro, Usuario, true));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into a status and a body. A result
                // carrying StatusCode 412 answers 412 with its Value, and one with a null
                // StatusCode answers 500. The other actions repeat this mapping unchanged.
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }
        #endregion 4   

        [HttpPost, Route("SelecionarUsuarios")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroUsuarios(SelRegistroUsuariosAcompanhamentoProvidencias selRegistroUsuariosAcompanhamentoProvidencias)
        {
            try
            {
                // The static factory builds the query object from the bound body. execute() is
                // called on that instance, and then the same instance is serialized as the
                // response, so the body is the object as it stands after execution.
                var sqlUsuarios = SelRegistroUsuariosAcompanhamentoProvidencias.SelecionarUsuariosOrigemVendedor(selRegistroUsuariosAcompanhamentoProvidencias);
                sqlUsuarios.execute();
                return Ok(sqlUsuarios);
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        [HttpPost, Route("SelecionarOrigemDeTrafego")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOrigemDeTrafego(SelRegistroOrigemTrafegoAcompanhamentoProvidencias selRegistroOrigemTrafegoAcompanhamentoProvidencias)
        {
            try
            {
                // This action follows the same build, execute and return steps as
                // SelecionarUsuarios, using the factory on the traffic-origin request type.
                var sqlOrigemTrafego = SelRegistroOrigemTrafegoAcompanhamentoProvidencias.SelecionarOrigemTrafego(selRegistroOrigemTrafegoAcompanhamentoProvidencias);
                sqlOrigemTrafego.execute();
                return Ok(sqlOrigemTrafego);
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        [HttpPost, Route("SelecionarSubtipoDeTrafego")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSubtipoDeTrafego(SelRegistroSubtipoTrafegoAcompanhamentoProvidencias selRegistroSubtipoTrafegoAcompanhamentoProvidencias)
        {
            try
            {
                // Only the factory differs here. The body type both supplies the input and owns
                // the static method that builds the query.
                var sqlSubtipoTrafego = SelRegistroSubtipoTrafegoAcompanhamentoProvidencias.SelecionarSubtipoTrafego(selRegistroSubtipoTrafegoAcompanhamentoProvidencias);
                sqlSubtipoTrafego.execute();
                return Ok(sqlSubtipoTrafego);
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        [HttpPost, Route("SelecionarTimeDeVendas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTimeDeVendas(SelRegistroTimeVendasAcompanhamentoProvidencias tVendas)
        {
            try
            {
                // The parameter is named tVendas, but it binds from the body the same way as the
                // differently named parameters of the sibling actions.
                var sqlTimeDeVendas = SelRegistroTimeVendasAcompanhamentoProvidencias.SelecionarTimeVendas(tVendas);
                sqlTimeDeVendas.execute();
                return Ok(sqlTimeDeVendas);
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        [HttpPost, Route("SelecionarListaDeEventos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroListaDeEventos(SelRegistroListaEventosAcompanhamentoProvidencias selRegistroListaEventosAcompanhamentoProvidencias)
        {
            try
            {
                // Any exception from the factory or from execute() is caught in the same block, so
                // a failure in either step answers with the mapped status.
                var sqlListaEventos = SelRegistroListaEventosAcompanhamentoProvidencias.SelecionarListaEventos(selRegistroListaEventosAcompanhamentoProvidencias);
                sqlListaEventos.execute();
                return Ok(sqlListaEventos);
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }

        /// <summary>
        /// The route segment {empresa} binds to the int parameter and the model binds from the
        /// body. A non-numeric segment fails int binding, so [ApiController] answers 400 before the
        /// action runs.
        /// </summary>
        [HttpPost, Route("PesquisarProvidencias/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<AcompanhamentoProvidenciasResultadoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AcompanhamentoProvidenciasResultadoModel>> PesquisarProvidencias(AcompanhamentoProvidenciasConsultaModel model, int empresa)
        {
            try
            {
                // The body is whatever list the module returns for this model and empresa, wrapped
                // in a 200.
                return Ok(this.modulo.PesquisarProvidencias(model, empresa));
            }
            catch (Exception ex)
            {
                var excp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(excp.StatusCode ?? 500, excp.Value);
            }
        }
    }
}
