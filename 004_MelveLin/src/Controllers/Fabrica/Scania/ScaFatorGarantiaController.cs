/*
 * Provides create, read, update, delete and lookup endpoints for ScaFatorGarantia records under
 * Fabrica/Scania/ScaFatorGarantia, and each action delegates to the single ScaFatorGarantiaService
 * held by the controller. Records are keyed by Empresa, Revenda and CodFatorGarantia: list and
 * delete take these from the route, while fetch, create and update receive models in the request
 * body. Every service call gets null as its last argument. Every action catches any exception and
 * returns the status code and body from ExceptionManager.RetornaMensagemDeErro, defaulting to 500.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route(rota)]
    [ApiController]
    public class ScaFatorGarantiaController : MelveLinControllerBase<ScaFatorGarantiaController>
    {
        private const string rota = "Fabrica/Scania/ScaFatorGarantia";
        /// <summary>
        /// Declared nullable but always assigned here, which is why each action dereferences it
        /// with the null-forgiving operator.
        /// </summary>
        readonly ScaFatorGarantiaService? modulo = new ScaFatorGarantiaService();

        [HttpGet("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaFatorGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaFatorGarantiaModel>> ListaRegistrosScaFatorGarantia(int Empresa, int Revenda)
        {
            try
            {
                // Lists the records for the Empresa and Revenda values in the route; no other
                // filter is passed.
                return Ok(modulo!.ObterListaScaFatorGarantia(Empresa, Revenda, null));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpGet("ListaFatorGarantiaPorTipoServico/{Empresa}/{Revenda}/{TipoServico}")]
        [ProducesResponseType(200, Type = typeof(List<ScaFatorGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaFatorGarantiaModel>> ListaFatorGarantiaPorTipoServico(int Empresa, int Revenda, string TipoServico)
        {
            try
            {
                // Works like the plain list but is narrowed by TipoServico, which arrives as a
                // route string and is passed through without checks.
                return Ok(modulo!.ListaFatorGarantiaPorTipoServico(Empresa, Revenda, TipoServico, null));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaFatorGarantiaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaFatorGarantiaModel> ObtemRegistroScaFatorGarantia(ScaFatorGarantiaBaseModel Identificador)
        {
            try
            {
                // Identificador is bound from the JSON body as a ScaFatorGarantiaBaseModel, which
                // is why this read uses POST.
                return Ok(modulo!.ObterRegistroScaFatorGarantia(Identificador, null));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaFatorGarantia(ScaFatorGarantiaModel Registro)
        {
            try
            {
                // The whole ScaFatorGarantiaModel from the body goes to the service, and its
                // string result is sent back with 200.
                return Ok(modulo!.CriaRegistroScaFatorGarantia(Registro, null));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaFatorGarantia(ScaFatorGarantiaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update model has two parts: NovosDadosRegistro holds the new values and
                // IdentificadorRegistro picks the record to change. They are passed in that order,
                // data first and key second.
                return Ok(modulo!.AlteraRegistroScaFatorGarantia(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpDelete("ExcluiRegistro/{Empresa}/{Revenda}/{CodFatorGarantia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaFatorGarantia(int Empresa, int Revenda, int CodFatorGarantia)
        {
            try
            {
                // The full key comes from the route. For example, DELETE ExcluiRegistro/1/2/30
                // targets the record with Empresa 1, Revenda 2 and CodFatorGarantia 30.
                return Ok(modulo!.ExcluiRegistroScaFatorGarantia(Empresa, Revenda, CodFatorGarantia, null));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Unlike the other actions it declares no 412 response, only 200 with a SelRegistro and
        /// 500.
        /// </summary>
        [HttpPost("SelRegistroScaFatorGarantia")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroScaFatorGarantia(SelRegistroScaFatorGarantiaRequest filtro)
        {
            try
            {
                // Overwrites whatever the client sent, so this endpoint always runs a
                // single-choice selection. The assignment must happen before the service reads the
                // filter.
                filtro.MultiplaEscolha = false;
                return Ok(modulo!.SelRegistroScaFatorGarantia(filtro));
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
