using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Application.Fabrica.Scania.Services;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Every action below is reached under this prefix, so a client calls, for example, GET
    /// Fabrica/Scania/ScaTipoFaturamento/Lista/1 to list the records of company 1.
    /// </summary>
    [Route("Fabrica/Scania/ScaTipoFaturamento")]
    [ApiController]
    public class ScaTipoFaturamentoController : ControllerBase
    {
        /// <summary>
        /// The service is created with the controller instead of coming from dependency injection,
        /// and ASP.NET Core builds a new controller for each request, so every request gets its own
        /// service instance.
        /// </summary>
        readonly ScaTipoFaturamentoService modulo = new();
        /// <summary>
        /// Holds the same text as the Route attribute on the class, and nothing shown here reads
        /// it, so changing the route means changing the attribute.
        /// </summary>
        const string rota = "Fabrica/Scania/ScaTipoFaturamento";

        /// <summary>
        /// Lista de registro da tabela ScaTipoFaturamento
        /// </summary>
        /// <param name="Empresa">Empresa do registro</param>
        /// <returns>Lista de registros</returns>
        /// <remarks> Obtem lista de registros da tabela ScaTipoFaturamento </remarks>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ScaTipoFaturamentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaTipoFaturamentoModel>> ListaRegistrosScaTipoFaturamento(int Empresa)
        {
            // Any exception from the service becomes a response here instead of propagating to the
            // host, so callers get the structured error body rather than the default server error
            // page.
            try
            {
                return Ok(modulo.ObterListaScaTipoFaturamento(Empresa));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // When the exception manager gives no status code the response falls back to 500,
                // which matches the error type declared for that code.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Retorna registro da tabela ScaTipoFaturamento
        /// </summary>
        /// <param name="Identificador">Identificador do registro que será consultado</param>
        /// <returns>Retorna registro da tabela ScaTipoFaturamento</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaTipoFaturamentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaTipoFaturamentoModel> ObtemRegistroScaTipoFaturamento(ScaTipoFaturamentoBaseModel Identificador)
        {
            try
            {
                // The key travels in a POST body rather than the URL, so ApiController binds it
                // from JSON, and a body that fails model validation is rejected with 400 before
                // this line runs.
                return Ok(modulo.ObterRegistroScaTipoFaturamento(Identificador));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Cria registro na tabela ScaTipoFaturamento
        /// </summary>
        /// <param name="Registro">Dados do registro que será consultado</param>
        /// <returns>Cria registro de acordo com os dados informados</returns>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaTipoFaturamento(ScaTipoFaturamentoModel Registro)
        {
            try
            {
                // A 200 carries whatever string the service returns, so any failure the service
                // reports without throwing still arrives as 200.
                return Ok(modulo.CriaRegistroScaTipoFaturamento(Registro));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Altera registro na tabela ScaTipoFaturamento
        /// </summary>
        /// <param name="Registro">Dados do registro que será consultado</param>
        /// <returns>Altera registro de acordo com os dados informados</returns>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaTipoFaturamento(ScaTipoFaturamentoEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries both the key of the record to change and its new values,
                // and they go to the service in that order, new data first and key second.
                return Ok(modulo.AlteraRegistroScaTipoFaturamento(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Remove registro na tabela ScaTipoFaturamento
        /// </summary>
        /// <param name="Empresa">Empresa do registro</param>
        /// <param name="IdFaturamento">Id do faturamento do registro</param>
        /// <returns>Remove registro de acordo com a chave passada</returns>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{IdFaturamento}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaTipoFaturamento(int Empresa, int IdFaturamento)
        {
            try
            {
                // The company and billing id both come from the route and must parse as integers,
                // otherwise routing binding fails before the action runs.
                return Ok(modulo.ExcluiRegistroScaTipoFaturamento(Empresa, IdFaturamento));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
