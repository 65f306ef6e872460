/*
 * Serves list, read, create, update and delete endpoints, plus a selection-data endpoint, for
 * RennotiaEtapa records under Oficina/Gestao/RennotiaEtapa. Each endpoint forwards to one module
 * instance held in a field. The list and SelRegistro endpoints use GET, the single read uses POST
 * with an identifier body, create uses POST, update uses PUT, and delete uses DELETE with the code
 * in the path. Every action returns the module's result as 200 and sends any exception through the
 * shared helper, using the helper's status code, or 500 when none is set.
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
    public class RennotiaEtapaController : ControllerBase
    {
        /// <summary>
        /// Declared as a constant so the Route attribute can use it; each action appends its own
        /// segment, so Lista gives Oficina/Gestao/RennotiaEtapa/Lista.
        /// </summary>
        private const string rota = "Oficina/Gestao/RennotiaEtapa";
        /// <summary>
        /// Created with each controller instance, which ASP.NET Core makes per request by default,
        /// so each request talks to a new module.
        /// </summary>
        readonly RennotiaEtapaModulo modulo = new RennotiaEtapaModulo();

        [Route("Lista")]
        [HttpGet]
        [ProducesResponseType(typeof(List<RennotiaEtapaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaEtapaModel>> ListaRegistrosRennotiaEtapa()
        {
            try
            {
                return Ok(modulo.ObterListaRennotiaEtapa());
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }


        /// <summary>
        /// The lookup is a POST so the identifier model comes in the JSON body rather than the
        /// query string.
        /// </summary>
        [Route("ObtemRegistro")]
        [HttpPost]
        [ProducesResponseType(typeof(RennotiaEtapaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RennotiaEtapaModel> ObtemRegistroRennotiaEtapa(RennotiaEtapaBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroRennotiaEtapa(Identificador));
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
        public ActionResult<string> CriaRegistroRennotiaEtapa(RennotiaEtapaModel Registro)
        {
            try
            {
                // The 200 body is whatever string the module returns for the create; the
                // controller adds nothing to it.
                return Ok(modulo.CriaRegistroRennotiaEtapa(Registro));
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
        public ActionResult<string> AlteraRegistroRennotiaEtapa(RennotiaEtapaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries both the new data and the identifier of the record to
                // change, and the two are passed to the module separately. If Registro itself were
                // null, reading its members would throw inside the try, and the catch would map it
                // like any other error.
                return Ok(modulo.AlteraRegistroRennotiaEtapa(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }


        /// <summary>
        /// CodEtapa binds from the path segment: DELETE .../ExcluiRegistro/7 passes 7. A segment
        /// that is not an int fails binding, and ApiController answers 400 before the action runs.
        /// </summary>
        [Route("ExcluiRegistro/{CodEtapa}")]
        [HttpDelete]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroRennotiaEtapa(int CodEtapa)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroRennotiaEtapa(CodEtapa));
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The 412 declared above is API description metadata only; the action never builds
                // it, so it can only arrive through the helper's status code.
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }

        /// <summary>
        /// Takes no parameters, unlike the KPI controller's SelRegistro, which takes Empresa and
        /// Revenda.
        /// </summary>
        [HttpGet("SelRegistro")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistro()
        {
            try
            {
                return Ok(modulo.SelRegistro());
            }
            catch (System.Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }
    }
}
