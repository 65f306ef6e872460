/*
 * Exposes AddressModulo's address operations as HTTP endpoints: country lookup, state and city
 * lookup and automatic retrieval, creation of state and city references, lookup and addition of
 * references, and listings of state and city codes. Every action builds its own AddressModulo,
 * passes it the bound arguments and returns its result in a 200 response. No state is kept between
 * requests, because the module instance is local to each action. Any exception goes through
 * ExceptionManager.RetornaMensagemDeErro, which supplies the status code and body, so all
 * endpoints share one error shape.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Address;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.PRIRALOR.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveLin.Controllers.Fabrica.PRIRALOR
{
    /// <summary>
    /// The [controller] token resolves to "Address", so every relative route below sits under
    /// Fabrica/PRIRALOR/Address, for example Fabrica/PRIRALOR/Address/Country/IdentificaCountry.
    /// [ApiController] returns 400 on invalid model state. It also infers where parameters come
    /// from: simple ones from the query string, complex ones such as StateModel and CityModel from
    /// the request body.
    /// </summary>
    [Route("Fabrica/PRIRALOR/[controller]")]
    [ApiController]
    public class AddressController : ControllerBase
    {
        /// <summary>
        /// Takes no input; the country data comes entirely from AddressModulo.GetCountryData.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(CountryModelApi))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Country/IdentificaCountry")]
        public async Task<ActionResult<ResponseModel<CountryModelApi>>> GetCountryData()
        {
            try
            {
                // A new module is created per call, so nothing computed for an earlier request is
                // reused here.
                var modulo = new MelveLin.Fabrica.PRIRALOR.Modulo.AddressModulo();
                var result = await modulo.GetCountryData();
                // The status is 200 whenever the module returns, whatever the ResponseModel holds;
                // only a thrown exception leads to a different code.
                return Ok(result);
            }
            catch (Exception ex)
            {
                // The catch takes every exception type, so any failure inside the module goes
                // through the same mapping.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapper supplies no status code, the response falls back to 500. For
                // example, a mapped StatusCode of 404 yields 404, and a null one yields 500; the
                // body is always the mapper's Value.
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// countryCode is a simple type, so under [ApiController] it binds from the query string
        /// even though the verb is POST, and it reaches the module unchanged.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(List<StateModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("State/IdentificaStates")]
        public async Task<ActionResult<ResponseModel<List<StateModel>>>> GetStateDataFromPRIRALOR(string countryCode)
        {
            try
            {
                var modulo = new MelveLin.Fabrica.PRIRALOR.Modulo.AddressModulo();
                var result = await modulo.GetStateDataFromPRIRALOR(countryCode);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// Takes no parameters; everything this state retrieval needs is obtained inside
        /// AddressModulo.GetStateDataAuto.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(StateModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("State/IntegracaoComDMS")]
        public async Task<ActionResult<ResponseModel<StateModel>>> GetStateDataAuto()
        {
            try
            {
                AddressModulo modulo = new();
                var result = await modulo.GetStateDataAuto();
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// Unlike CreateCityReference, this calls the module synchronously, so the request thread
        /// is held until the module returns; state is bound from the JSON request body.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(StateModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("State/CriaReferencia")]
        public ActionResult<ResponseModel<StateModel>> CreateStateReference(StateModel state)
        {
            try
            {
                AddressModulo modulo = new();
                var result = modulo.CreateStateReference(state);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// Both codes come from the query string and reach the module positionally as (countryCode,
        /// stateCode). Both are strings, so swapped arguments would still compile, and the order
        /// here has to match the module's signature.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(List<CityModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("City/IdentificaCity")]
        public async Task<ActionResult<ResponseModel<List<CityModel>>>> GetCityDataFromPRIRALOR(string countryCode, string stateCode)
        {
            try
            {
                var modulo = new MelveLin.Fabrica.PRIRALOR.Modulo.AddressModulo();
                var result = await modulo.GetCityDataFromPRIRALOR(countryCode, stateCode);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// Although it takes no input, this action answers POST, while the state counterpart
        /// answers GET, so clients must use the verb each route declares.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(CityModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("City/IntegracaoComDMS")]
        public async Task<ActionResult<ResponseModel<CityModel>>> GetCityDataAuto()
        {
            try
            {
                AddressModulo modulo = new();
                var result = await modulo.GetCityDataAuto();
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// city is read from the JSON request body, and unlike the state version the module call
        /// here is awaited.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(CityModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("City/CriaReferencia")]
        public async Task<ActionResult<ResponseModel<CityModel>>> CreateCityReference(CityModel city)
        {
            try
            {
                AddressModulo modulo = new();
                var result = await modulo.CreateCityReference(city);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// uf is read from the query string and passed straight to GetReferenciaEstado; the call is
        /// synchronous.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("City/SelecionaReferenciaEstado")]
        public ActionResult<ResponseModel<string>> GetReferenciaEstado(string uf)
        {
            try
            {
                AddressModulo modulo = new();
                var result = modulo.GetReferenciaEstado(uf);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// Mirrors GetReferenciaEstado for a municipality name, again called synchronously.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("City/SelecionaReferenciaMunicipio")]
        public ActionResult<ResponseModel<string>> GetReferenciaMunicipio(string municipio)
        {
            try
            {
                AddressModulo modulo = new();
                var result = modulo.GetReferenciaMunicipio(municipio);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// state and referencia both bind from the query string and are passed in that order; as
        /// both are strings, swapped arguments would still compile.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(ResponseModel<string>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("State/AdicionaReferenciaState")]
        public ActionResult<ResponseModel<string>> AdicionaReferenciaSate(string state, string referencia)
        {
            try
            {
                AddressModulo modulo = new();
                var result = modulo.AdicionaReferenciaState(state, referencia);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// Same binding and argument-order rule as the state variant, applied to a city.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(ResponseModel<string>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("City/AdicionaReferenciaCity")]
        public ActionResult<ResponseModel<string>> AdicionaReferenciaCity(string city, string referencia)
        {
            try
            {
                AddressModulo modulo = new();
                var result = modulo.AdicionaReferenciaCity(city, referencia);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// Returns the module's list of state codes; no filtering or paging happens here.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(ResponseModel<List<string>>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("State/ListagemStateCode")]
        public ActionResult<ResponseModel<List<string>>> RetornaListagemStateCode()
        {
            try
            {
                AddressModulo modulo = new();
                var result = modulo.RetornaListagemStateCode();
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

        /// <summary>
        /// City-code counterpart of the state listing, with no input and the same error mapping.
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(ResponseModel<List<string>>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("City/ListagemCityCode")]
        public ActionResult<ResponseModel<List<string>>> RetornaListagemCityCode()
        {
            try
            {
                AddressModulo modulo = new();
                var result = modulo.RetornaListagemCityCode();
                return Ok(result);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? StatusCodes.Status500InternalServerError, exception.Value);
            }
        }

    }
}
