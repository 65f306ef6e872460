/*
 * Exposes HTTP endpoints for the Kaizen parts spreadsheet. Two GET calls return default parameters
 * and a SelRegistro record from GerRevendaModulo. Two POST calls take a filter body and return the
 * generated file, one through the module's Base64 method and one through its byte method. Each
 * action hands all the work to a module and only translates the outcome: success becomes 200 with
 * the module's value, and any exception becomes the status code and body built by
 * ExceptionManager.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using MelveLin.ExceptionManager;
using static MelveLin.DTO.Models.Fabrica.Selrozo.ToyPlanilhaKaizenPecasModel;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    [Route("Fabrica/Selrozo/Relatorios/ToyPlanilhaKaizenPecas")]
    [ApiController]
    public class ToyPlanilhaKaizenPecasController : ControllerBase
    {
        /// <summary>
        /// One module instance is shared by the defaults action and both file actions of this
        /// controller, while the revenda action builds its own GerRevendaModulo.
        /// </summary>
        private readonly ToyPlanilhaKaizenPecasModulo toyPlanilhaKaizenPecasModulo = new();

        [AcceptVerbs("GET")]
        [Route("ObterParametrosPlanilhaKaizenPecas")]
        [ProducesResponseType(200, Type = typeof(ToyPlanilhaKaizenPecasParametrosDefault))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyPlanilhaKaizenPecasParametrosDefault> ObterParametros()
        {
            try
            {
                // The defaults come from the module with no input, so this action takes no route
                // or query values.
                return Ok(toyPlanilhaKaizenPecasModulo.ObterParametrosDefault());
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into a result whose StatusCode and
                // Value become the response; all four actions repeat this same mapping.
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result carries no status code, 500 is used, so a caught
                // exception never reaches the client as a success.
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("SelecionaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda()
        {
            try
            {
                GerRevendaModulo GerRevenda = new();
                // A new GerRevendaModulo is created on each call instead of being kept in a field
                // like the spreadsheet module.
                return Ok(GerRevenda.SelRegistroGerRevenda());
            }
            catch (Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObterPlanilhaKaizenPecasBase64")]
        [ProducesResponseType(200, Type = typeof(ToyPlanilhaKaizenPecasArquivo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyPlanilhaKaizenPecasArquivo> ObterPlanilhaKaizenPecasBase64([FromBody] ToyPlanilhaKaizenPecasFiltros filtros)
        {
            try
            {
                // The filters are bound from the JSON body and passed on unchanged; this action
                // and the next differ only in which module method produces the file.
                return Ok(toyPlanilhaKaizenPecasModulo.ObterPlanilhaKaizenPecasBase64(filtros));
            }
            catch (Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObterPlanilhaKaizenPecasByte")]
        [ProducesResponseType(200, Type = typeof(ToyPlanilhaKaizenPecasArquivo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyPlanilhaKaizenPecasArquivo> ObterPlanilhaKaizenPecasByte([FromBody] ToyPlanilhaKaizenPecasFiltros filtros)
        {
            try
            {
                return Ok(toyPlanilhaKaizenPecasModulo.ObterPlanilhaKaizenPecasByte(filtros));
            }
            catch (Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
    }
}
