/*
 * Serves list, lookup, create, update and delete endpoints for NorvinoPromoCupom records under
 * BeltaroPromo/NorvinoPromoCupom, each delegating to one NorvinoPromoCupomModulo call. A
 * successful call returns 200 OK with the module's result. Lookup and create take JSON bodies,
 * update unpacks a wrapper into new data plus identifier, and delete reads a long id from the
 * path. Any exception is converted by ExceptionManager.RetornaMensagemDeErro into a status and
 * body, and 500 is used when it supplies no status.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.Application.BeltaroPromo;


namespace MelveLin.Controllers.BeltaroPromo
{
    [Route(rota)]
    [ApiController]
    public class NorvinoPromoCupomController : ControllerBase
    {
        /// <summary>
        /// Instantiated per controller, and controllers are per request by default, so each request
        /// works with a fresh module.
        /// </summary>
        private readonly NorvinoPromoCupomModulo modulo = new NorvinoPromoCupomModulo();
        /// <summary>
        /// Used by the class-level Route attribute, which needs a constant; action routes are
        /// appended, so Lista is served at BeltaroPromo/NorvinoPromoCupom/Lista.
        /// </summary>
        private const string rota = "BeltaroPromo/NorvinoPromoCupom";


        /// <summary>
        /// The 412 entry only describes the API; no code here sets it, so it can appear only
        /// through the status chosen by the exception mapper.
        /// </summary>
        [Route("Lista")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.BeltaroPromo.NorvinoPromoCupomModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.BeltaroPromo.NorvinoPromoCupomModel>> ListaRegistrosNorvinoPromoCupom()
        {
            try
            {
                return Ok(this.modulo.ObterListaNorvinoPromoCupom());
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The ?? gives 500 when the mapper returns no StatusCode, and this same handling
                // closes every action below.
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// POST carries the NorvinoPromoCupomBaseModel identifier in the JSON body, not in the URL.
        /// </summary>
        [Route("ObtemRegistro")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(DTO.Models.BeltaroPromo.NorvinoPromoCupomModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Models.BeltaroPromo.NorvinoPromoCupomModel> ObtemRegistroNorvinoPromoCupom(DTO.Models.BeltaroPromo.NorvinoPromoCupomBaseModel Identificador)
        {
            try
            {
                return Ok(this.modulo.ObterRegistroNorvinoPromoCupom(Identificador));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        [Route("CriaRegistro")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroNorvinoPromoCupom(DTO.Models.BeltaroPromo.NorvinoPromoCupomModel Registro)
        {
            try
            {
                return Ok(this.modulo.CriaRegistroNorvinoPromoCupom(Registro));
                
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// NovosDadosRegistro supplies the replacement values and IdentificadorRegistro picks the
        /// record; the module receives them in that order.
        /// </summary>
        [Route("AlteraRegistro")]
        [AcceptVerbs("PUT")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroNorvinoPromoCupom(DTO.Models.BeltaroPromo.NorvinoPromoCupomEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(this.modulo.AlteraRegistroNorvinoPromoCupom(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));

            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }



        /// <summary>
        /// Id binds from the path as a long, so ExcluiRegistro/15 calls
        /// ExcluiRegistroNorvinoPromoCupom(15); non-numeric input fails binding and [ApiController]
        /// returns 400.
        /// </summary>
        [Route("ExcluiRegistro/{Id}")]
        [AcceptVerbs("DELETE")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroNorvinoPromoCupom(long Id)
        {
            try
            {
                return Ok(this.modulo.ExcluiRegistroNorvinoPromoCupom(Id));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


    }
}
