using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos.Cadastros
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;
    /// <summary>
    /// Api Responsável por realizar consultas e pesquisas nos acessorios modelo.
    /// </summary>
    [Route("Veiculos/Cadastros/AcessoriosModelo")]
    [ApiController]
    public class VeiModeloAcessorioController : ControllerBase
    {
        /// <summary>
        /// The module is created once per request together with the controller; the model and
        /// accessory lists use their own modules, created inside those actions.
        /// </summary>
        private VeiModeloAcessorioModulo modulo = new VeiModeloAcessorioModulo();

        /// <summary>
        /// Api responsável por consultar os Modelos de Veiculos.
        /// </summary>
        /// <param name="Empresa">Código de identificação da Empresa.</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpGet]
        [Route("GetVeiModelo/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiModeloModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiModeloModel>> GetVeiModelo(int Empresa)
        {
            // Same error pattern as the other actions: ExceptionManager decides the status, and
            // 500 is the fallback when it gives none.
            try
            {
                // Model listing belongs to a different module than model-accessory links, so a
                // fresh instance is created for this call only.
                var modulos = new VeiModeloModulo();
                return Ok(modulos.GetModelo(Empresa));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Api responsável por consultar os Acessorios.
        /// </summary>
        /// <param name="Empresa">Código de identificação da Empresa.</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpGet]
        [Route("GetAcessorio/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAcessorio>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiAcessorio>> GetAcessorio(int Empresa)
        {
            try
            {
                // Accessory lookup likewise uses its own module, created and dropped within this
                // request.
                var modulos  = new VeiAcessorioModulo();
                return Ok(modulos.GetAcessorio(Empresa));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Api responsável por consultar os Acessorios Modelo.
        /// </summary>
        /// <param name="Empresa">Código de identificação da Empresa.</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpGet]
        [Route("GetVeiModeloAcessorio/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiModeloAcessorioModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiModeloAcessorioModel>> GetVeiModeloAcessorio(int Empresa)
        {
            try
            {
                // The store code from the route is the only filter applied here; any narrowing
                // beyond the store happens in the module.
                return Ok(modulo.GetVeiModeloAcessorio(Empresa));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Api responsável por cadastrar um Acessorio Modelo.
        /// </summary>
        /// <param name="model">Objeto com campos referentes a tabela veiModeloAcessorio</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpPost]
        [Route("PostVeiModeloAcessorio")]
        [ProducesResponseType(200, Type = typeof(List<VeiModeloAcessorioModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiModeloAcessorioModel> PostVeiModeloAcessorio(VeiModeloAcessorioModel model)
        {
            try
            {
                // The Swagger attribute declares a list for 200, while the action signature
                // returns one model; clients should read whatever the module actually returns.
                return Ok(modulo.PostVeiModeloAcessorio(model));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Altera um acessorio modelo usando a chave primaria da tabela(Vam_Empresa, Vam_Codigo, Mod_Codigo)
        /// </summary>
        /// <param name="model">Objeto com campos referentes a tabela veiModeloAcessorio</param>
        /// <param name="Acessorio">Código do acessorio.</param>
        /// <param name="Modelo">Código do modelo.</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpPut]
        [Route("PutVeiModeloAcessorio/{Acessorio}/{Modelo}")]
        [ProducesResponseType(200, Type = typeof(List<VeiModeloAcessorioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiModeloAcessorioModel> PutVeiModeloAcessorio(VeiModeloAcessorioModel model,string Acessorio, string Modelo)
        {
            try
            {
                // The route carries only accessory and model codes; the store part of the key
                // (Vam_Empresa) has to come from the body, unlike in Delete, where it is in the
                // route.
                return Ok(modulo.PutVeiModeloAcessorio(model, Acessorio, Modelo));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }

        /// <summary>
        /// Exclui um acessorio modelo usando a chave primaria da tabela(Vam_Empresa, Vam_Codigo, Mod_Codigo)
        /// </summary>
        /// <param name="Empresa">Identificação da Empresa.</param>
        /// <param name="Acessorio">Código do acessorio.</param>
        /// <param name="Modelo">Código do modelo.</param>
        /// <response code="200">Requisição executada com sucesso.</response>
        /// <response code="412">Falha de Pré-Condição</response>
        /// <response code="500">Falha interna no servidor da aplicação.</response>
        [HttpDelete]
        [Route("DeleteVeiModeloAcessorio/{Empresa}/{Acessorio}/{Modelo}")]
        [ProducesResponseType(200, Type = typeof(List<VeiModeloAcessorioModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiModeloAcessorioModel> DeleteVeiModeloAcessorio(int Empresa, string Acessorio, string Modelo)
        {
            try
            {
                // All three key parts come from the route, so a link is removed without a body;
                // string codes must be URL-safe to match a single route segment.
                return Ok(modulo.DeleteVeiModeloAcessorio(Empresa, Acessorio, Modelo));
            }
            catch (Exception ex)
            {
                var ReturnException = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ReturnException.StatusCode ?? StatusCodes.Status500InternalServerError, ReturnException.Value);
            }
        }
    }
}
