using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.Fabrica.Ralretor.Modulo;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Geral;
using MelveLin.CRM;
using MelveLin.Utils.CNPComponentes;
using MelveLin.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica.Ralretor;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Controllers.FluxoAtendimento.Acompanhamento
{
    /// <summary>
    /// All actions below share this prefix. Route segments such as empresa, revenda and usuario
    /// bind by name to the int parameters, so renaming a parameter breaks the route.
    /// </summary>
    [Route("FluxoAtendimento/AcompanhamentoFAA")]
    [ApiController]
    public class AcompanhamentoFAAController : ControllerBase
    {
        /// <summary>
        /// One module instance is created per controller instance, and ASP.NET Core creates a
        /// controller per request, so this instance is never shared between requests.
        /// </summary>
        private readonly AcompanhamentoFaaModulo modulo = new AcompanhamentoFaaModulo();

        /// <summary>
        /// Retorna  os parametros necessarios para regra de negocio FAA24, FAA28, FAA29, FAA87 E FAA88
        /// </summary>
        /// <returns>ParametrosTelaAcompanhamentoContato</returns>
        /// <response code="200">Sucesso</response>
        ///<response code="500">Lançar Exceção</response>
        ///<response code="503">Erro Interno - Por favor verificar</response>
        [HttpGet]
        [Route("ParametrosTelaAcompanhamentoContato/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(ParametrosAcompanhamentoContatosFAA))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ParametrosAcompanhamentoContatosFAA> ParametrosTelaAcompanhamentoContato(int empresa, int revenda, int usuario)
        {
            try
            {
                // The parameters come straight from the route, and any exception from the module
                // falls to the catch below instead of escaping as an unhandled error.
                return Ok(modulo.ParametrosTela(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro decides both status and body for every action in this
                // controller, which is how the documented 412, 500 and 503 responses can all come
                // from one catch block.
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the mapped result carries no status code, 500 is used so a failure is never
                // reported as success.
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }

        ///<summary>
        ///Rotina usada para preencher o filtro de revendas do usuário
        ///</summary>
        ///<response code="200">Sucesso</response>
        ///<response code="500">Lançar Exceção</response>
        ///<response code="503">Erro Interno - Por favor verificar</response>
        [HttpPost]
        [Route("FiltroRevendas/{usuario}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGetRevenda(GerRevendaModulo pFiltro, int usuario)
        {
            try
            {
                // The trailing true is passed unchanged to the module and is the only difference
                // from other callers of SelRegistroGetRevenda. The usuario value comes from the
                // route, not from the posted filter.
                return Ok(new GerRevendaModulo().SelRegistroGetRevenda(pFiltro, usuario, true));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }

        ///<summary>
        ///Rotina usada para preencher os usuários por tipo de origem
        ///</summary>
        ///<response code="200">Sucesso</response>
        ///<response code="500">Lançar Exceção</response>
        ///<response code="503">Erro Interno - Por favor verificar</response>
        [HttpPost]
        [Route("SelRegistroUsuarioTipoOrigem")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroUsuarioTipoOrigem(SelRegistroUsuarioOrigem pFiltro)
        {
            try
            {
                // A fresh GerUsuario is built per call, and the posted filter goes through as is
                // with no checks in the controller.
                return Ok(new GerUsuario().SelRegistroUsuarioTipoOrigem(pFiltro));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }

        /// <summary>
        /// Rotina usada para preencher Origem de trafego (CRM)
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="500">Lançar Exceção</response>
        /// <response code="503">Erro Interno - Por favor verificar</response>
        [HttpPost]
        [Route("SelRegistroOrigemTrafego")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOrigemTrafego(SelRegistroOrigemTrafegoRequest pFiltro)
        {
            try
            {
                // The static call receives the table name "ORIGEM_TRAFEGO" and the column caption
                // "Código" as literals. Changing either string changes what the lookup reads or
                // shows.
                return Ok(CacOrigemTrafegoModulo.SelRegistroOrigemTrafego(pFiltro, true, "ORIGEM_TRAFEGO", "Código"));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }

        /// <summary>
        /// Rotina usada para preencher Sub tipo de trafego (CRM)
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="500">Lançar Exceção</response>
        /// <response code="503">Erro Interno - Por favor verificar</response>
        [HttpPost]
        [Route("SelRegistroSubtipoTrafego")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSubtipoTrafego(SelRegistroSubTipoTrafego pFiltro)
        {
            try
            {
                // A new module instance is created per call, and the filter passes straight
                // through with no extra flags.
                return Ok(new CacSubtipoTrafegoModulo().SelRegistroSubtipoTrafego(pFiltro));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }

        /// <summary>
        /// Rotina usada para preencher Time Venda / Revenda (Acompanhmento de contatos e acompanhamendo de providencias)
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="500">Lançar Exceção</response>
        /// <response code="503">Erro Interno - Por favor verificar</response>
        [HttpPost]
        [Route("SelRegistroTimeVendaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTimeVendaRevenda(SelRegistroTimeVendaRevendas pFiltro)
        {
            try
            {
                // The true flag is passed unchanged to the module, and this one lookup serves both
                // the contacts screen and the pending-actions screen.
                return Ok(new FatTimeVendaModulo().SelRegistroTimeVendaRevenda(pFiltro, true));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }

        /// <summary>
        /// Rotina usada para preenchimento de eventos da tela da agenda (CRM)
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="500">Lançar Exceção</response>
        /// <response code="503">Erro Interno - Por favor verificar</response>
        [HttpPost]
        [Route("SelRegistroEmpresaEventos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaEventos(SelRegistroEventos pFiltro)
        {
            try
            {
                // The fixed 0 and true arguments are always sent, so no caller of this endpoint
                // can choose other values for them.
                return Ok(new CacListaEventosModulo().SelRegistroEmpresaEventos(pFiltro, 0, true));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }

        /// <summary>
        /// Rotina usada para preencher dashboard
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="500">Lançar Exceção</response>
        /// <response code="503">Erro Interno - Por favor verificar</response>
        [HttpPost]
        [Route("SelRegistroBuscaLeadsLANRERIA")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroBuscaLeadsLANRERIA(SelRegistroLeadsLANRERIA pFiltro)
        {
            try
            {
                // The summary speaks of a dashboard, yet this action returns the LANRERIA lead lookup
                // built by LanreriaStatusLeadModulo.
                return Ok(new LanreriaStatusLeadModulo().SelRegistroLeadsLANRERIA(pFiltro, true));
            }
            catch (Exception exception)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }
        /// <summary>
        /// Retorna  dados de Acompanhamento de contatos
        /// </summary>
        /// <returns>RequestAcompanhamentoContatos</returns>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Usuário Inválido</response>
        ///<response code="500">Lançar Exceção</response>
        ///<response code="503">Erro Interno - Por favor verificar</response>
        [HttpPost]
        [Route("BuscarAcompanhamentoContato")]
        [ProducesResponseType(200, Type = typeof(List<AcompanhamentoFAAModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AcompanhamentoFAAModel>> BuscarAcompanhamentoContato(RequestAcompanhamentoContatos model)
        {
            try
            {
                // The 412 for an invalid user can only come from the shared error mapping below,
                // since this action has no user check of its own.
                return Ok(modulo.BuscarAcompanhamentoContato(model));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }

        /// <summary>
        /// Retorna  dados de Acompanhamento de Providencias
        /// </summary>
        /// <returns>RequestAcompanhamentoProvidencias</returns>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Usuário Inválido</response>
        ///<response code="500">Lançar Exceção</response>
        ///<response code="503">Erro Interno - Por favor verificar</response>
        [HttpPost]
        [Route("BuscarAcompanhamentoProvidencias")]
        [ProducesResponseType(200, Type = typeof(List<AcompanhamentoProvidenciasFAAModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AcompanhamentoProvidenciasFAAModel>> BuscarAcompanhamentoProvidencias(RequestAcompanhamentoProvidencias model)
        {
            try
            {
                // Same contract as the contacts search: the module does all validation, and its
                // failures reach the client through the shared mapper.
                return Ok(modulo.BuscarAcompanhamentoProvidencias(model));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }

        /// <summary>
        /// Retorna  dados de visitas e clientes da agenda
        /// </summary>
        /// <returns>BuscarVisitasClientesAgendaRequest</returns>
        /// <response code="200">Sucesso</response>
        /// <response code="412">Usuário Inválido</response>
        ///<response code="500">Lançar Exceção</response>
        ///<response code="503">Erro Interno - Por favor verificar</response>
        [HttpPost]
        [Route("BuscarVisitasClientesAgenda")]
        [ProducesResponseType(200, Type = typeof(List<BuscarVisitasClientesAgenda>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscarVisitasClientesAgenda>> BuscarVisitasClientesAgenda(BuscarVisitasClientesAgendaRequest model)
        {
            try
            {
                // The shared controller-level module instance serves this search too, and every
                // failure goes through the same status mapping as the other actions.
                return Ok(modulo.BuscarVisitasClientesAgenda(model));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? StatusCodes.Status500InternalServerError,
                    objectResult.Value);
            }
        }
    }
}
