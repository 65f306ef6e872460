/*
 * Provides list, fetch, create, update and delete endpoints for ScaPreviaValAtendimento records,
 * each forwarding its input to the one module instance held by the controller. Listing filters by
 * Empresa and Revenda taken from the path, and fetching posts an identifier model. Deletion names
 * a record by Empresa, Revenda and ScaPedido in the path. Every action uses the same guard: the
 * module result goes back with 200, and any exception is passed to
 * ExceptionManager.RetornaMensagemDeErro, whose status code and value become the response.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaPreviaValAtendimento/ScaPreviaValAtendimento")]
    [ApiController]
    public class ScaPreviaValAtendimentoController : ControllerBase
    {
        /// <summary>
        /// Repeats the path given in the class Route attribute; each action route below is appended
        /// to that path.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaPreviaValAtendimento/ScaPreviaValAtendimento";
        private readonly ScaPreviaValAtendimentoModulo modulo = new ScaPreviaValAtendimentoModulo();

        #region ScaPreviaValAtendimento

        /// <summary>
        /// AcceptVerbs("GET") restricts this route to GET, with the same effect as HttpGet; Empresa
        /// and Revenda bind from the path segments.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaPreviaValAtendimentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaPreviaValAtendimentoModel>> ListaRegistrosScaPreviaValAtendimento(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.ObterListaScaPreviaValAtendimento(Empresa, Revenda));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the error helper leaves StatusCode null, the response falls back to 500
                // with the helper's Value as the body.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// This read is served over POST: the identifier model binds from the request body, which
        /// is the ApiController default for complex parameters.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaPreviaValAtendimentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaPreviaValAtendimentoModel> ObtemRegistroScaPreviaValAtendimento(ScaPreviaValAtendimentoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaPreviaValAtendimento(Identificador));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaPreviaValAtendimento(ScaPreviaValAtendimentoModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaPreviaValAtendimento(Registro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The update model carries two parts, so the identifier that locates the existing record
        /// is sent separately from the replacement data, and the two may differ.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaPreviaValAtendimento(ScaPreviaValAtendimentoEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroScaPreviaValAtendimento(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The three keys come from int path segments; a segment that is not a number fails model
        /// binding, and ApiController answers with an automatic 400 before this method runs.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{ScaPedido}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaPreviaValAtendimento(int Empresa, int Revenda, int ScaPedido)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaPreviaValAtendimento(Empresa, Revenda, ScaPedido));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion
    }
}
