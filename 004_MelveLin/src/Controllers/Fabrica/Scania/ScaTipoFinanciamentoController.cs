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
    /// All actions below answer under this prefix, for example DELETE
    /// Fabrica/Scania/ScaTipoFinanciamento/ExcluiRegistro/1/3 removes financing type 3 of company
    /// 1.
    /// </summary>
    [Route("Fabrica/Scania/ScaTipoFinanciamento")]
    [ApiController]
    public class ScaTipoFinanciamentoController : ControllerBase
    {
        /// <summary>
        /// Created per controller instance, and ASP.NET Core creates one controller per request, so
        /// no service state is shared between requests.
        /// </summary>
        readonly ScaTipoFinanciamentoService modulo = new();
        /// <summary>
        /// Mirrors the Route attribute text and is not read by any code shown, so it does not
        /// change routing.
        /// </summary>
        const string rota = "Fabrica/Scania/ScaTipoFinanciamento";

        /// <summary>
        /// Lista de registro da tabela ScaTipoFinanciamento
        /// </summary>
        /// <param name="Empresa">Empresa do registro</param>
        /// <returns>Lista de registros</returns>
        /// <remarks> Obtem lista de registros da tabela ScaTipoFinanciamento </remarks>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ScaTipoFinanciamentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaTipoFinanciamentoModel>> ListaRegistrosScaTipoFinanciamento(int Empresa)
        {
            try
            {
                // Exceptions from the service are caught below and turned into a status code and
                // body, so an unhandled error never escapes the action.
                return Ok(modulo.ObterListaScaTipoFinanciamento(Empresa));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // Uses the exception manager's status when it sets one and 500 otherwise.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Retorna registro da tabela ScaTipoFinanciamento
        /// </summary>
        /// <param name="Identificador">Identificador do registro que será consultado</param>
        /// <returns>Retorna registro da tabela ScaTipoFinanciamento</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaTipoFinanciamentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaTipoFinanciamentoModel> ObtemRegistroScaTipoFinanciamento(ScaTipoFinanciamentoBaseModel Identificador)
        {
            try
            {
                // The key is bound from the POST body, and invalid models get an automatic 400
                // from ApiController before the service is called.
                return Ok(modulo.ObterRegistroScaTipoFinanciamento(Identificador));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Cria registro na tabela ScaTipoFinanciamento
        /// </summary>
        /// <param name="Registro">Dados do registro que será consultado</param>
        /// <returns>Cria registro de acordo com os dados informados</returns>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaTipoFinanciamento(ScaTipoFinanciamentoModel Registro)
        {
            try
            {
                // Success returns 200 with the service's string, so a 412 or 500 only comes from
                // an exception thrown by the service.
                return Ok(modulo.CriaRegistroScaTipoFinanciamento(Registro));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Altera registro na tabela ScaTipoFinanciamento
        /// </summary>
        /// <param name="Registro">Dados do registro que será consultado</param>
        /// <returns>Altera registro de acordo com os dados informados</returns>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaTipoFinanciamento(ScaTipoFinanciamentoEstruturaUpdateModel Registro)
        {
            try
            {
                // The service receives the new data first and the identifying key second, the
                // reverse of how a reader might expect the key to come first.
                return Ok(modulo.AlteraRegistroScaTipoFinanciamento(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Remove registro na tabela ScaTipoFinanciamento
        /// </summary>
        /// <param name="Empresa">Empresa do registro</param>
        /// <param name="TipoFinanciamento">Tipo de financiamento do registro</param>
        /// <returns>Remove registro de acordo com a chave passada</returns>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{TipoFinanciamento}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaTipoFinanciamento(int Empresa, int TipoFinanciamento)
        {
            try
            {
                // Both route segments are bound as integers, so a non-numeric value in either is
                // refused during binding before the service runs.
                return Ok(modulo.ExcluiRegistroScaTipoFinanciamento(Empresa, TipoFinanciamento));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Consulta de selecao para tabela de ScaTipoFinanciamento
        /// </summary>
        /// <param name="Empresa">Passe o ID da entidade responsavel</param>
        /// <returns>Mensagem de erro ou sucesso.</returns>
        [AcceptVerbs("GET")]
        [Route("SelecionaScaTipoFinanciamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroScaTipoFinanciamento(int Empresa)
        {
            try
            {
                // Unlike the other actions this one declares no 412, yet any status the exception
                // manager returns is still passed through below.
                return Ok(modulo.SelRegistroTipoFinanciamento(Empresa));
            }
            catch (System.Exception exception)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // Falls back to 500 when the exception manager leaves the status code unset.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
