/*
 * Exposes HTTP endpoints for the failure register: listing, fetching one record, creating,
 * updating and filtered selection. It has no delete action. Create and update receive request
 * DTOs, which GetRegistro converts before they reach the ScaCadFalhasService in modulo. Errors
 * take the same path as in the manufacturer controller: ExceptionManager.RetornaMensagemDeErro
 * supplies the status and body, 500 is used when no status is given, and creation maps a
 * unique-key violation to 412.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;

namespace MelveLin.Controllers.Fabrica.Scania
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// The prefix has no trailing s, unlike the class name, so clients call paths such as
    /// Fabrica/Scania/ScaCadFalha/Lista.
    /// </summary>
    [Route("Fabrica/Scania/ScaCadFalha")]
    [ApiController]
    public class ScaCadFalhasController : ControllerBase
    {
        #region Constantes
        private const string rota = "Fabrica/Scania/ScaCadFalha";
        #endregion

        #region Módulos
        /// <summary>
        /// Built along with the controller, the same way as the service in the manufacturer
        /// controller.
        /// </summary>
        readonly ScaCadFalhasService modulo = new ScaCadFalhasService();
        #endregion

        #region Métodos 

        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaCadFalhasModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCadFalhasModel>> ListaRegistrosScaCadFalhas()
        {
            try
            {
                return Ok(modulo.ObterListaScaCadFalhas());
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }


        /// <summary>
        /// The key model comes from the request body, and the service returns the matching record.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCadFalhasModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCadFalhasModel> ObtemRegistroScaCadFalhas(ScaCadFalhasBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCadFalhas(Identificador));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }


        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCadFalhas(ScaCadFalhasRequest Registro)
        {
            try
            {

                // GetRegistro runs inside the try, so an exception from the conversion is reported
                // the same way as a service failure.
                return Ok(modulo.CriaRegistroScaCadFalhas(Registro.GetRegistro()));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);

                // Uses the same message match as the manufacturer create: a unique-key violation
                // returns 412 with objReturn's body.
                if (ex.Message.Contains("Violação da restrição UNIQUE KEY"))
                    return StatusCode(412, objReturn.Value);

                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }


        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCadFalhas(ScaCadFalhasUpdateRequest Registro)
        {
            try
            {
                // The target key is rebuilt from the request's IdFalha alone, and GetRegistro
                // supplies the new values. The update therefore goes to the record whose IdFalha
                // the client sent, and any other key fields in the request are ignored.
                return Ok(modulo.AlteraRegistroScaCadFalhas(Registro.GetRegistro(),new ScaCadFalhasBaseModel(){ IdFalha = Registro.IdFalha}));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }


        /// <summary>
        /// Takes the shared SelRegistroFiltroRequest filter type and returns the service's
        /// SelRegistro result unchanged.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroScaCadFalhas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroScaCadFalhas(SelRegistroFiltroRequest filtro)
        {
            try
            {
                return Ok(modulo.SelRegistroScaCadFalhas(filtro));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        #endregion
    }
}
