/*
 * Exposes HTTP endpoints that list, fetch, create and update warranty nature records, plus two
 * selection queries, each handing its input to a ScaNaturezaGarantiaService and returning the
 * result in a 200 response. Any exception is passed to ExceptionManager.RetornaMensagemDeErro,
 * which supplies the status code and body, with 500 used when it gives no status. The create
 * action also checks the exception message for a unique-key violation and answers 412 with a fixed
 * message instead. The update action splits its request into new data and the identifier of the
 * record to change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Net;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Action routes are relative to this prefix, so a POST to
    /// Fabrica/Scania/ScaNaturezaGarantia/CriaRegistro reaches the create action.
    /// </summary>
    [Route("Fabrica/Scania/ScaNaturezaGarantia")]
    [ApiController]
    public class ScaNaturezaGarantiaController : ControllerBase
    {
        // Rota de controle de requisições HTTP deste controlador
        private const string rota = "Fabrica/Scania/ScaNaturezaGarantia";
        /// <summary>
        /// The service is built along with the controller, and ASP.NET Core creates a controller
        /// for each request, so no service state carries over between requests.
        /// </summary>
        private readonly ScaNaturezaGarantiaService modulo = new ScaNaturezaGarantiaService();

        /// <summary>
        /// Rota que obtém toda a listagem de registros da tabela ScaNaturezaGarantia.
        /// </summary>
        /// <returns>Retorna uma lista de registros de modelo ScaNaturezaGarantiaModel.</returns>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaNaturezaGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaNaturezaGarantiaModel>> ListaRegistrosScaNaturezaGarantia()
        {
            try
            {
                // The service's list is returned as the 200 body, so an empty list is still a 200
                // response.
                return Ok(this.modulo.ObterListaScaNaturezaGarantia());
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the mapper gives no status code, 500 is used. The body is the mapper's value,
                // either a string or a BeltaroExceptionModel, as the declared response types show.
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Rota que obtém um registro de natureza de garantia conforme identificador passado como parâmetro.
        /// </summary>
        /// <param name="Identificador">Identificador único do registro a ser retornado.</param>
        /// <returns>Retorna um modelo de registro ScaNaturezaGarantiaModel.</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaNaturezaGarantiaModel))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaNaturezaGarantiaModel> ObtemRegistroScaNaturezaGarantia([FromBody] ScaNaturezaGarantiaBaseModel Identificador)
        {
            try
            {
                // The identifier is read from the JSON body, so this lookup is a POST rather than
                // a GET with route values.
                return Ok(this.modulo.ObterRegistroScaNaturezaGarantia(Identificador));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Rota de criação de registro de natureza de garantia.
        /// </summary>
        /// <param name="Registro">Modelo de registro para ser criado.</param>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaNaturezaGarantia([FromBody] ScaNaturezaGarantiaRequest Registro)
        {
            try
            {
                return Ok(this.modulo.CriaRegistroScaNaturezaGarantia(Registro));
            }
            catch (Exception ex)
            {
                // The mapper runs before the duplicate check, so its result is computed even when
                // the branch below replaces it.
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Only the outer exception's Message is checked, as a case-sensitive substring. A
                // unique-key error in other wording, or only in an inner exception, falls through
                // to the mapped status.
                if (ex.Message.Contains("Violação da restrição UNIQUE KEY"))
                {
                    // 412 is the status declared for business-rule errors, so clients handle a
                    // duplicate code the same way as other rule failures.
                    return StatusCode((int)HttpStatusCode.PreconditionFailed, "Código de natureza de garantia já cadastrado, verificar código.");
                }

                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Rota de alteração de registro de natureza de garantia.
        /// </summary>
        /// <param name="Registro">Modelo de registro para ser alterado.</param>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaNaturezaGarantia([FromBody] ScaNaturezaGarantiaEstruturaUpdateModel Registro)
        {
            try
            {
                // Splits the update structure into the new field values and the identifier of the
                // record to change, passed to the service in that order.
                return Ok(this.modulo.AlteraRegistroScaNaturezaGarantia(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroCaracterizacaoNatureza")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCaracterizacaoNatureza([FromBody] ScaNaturezaGarantiaService filtro)
        {
            try
            {
                // The request body is bound to the ScaNaturezaGarantiaService type and passed
                // unchanged to the service's selection method, whose result is a SelRegistro.
                return Ok(this.modulo.SelRegistroCaracterizacaoNatureza(filtro));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroNaturezaGarantia")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroNaturezaGarantia([FromBody] ScaNaturezaGarantiaService filtro)
        {
            try
            {
                // Uses the same body binding as the characterization selection, but calls the
                // nature selection method instead.
                return Ok(this.modulo.SelRegistroNaturezaGarantia(filtro));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
    }
}
