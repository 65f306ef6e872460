/*
 * Offers list, fetch, create, update and delete endpoints for ScaRecebimentoNfPeca records,
 * delegating each call to a ScaRecebimentoNfPecaService instance held in the field modulo. Two
 * list actions share one method name and differ only by route template: one takes no filter, and
 * the other filters by Empresa and Revenda. A record is deleted by five path keys: Empresa,
 * Revenda, SerieNotaFiscal, NumeroNotaFiscal and ItemEstoque. Each action returns the service
 * result with 200 and converts any exception through ExceptionManager.RetornaMensagemDeErro into
 * the response status and body, defaulting to 500.
 */
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaRecebimentoNfPeca")]
    [ApiController]
    public class ScaRecebimentoNfPecaController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaRecebimentoNfPeca";
        /// <summary>
        /// Field initializers run when the controller is constructed, so with the default
        /// per-request controller lifetime a new service is built for each request.
        /// </summary>
        private readonly ScaRecebimentoNfPecaService modulo = new ScaRecebimentoNfPecaService();

        /// <summary>
        /// The route template, not C# overload resolution, chooses between this action and the
        /// filtered one below; a request with two more path segments reaches the other.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista/")]
        [ProducesResponseType(200, Type = typeof(List<ScaRecebimentoNfPecaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaRecebimentoNfPecaModel>> ListaRegistrosScaRecebimentoNfPeca()
        {
            try
            {
                return Ok(modulo.ObterListaScaRecebimentoNfPeca());
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Falls back to 500 when the helper gives no status code.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Empresa and Revenda are required path segments here; a request to Lista without them
        /// goes to the parameterless list action instead.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaRecebimentoNfPecaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaRecebimentoNfPecaModel>> ListaRegistrosScaRecebimentoNfPeca(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.ObterListaScaRecebimentoNfPeca(Empresa, Revenda));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Fetching is a POST, so the identifier model binds from the request body, as
        /// ApiController does for complex parameters.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaRecebimentoNfPecaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaRecebimentoNfPecaModel> ObtemRegistroScaRecebimentoNfPeca(ScaRecebimentoNfPecaBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaRecebimentoNfPeca(Identificador));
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
        public ActionResult<string> CriaRegistroScaRecebimentoNfPeca(ScaRecebimentoNfPecaModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaRecebimentoNfPeca(Registro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The update body bundles the identifier of the record to change with its new data, and
        /// the two halves are passed to the service as separate arguments.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaRecebimentoNfPeca(ScaRecebimentoNfPecaEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroScaRecebimentoNfPeca(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// SerieNotaFiscal binds as text while NumeroNotaFiscal binds as long, so a note number
        /// beyond int range still routes. A non-numeric segment for any numeric key fails binding,
        /// and ApiController returns 400 automatically.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{SerieNotaFiscal}/{NumeroNotaFiscal}/{ItemEstoque}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaRecebimentoNfPeca(int Empresa, int Revenda, string SerieNotaFiscal, long NumeroNotaFiscal, int ItemEstoque)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaRecebimentoNfPeca(Empresa, Revenda, SerieNotaFiscal, NumeroNotaFiscal, ItemEstoque));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
