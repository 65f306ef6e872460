/*
 * Serves list, lookup, create, update and delete endpoints for NorvinoPromoCartao records, and
 * each one delegates to a single NorvinoPromoCartaoModulo call. A successful call is answered with
 * 200 OK and the module's return value. Lookup and create read their input from the JSON body,
 * update splits a wrapper model into new data and an identifier, and delete takes a numeric id
 * from the path. Exceptions from the module are mapped to a status and body by
 * ExceptionManager.RetornaMensagemDeErro, with 500 when no status is set.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.Application.BeltaroPromo;


namespace MelveLin.Controllers.BeltaroPromo
{
    /// <summary>
    /// This route is a literal, unlike the other controllers, so this controller sits under "teste"
    /// and not "BeltaroPromo".
    /// </summary>
    [Route("teste/NorvinoPromoCartao")]
    [ApiController]
    public class NorvinoPromoCartaoController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance, and controllers are built per request by default,
        /// so requests share no module state through this field.
        /// </summary>
        private readonly NorvinoPromoCartaoModulo modulo = new NorvinoPromoCartaoModulo();
        private const string rota = "teste/NorvinoPromoCartao";


        /// <summary>
        /// Resolves to teste/NorvinoPromoCartao/Lista; no code here sets the listed 412 directly,
        /// so it can only arise from the status the exception mapper returns.
        /// </summary>
        [Route("Lista")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.BeltaroPromo.Motor.NorvinoPromoCartaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.BeltaroPromo.Motor.NorvinoPromoCartaoModel>> ListaRegistrosNorvinoPromoCartao()
        {
            try
            {
                return Ok(this.modulo.ObterListaNorvinoPromoCartao());
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Falls back to 500 when the mapper sets no StatusCode; otherwise its code and
                // Value pass through unchanged, the same as in every action of this controller.
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// Lookup uses POST, so the identifying fields of NorvinoPromoCartaoBaseModel travel in the
        /// JSON request body and not in the URL.
        /// </summary>
        [Route("ObtemRegistro")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(DTO.Models.BeltaroPromo.Motor.NorvinoPromoCartaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Models.BeltaroPromo.Motor.NorvinoPromoCartaoModel> ObtemRegistroNorvinoPromoCartao(DTO.Models.BeltaroPromo.Motor.NorvinoPromoCartaoBaseModel Identificador)
        {
            try
            {
                return Ok(this.modulo.ObterRegistroNorvinoPromoCartao(Identificador));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// The new record comes from the JSON body, and the module's string result is returned with
        /// 200.
        /// </summary>
        [Route("CriaRegistro")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroNorvinoPromoCartao(DTO.Models.BeltaroPromo.Motor.NorvinoPromoCartaoModel Registro)
        {
            try
            {
                return Ok(this.modulo.CriaRegistroNorvinoPromoCartao(Registro));
                
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// The wrapper carries two parts: NovosDadosRegistro holds the replacement values and
        /// IdentificadorRegistro selects the record, and they go to the module in that order.
        /// </summary>
        [Route("AlteraRegistro")]
        [AcceptVerbs("PUT")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroNorvinoPromoCartao(DTO.Models.BeltaroPromo.Motor.NorvinoPromoCartaoEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(this.modulo.AlteraRegistroNorvinoPromoCartao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));

            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }



        /// <summary>
        /// Id is a long taken from the path, so DELETE teste/NorvinoPromoCartao/ExcluiRegistro/42
        /// calls ExcluiRegistroNorvinoPromoCartao(42); a non-numeric segment fails binding and gets
        /// a 400 from [ApiController].
        /// </summary>
        [Route("ExcluiRegistro/{Id}")]
        [AcceptVerbs("DELETE")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroNorvinoPromoCartao(long Id)
        {
            try
            {
                return Ok(this.modulo.ExcluiRegistroNorvinoPromoCartao(Id));
            }
            catch (Exception e)
            {
                var objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


    }
}
