/*
 * Exposes HTTP endpoints for service-order type records: a list, two lookups, create, update and a
 * selection call, each forwarded to one ScaCadTipoOrdemServicoService owned by the controller.
 * Create and update first turn the request into a record with GetRegistro(). Update also receives
 * a separate key model built from the request's id. Every action shares the exception path through
 * RetornaMensagemDeErro, with 500 as the fallback and 412 for a unique-key violation on create.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaCadTipoOrdemServico")]
    [ApiController]
    public class ScaCadTipoOrdemServicoController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaCadTipoOrdemServico";
        /// <summary>
        /// There is one service instance per controller, and so one per request under ASP.NET
        /// Core's default controller activation.
        /// </summary>
        private readonly ScaCadTipoOrdemServicoService modulo = new ScaCadTipoOrdemServicoService();

        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<ScaCadTipoOrdemServicoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ScaCadTipoOrdemServicoModel>> ListaRegistrosScaCadTipoOrdemServico()
        {
            try
            {
                return Ok(modulo.ObterListaScaCadTipoOrdemServico());
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// There are two lookups: this one binds a ScaCadTipoOrdemServicoCodModel and calls the Cod
        /// service method, while ObtemRegistro below binds the base model; both return the same
        /// model type.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistroCod")]
        [ProducesResponseType(typeof(ScaCadTipoOrdemServicoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ScaCadTipoOrdemServicoModel> ObtemRegistroScaCadTipoOrdemServicoCod(ScaCadTipoOrdemServicoCodModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCadTipoOrdemServicoCod(Identificador));
            }
            catch (Exception ex)
            {
                // The helper supplies both the status and the body; when its StatusCode is null,
                // the response is 500 with the helper's Value.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(ScaCadTipoOrdemServicoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ScaCadTipoOrdemServicoModel> ObtemRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCadTipoOrdemServico(Identificador));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoRequest Registro)
        {
            try
            {
                // GetRegistro() converts the request into the record passed to the service, so the
                // service receives only that record and not the request itself.
                return Ok(modulo.CriaRegistroScaCadTipoOrdemServico(Registro.GetRegistro()));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A message containing this Portuguese unique-key text is answered with 412
                // instead of the helper's status, so a duplicate insert is reported as a failed
                // precondition rather than a 500.
                if (ex.Message.Contains("Violação da restrição UNIQUE KEY"))
                    return StatusCode(412, erro.Value);
                else
                    return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoUpdateRequest Registro)
        {
            try
            {
                // The key model holds only IdTipoOrdemServico taken from the request, separate
                // from the new values; IdTipoOrdemServico 3 gives { IdTipoOrdemServico = 3 } as
                // the second argument.
                return Ok(modulo.AlteraRegistroScaCadTipoOrdemServico(Registro.GetRegistro(), new ScaCadTipoOrdemServicoBaseModel { IdTipoOrdemServico = Registro.IdTipoOrdemServico }));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The selection action binds the posted body to the parameter's declared type and hands it
        /// unchanged to the service, returning its SelRegistro result.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroScaCadTipoOrdemServico")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroScaCadTipoOrdemServico(ScaCadTipoOrdemServicoService filtro)
        {
            try
            {
                return Ok(modulo.SelRegistroScaCadTipoOrdemServico(filtro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
