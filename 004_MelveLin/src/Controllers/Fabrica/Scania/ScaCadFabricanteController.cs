/*
 * Exposes HTTP endpoints for the manufacturer register: listing, fetching one record, creating,
 * updating, deleting and filtered selection. Each action passes its input straight to the
 * ScaCadFabricanteService held in modulo and wraps the result in 200 OK. Each exception is caught
 * and handed to ExceptionManager.RetornaMensagemDeErro, which supplies the status code and body;
 * 500 is used when it gives no code. Creation also turns a unique-key violation into 412. Because
 * of [ApiController], complex parameters are read from the JSON request body.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using Swashbuckle.AspNetCore.Annotations;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Controllers.Fabrica.Scania
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// Each action's own Route is appended to this prefix, so the list is served at
    /// Fabrica/Scania/ScaCadFabricante/Lista.
    /// </summary>
    [Route("Fabrica/Scania/ScaCadFabricante")]
    [ApiController]
    public class ScaCadFabricanteController : ControllerBase
    {
        #region Constantes
        private const string rota = "Fabrica/Scania/ScaCadFabricante";
        #endregion

        #region Módulos
        /// <summary>
        /// The service is created inline with the controller. Under the framework's default
        /// activation a controller, and so this service, is built for each request, so this field
        /// shares no state between requests.
        /// </summary>
        readonly ScaCadFabricanteService modulo = new ScaCadFabricanteService();
        readonly FatClienteModulo moduloFatCliente = new FatClienteModulo();
        #endregion

        #region Métodos 

        /// <summary>
        /// Returns the full list from the service with no paging or filter.
        /// </summary>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaCadFabricanteModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCadFabricanteModel>> ListaRegistrosScaCadFabricante()
        {
            try
            {
                return Ok(modulo.ObterListaScaCadFabricante());
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro decides the response. When its StatusCode is null the
                // response falls back to 500 with the same body, and every action below repeats
                // this pattern.
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// Follows the same pattern as Lista, but the list comes from the service's
        /// ObterListaInfoCliente.
        /// </summary>
        [HttpGet]
        [Route("ListaInfoCliente")]
        [ProducesResponseType(200, Type = typeof(List<ScaCadFabricanteResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCadFabricanteModel>> ListaInfoCliente()
        {
            try
            {
                return Ok(modulo.ObterListaInfoCliente());
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// Uses POST so the key model can be sent in the request body. The service looks the record
        /// up by that key.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCadFabricanteModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCadFabricanteModel> ObtemRegistroScaCadFabricante(ScaCadFabricanteBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCadFabricante(Identificador));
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
        public ActionResult<string> CriaRegistroScaCadFabricante(ScaCadFabricanteModel Registro)
        {
            try
            {                
                    // The 200 body is the string that the service's create method returns.
                    return Ok(modulo.CriaRegistroScaCadFabricante(Registro));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);

                // The exception text is matched against the database's unique-key violation
                // message. On a match the status is forced to 412, whatever objReturn carries, but
                // the body still comes from objReturn, which is why objReturn is built first. For
                // example, inserting a record that repeats a value under a unique key returns 412
                // instead of falling through to objReturn's code or 500.
                if (ex.Message.Contains("Violação da restrição UNIQUE KEY"))
                    return StatusCode(412, objReturn.Value);

                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// The body holds the new data and the key of the record to change. Both are passed to the
        /// service separately, new data first.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCadFabricante(ScaCadFabricanteEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroScaCadFabricante(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// CodFabricante is taken from the last URL segment. A segment that is not an integer fails
        /// model binding, and [ApiController] answers 400 before this method runs.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistroScaCadFabricante/{CodFabricante}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaCadFabricante(int CodFabricante)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaCadFabricante(CodFabricante));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// The filter is bound from the body as a ScaCadFabricanteService object and passed
        /// unchanged to the service's CNPJ/name selection method.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroScaCadFabricanteCnpjNome")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroScaCadFabricanteCnpjNome(ScaCadFabricanteService filtro)
        {
            try
            {
                return Ok(modulo.SelRegistroScaCadFabricanteCnpjNome(filtro));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }


        /// <summary>
        /// Differs from the previous action only in the service method it calls, and it declares no
        /// 412 response.
        /// </summary>
        [HttpPost]
        [Route("SelecionaScaCadFabricante")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaScaCadFabricante(ScaCadFabricanteService filtro)
        {
            try
            {
                return Ok(modulo.SelRegistroScaCadFabricante(filtro));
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
