/*
 * Serves list, read, create, update and delete endpoints, plus a selection-data endpoint, for
 * RennotiaKpi records under Oficina/Gestao/RennotiaKpi. Each endpoint delegates to one module
 * instance kept in a field. The list and SelRegistro endpoints use GET, the single read and create
 * use POST with JSON bodies, update uses PUT with a combined body, and delete takes the KPI code
 * from the path. Every action wraps its call in the same try/catch, returning the module's result
 * as 200. Otherwise it returns the exception helper's value with the helper's status code, falling
 * back to 500.
 */
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Gestao.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Gestao
{
    [ApiController]
    [Route(rota)]
    public class RennotiaKpiController : ControllerBase
    {
        /// <summary>
        /// Used by the class-level Route attribute, so every action path starts with
        /// Oficina/Gestao/RennotiaKpi; for example, Lista becomes Oficina/Gestao/RennotiaKpi/Lista.
        /// </summary>
        private const string rota = "Oficina/Gestao/RennotiaKpi";
        /// <summary>
        /// Built per controller instance; with the default per-request controller creation, no
        /// module state is shared between requests.
        /// </summary>
        readonly RennotiaKpiModulo modulo = new RennotiaKpiModulo();

        [Route("Lista")]
        [HttpGet]
        [ProducesResponseType(typeof(List<RennotiaKpiModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaKpiModel>> ListaRegistrosRennotiaKpi()
        {
            try
            {
                return Ok(modulo.ObterListaRennotiaKpi());
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the helper's result has no status code, 500 is used; otherwise its own
                // code, such as 412, is returned with its value.
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }


        /// <summary>
        /// A POST is used so the identifier model arrives in the JSON body rather than the query
        /// string.
        /// </summary>
        [Route("ObtemRegistro")]
        [HttpPost]
        [ProducesResponseType(typeof(RennotiaKpiModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaKpiModel> ObtemRegistroRennotiaKpi(RennotiaKpiBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroRennotiaKpi(Identificador));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }


        [Route("CriaRegistro")]
        [HttpPost]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroRennotiaKpi(RennotiaKpiModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroRennotiaKpi(Registro));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }


        [Route("AlteraRegistro")]
        [HttpPut]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroRennotiaKpi(RennotiaKpiEstruturaUpdateModel Registro)
        {
            try
            {
                // The body holds the new data and the identifier of the target record, which the
                // module receives as two arguments. A null Registro would throw inside the try and
                // reach the catch.
                return Ok(modulo.AlteraRegistroRennotiaKpi(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }


        /// <summary>
        /// CodKpi binds from the path, so DELETE .../ExcluiRegistro/12 passes 12. A non-int segment
        /// fails binding, and ApiController returns 400 without calling the module.
        /// </summary>
        [Route("ExcluiRegistro/{CodKpi}")]
        [HttpDelete]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroRennotiaKpi(int CodKpi)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroRennotiaKpi(CodKpi));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }

        /// <summary>
        /// Empresa and Revenda are simple types on a GET, so under ApiController they bind from the
        /// query string, as in ?Empresa=1&amp;Revenda=2. Non-numeric values fail binding and yield
        /// 400.
        /// </summary>
        [HttpGet("SelRegistro")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistro(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.SelRegistro(Empresa, Revenda));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }
    }
}
