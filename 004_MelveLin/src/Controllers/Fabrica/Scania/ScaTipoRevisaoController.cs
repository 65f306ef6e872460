using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// All actions answer under this prefix, and unlike the other two controllers none of them
    /// takes a company.
    /// </summary>
    [Route("Fabrica/Scania/ScaTipoRevisao")]
    [ApiController]
    public class ScaTipoRevisaoController : ControllerBase
    {
        /// <summary>
        /// One service instance per controller, and therefore per request, since ASP.NET Core
        /// builds a controller for each request.
        /// </summary>
        readonly ScaTipoRevisaoService modulo = new();
        /// <summary>
        /// Repeats the class Route text and is not read by code shown here.
        /// </summary>
        const string rota = "Fabrica/Scania/ScaTipoRevisao";

        /// <summary>
        /// Lista de registro da tabela ScaTipoRevisao
        /// </summary>
        /// <returns>Lista de registros</returns>
        /// <remarks> Obtem lista de registros da tabela ScaTipoRevisao </remarks>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaTipoRevisaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaTipoRevisaoModel>> ListaRegistrosScaTipoRevisao()
        {
            try
            {
                // Failures are caught below and returned as a structured error response instead of
                // propagating.
                return Ok(modulo.ObterListaScaTipoRevisao());
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // When no status code is set by the exception manager the answer is 500.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Retorna registro da tabela ScaTipoRevisao
        /// </summary>
        /// <param name="Identificador">Identificador do registro que será consultado</param>
        /// <returns>Retorna registro da tabela ScaTipoRevisao</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaTipoRevisaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaTipoRevisaoModel> ObtemRegistroScaTipoRevisao(ScaTipoRevisaoBaseModel Identificador)
        {
            try
            {
                // The key comes in the POST body, and ApiController answers 400 on its own when
                // that body fails validation.
                return Ok(modulo.ObterRegistroScaTipoRevisao(Identificador));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Cria registro na tabela ScaTipoRevisao
        /// </summary>
        /// <param name="Registro">Dados do registro que será consultado</param>
        /// <returns>Cria registro de acordo com os dados informados</returns>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaTipoRevisao(ScaTipoRevisaoModel Registro)
        {
            try
            {
                // A 200 holds the string the service returns, and only thrown exceptions lead to
                // the error codes.
                return Ok(modulo.CriaRegistroScaTipoRevisao(Registro));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Altera registro na tabela ScaTipoRevisao
        /// </summary>
        /// <param name="Registro">Dados do registro que será consultado</param>
        /// <returns>Altera registro de acordo com os dados informados</returns>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaTipoRevisao(ScaTipoRevisaoEstruturaUpdateModel Registro)
        {
            try
            {
                // New data goes first and the record key second, following the same argument order
                // as the other controllers.
                return Ok(modulo.AlteraRegistroScaTipoRevisao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Remove registro na tabela ScaTipoRevisao
        /// </summary>
        /// <param name="ScaTipo">Tipo de revisão do registro</param>
        /// <returns>Remove registro de acordo com a chave passada</returns>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{ScaTipo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaTipoRevisao(int ScaTipo)
        {
            try
            {
                // The single key is the revision type from the route, and a non-integer segment
                // fails binding before this call.
                return Ok(modulo.ExcluiRegistroScaTipoRevisao(ScaTipo));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Consulta de selecao para a tabela de ScaTipoRevisao
        /// </summary>
        /// <param name="filtro">Passe o ID da entidade responsavel</param>
        /// <returns>Mensagem de erro ou sucesso.</returns>
        [AcceptVerbs("POST")]
        [Route("SelRegistro")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroScaTipoRevisao(ScaTipoRevisaoService filtro)
        {
            try
            {
                return Ok(modulo.SelRegistroScaTipoRevisao());
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // Status defaults to 500 when the exception manager leaves it null.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
