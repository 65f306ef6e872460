using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.VeiCoresInternas;
using MelveLin.VeiCoresInternas.Modulos;

namespace MelveLin.Controllers.Veiculos.Cadastros
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;
    /// <summary>
    /// Api Responsável por realizar CRUD em Cores Internas.
    /// </summary>
    [Route("Veiculos/Cadastro/CoresInternas")]
    [ApiController]
    public class VeiCorInternaController : ControllerBase
    {
        /// <summary>
        /// One module instance per controller instance; ASP.NET Core creates a new controller for
        /// every request, so this module is never shared between requests.
        /// </summary>
        private readonly VeiCorInternaModulo modulo = new VeiCorInternaModulo();

        /// <summary>
        /// Api Responsável por pegar as cores na Denatram
        /// </summary>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpPost("ObterCoresDenatram")]
        [ProducesResponseType(200, Type = typeof(List<CodigoDenatram>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CodigoDenatram>> ObterCoresDenatram()
        {
            // Every action below follows this pattern: any exception is handed to
            // ExceptionManager, which turns it into a status code and a response body.
            try
            {
                // This is a POST even though it reads nothing from the request, so clients must
                // call it with POST and not GET.
                return Ok(modulo.ObterCoresDenatram());
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                // When ExceptionManager gives no status code the response falls back to 500, so a
                // failure is never reported as success.
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Api responsável por Consultar a principal tabela de Cores Internas
        /// </summary>
        /// <param name="Empresa">Código de identificação da Empresa em que deseja consultar.</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpGet("Lista/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiCorInternaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiCorInternaModel>> ListaRegistrosVeiCorInterna(int Empresa)
        {
            try
            {
                // The store code comes from the route and reaches the module unchanged; no range
                // or existence check happens at this layer.
                return Ok(modulo.ObterListaVeiCorInterna(Empresa));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Api responsável por retornar os registros especificos da tabela utilizando de chave primaria do mesma
        /// </summary>
        /// <param name="Identificador">Classe do tipo VeiCorInternaBaseModel caracterizando a chave primaria da tabela.</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(VeiCorInternaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiCorInternaModel> ObtemRegistroVeiCorInterna(VeiCorInternaBaseModel Identificador)
        {
            try
            {
                // With [ApiController], the key is bound from the JSON body, and an invalid model
                // is answered with 400 before this line runs.
                return Ok(modulo.ObterRegistroVeiCorInterna(Identificador));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Api responsável por criar um novo registro na base de dados
        /// </summary>
        /// <param name="Registro">Classe VeiCorInternaModel contando atributos do registro que desejar criar como Vei_NumeroChassi e etc.</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiCorInterna(VeiCorInternaModel Registro)
        {
            try
            {
                // The body is passed through as received; any validation of the new record, and
                // the text returned on success, come from the module.
                return Ok(modulo.CriaRegistroVeiCorInterna(Registro));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Api responsável por alterar um registro na base de dados
        /// </summary>
        /// <param name="Registro">Classe VeiCorInternaEstruturaUpdateModel que contem dois atributos sendo um de identificador e outro dos dados a ser atualizado</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiCorInterna(VeiCorInternaEstruturaUpdateModel Registro)
        {
            try
            {
                // Argument order matters: the module takes the new data first and the identifier
                // second, the reverse of their order in the request type.
                return Ok(modulo.AlteraRegistroVeiCorInterna(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Api responsável por excluir um registro na base de dados
        /// </summary>
        /// <param name="Empresa">Código de identificação da empresa</param>
        /// <param name="Cor">string de identificação do registro</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpDelete("ExcluiRegistro/{Empresa}/{Cor}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiCorInterna(int Empresa, string Cor)
        {
            try
            {
                // The colour key is a free string taken from the route, so a value holding '/' or
                // characters that are not URL-encoded will not reach this action as one segment.
                return Ok(modulo.ExcluiRegistroVeiCorInterna(Empresa, Cor));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Gives, for a store and branch pair, which form inputs the client should hide; the
        /// documented 200 type is a single object, not a list.
        /// </summary>
        [HttpGet("RetornaInputsInvisiveis/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(VeiMarcaCorInterna))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiMarcaCorInterna> RetornaInputsInvisiveis(int Empresa, int Revenda)
        {
            try
            {
                // Both route values must parse as int, or model binding answers 400 before the
                // module is called.
                return Ok(modulo.RetornaInputsInvisiveis(Empresa,Revenda));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }
    }
}
