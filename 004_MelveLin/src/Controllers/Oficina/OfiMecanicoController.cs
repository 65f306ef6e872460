/*
 * Serves mechanic lookups for the workshop under Oficina/Mecanico: a list for an Empresa and
 * Revenda pair, a SelRegistro selection search, and a single mechanic by code. Each action makes
 * one call on an OfiMecanicoModulo. Any exception is passed to
 * ExceptionManager.RetornaMensagemDeErro, and the action answers with the ObjectResult's status
 * and body. The list and search actions create a new module on every call, while the single lookup
 * uses the field created with the controller.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/Mecanico")]
    [ApiController]
    public class OfiMecanicoController : ControllerBase
    {
        /// <summary>
        /// This instance is created together with the controller, and only ObterMecanico uses it.
        /// </summary>
        private readonly OfiMecanicoModulo ofiMecanicoModulo = new OfiMecanicoModulo();

        /// <summary>
        /// Login is bound from the optional "login" request header and is null when that header is
        /// missing. It is passed last to ObtemMecanico, after the fixed values true and null.
        /// </summary>
        [HttpGet]
        [Route("ObterListaMecanico/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(IList<OfiMecanicoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiMecanicoModel>> ObterListaMecanico(int Empresa, int Revenda,[FromHeader(Name = "login")] string Login = null)
        {
            try
            {
                var result = new OfiMecanicoModulo().ObtemMecanico(Empresa,Revenda,true, null, Login);
                // The result is returned without Ok and relies on the implicit conversion of
                // ActionResult<T>, so a successful call still answers 200 with the list as the
                // body.
                return result;

            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // ObjectResult.StatusCode is nullable. When the error model leaves it unset, the
                // response falls back to 500 and uses the model's Value as the body.
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost]
        [Route("ObterSelRegistroOfiMecanico")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfiMecanico(OfiMecanicoSelRegistro filtro)
        {
            try
            {
                // Because of [ApiController], the complex filter is bound from the request body.
                // It is passed to SelRegistroOfiMecanico together with the fixed value 0.
                var result = new OfiMecanicoModulo().SelRegistroOfiMecanico(filtro, 0);
                return Ok(result);

            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }
        [HttpGet]
        [Route("ObterMecanico/{Empresa}/{Revenda}/{Mecanico}")]
        [ProducesResponseType(typeof(OfiMecanicoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<OfiMecanicoModel> ObterMecanico(int Empresa, int Revenda, int Mecanico)
        {
            try
            {
                // This call uses the shared field, and its last argument is always null.
                var result = ofiMecanicoModulo.ObterOfiMecanico(Empresa, Revenda, Mecanico, null);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }

        }
    }
}
