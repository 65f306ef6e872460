/*
 * Serves the workshop agenda screen over HTTP: it lists and edits appointments, deletes them,
 * builds a PDF report, initializes the screen and offers model and seller lookups. Most actions
 * delegate to one agenda module held in a field, while the lookups and the deletion's contact
 * dependency use other modules created on the spot. Each action wraps its call in the same
 * try/catch, which maps any exception to a status code through ExceptionManager with 500 as the
 * fallback. The report action also writes response headers before returning the bytes as a PDF
 * file.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.CRM.Modulo;
using System.Net.Mime;

namespace MelveLin.Controllers.Oficina.ProgramacaoOficina
{
    [Route("Oficina/ProgramacaoOficina/AgendaOficina")]
    [ApiController]
    public class OfiMntAgendaTempoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a new controller instance for each request by default, so this
        /// module instance is shared only by the actions of one request and not across requests.
        /// </summary>
        private readonly OfiMntAgendaTempoModulo _Modulo = new();

        [HttpPost("ListarAgendaOficina")]
        [ProducesResponseType(typeof(AgendaTempoResponseModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<AgendaTempoResponseModel> ListarAgendaOficina([FromBody] OfiMntAgendaTempoRequestModel request)
        {
            try
            {
                return Ok(_Modulo.ListarAgendaOficina(request));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroModelo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroModelo([FromBody] SelRegistroModeloRequest request)
        {
            try
            {
                // The model lookup is handed the request with 0 and false as its extra arguments,
                // and those arguments differ from the seller lookup below.
                return Ok(new VeiModeloModulo().SelRegistroModelo(request, 0, false));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroVendedor")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVendedor([FromBody] FatVendedorModulo request)
        {
            try
            {
                // The seller lookup is a static call on FatVendedorModulo that takes the bound
                // body itself as its first argument, followed by 1 and false.
                return Ok(FatVendedorModulo.SelRegistroVendedor(request, 1, false));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpPost("GerarRelatorio")]
        [ProducesResponseType(typeof(byte[]), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<byte[]> GerarRelatorio([FromBody] OfiMntAgendaTempoRequestModel request)
        {
            try
            {
                byte[] response = _Modulo.GerarRelatorio(request);
                // ContentDisposition with Inline set to true produces an inline disposition that
                // carries the file name. This lets a browser show the PDF in place while still
                // offering AgendaDaOficina.pdf as the name when the file is saved.
                var cd = new ContentDisposition
                {
                    FileName = "AgendaDaOficina.pdf",
                    Inline = true,
                };
                // Headers.Add has dictionary semantics, so it would throw if the same header were
                // already set on this response. These lines run on a fresh response, and the
                // X-Content-Type-Options nosniff header tells browsers to keep the declared
                // application/pdf type.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                // File sets the response body and the Content-Type from the byte array. If the
                // module throws before this point, the catch block returns the mapped error
                // instead of a PDF.
                return File(response, "application/pdf");
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        /// <summary>
        /// This is a GET, so all values come from route segments and none from a body. Empresa,
        /// revenda and origem are bound as ints, which means a non-numeric segment fails model
        /// binding before the method runs.
        /// </summary>
        [HttpGet("InicializaTela/{empresa}/{revenda}/{usuario}/{origem}")]
        [ProducesResponseType(typeof(AgendaTempoInicializaTelaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<AgendaTempoInicializaTelaModel> InicializaTela(int empresa, int revenda, int origem)
        {
            try
            {
                return Ok(_Modulo.InicializaTela(empresa, revenda, origem));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpPut("AlterarAgendamento")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarAgendamento([FromBody] OfiMntAgendaTempoAlterarRequestModel request)
        {
            try
            {
                return Ok(_Modulo.AlterarAgendamento(request));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        /// <summary>
        /// The route requires all four segments. The contato segment binds to a long, and
        /// confirmaExclusao stays a raw string that is passed to the module unchanged.
        /// </summary>
        [HttpDelete("ExcluirAgendamento/{empresa}/{revenda}/{contato}/{confirmaExclusao}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluirAgendamento(int empresa, int revenda, long contato, string confirmaExclusao)
        {
            try
            {
                // A new CacContatoModulo is handed to the agenda module, so the deletion works
                // with contact data through the instance supplied here.
                return Ok(_Modulo.ExcluirAgendamento(empresa, revenda, contato, confirmaExclusao, new CacContatoModulo()));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }
    }
}
