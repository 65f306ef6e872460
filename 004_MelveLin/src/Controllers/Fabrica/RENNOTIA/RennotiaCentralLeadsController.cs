/*
 * Exposes lead-handling operations over one RennotiaCentralLeadsService: searching leads, changing
 * a lead's status, adding a client to a parts portfolio, reading a client's seller, and reading or
 * checking lead parameters, plus two selection lookups. The service instance is a field, shared by
 * every action on the same controller instance. Unlike the other two controllers, this one has no
 * exception filter. Each action instead wraps its service call in try/catch and turns the
 * exception into a response through ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.Application.Fabrica.RENNOTIA.Services;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    [Route("Fabrica.RENNOTIA/RennotiaCentralLeads")]
    [ApiController]
    public class RennotiaCentralLeadsController : ControllerBase
    {
        /// <summary>
        /// The service is created with the controller, so each controller instance gets its own
        /// service. ASP.NET Core normally builds a controller per request.
        /// </summary>
        private readonly RennotiaCentralLeadsService service = new();

        [AcceptVerbs("POST")]
        [Route("PesquisaFiltro")]
        [ProducesResponseType(200, Type = typeof(RennotiaLeadsEntradaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RennotiaLeadsEntradaModel>> PesquisaFiltro(FiltroPesquisaLeadsRennotia filtro)
        {
            try
            {
                return service.PesquisaFiltroLeads(filtro);
            }
            catch (Exception e)
            {
                // The mapped result supplies both the status and the body. When it carries no
                // status code, the ?? falls back to 500, and every catch block below follows the
                // same pattern.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AlteraSituacaoLead")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraSituacaoLead(AtualizaStatusLeadRennotiaRequest request)
        {
            try
            {
                // The service's string is converted implicitly into ActionResult<string>, so it is
                // sent as the 200 body.
                return service.AlteraSituacaoLeadRennotia(request);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InsereClienteCarteiraPecasLeadRennotia")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InsereClienteCarteiraPecasLeadRennotia(InsereClientePecasLeadRennotiaRequest request)
        {
            try
            {
                return service.InsereClienteCarteiraPecasLeadRennotia(request);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("RetornarVendedorCadastroCliente/{empresa}/{revenda}/{codCliente}")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> RetornarVendedorClienteCadastrado(int empresa, int revenda, int codCliente)
        {
            try
            {

                var result = service.RetornaVendedorCliente(empresa, revenda, codCliente);
                // A missing seller stays null instead of becoming 0. A service result of null
                // returns null, while a result of 17 returns 17 through GetValueOrDefault, so
                // seller code 0 and no seller remain distinct.
                return result == null
                    ? null
                    : result.GetValueOrDefault();
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The int parameters carry no binding attribute, so under [ApiController] empresa and
        /// revenda bind from the query string even though the verb is POST. The same holds for
        /// ObterParamentrosRennotiaCentralLeads and for the selecionados string below.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("VerificarParametrosRennotiaLead")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> VerificarParametrosExistentesRennotiaLead(int empresa, int revenda)
        {
            try
            {
                return service.VerificarParametrosExistentesRennotiaLead(empresa, revenda);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObterParamentrosRennotiaCentralLeads")]
        [ProducesResponseType(200, Type = typeof(ParametrosLeadRennotiaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ParametrosLeadRennotiaResult> ObterParamentrosRennotiaCentralLeads(int empresa, int revenda)
        {
            try
            {
                return service.ObterParamentrosRennotiaCentralLeads(empresa, revenda);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


        [AcceptVerbs("POST")]
        [Route("SelRegistroEmpresaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(string selecionados)
        {
            try
            {
                // This result is wrapped in Ok explicitly and returned as SelecionaEmpresaRevenda
                // produced it, with no call to execute().
                return Ok(service.SelecionaEmpresaRevenda(selecionados));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [HttpPost("SelRegistroVendedorFaa")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedorFaa(SelRegistroVendedoresFaaRequest request)
        {
            try
            {
                var result = service.SelecionaVendedorFaa(request);
                // execute() runs on the service's SelRegistro before it is wrapped in Ok, the same
                // pattern as SelRegistroCodigoTributacao in the import controller.
                result.execute();
                return Ok(result);
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }

        }
    }
}
