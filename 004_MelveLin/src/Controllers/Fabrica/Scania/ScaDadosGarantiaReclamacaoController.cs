using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// The route comes from rota, so paths begin with "Fabrica/Scania/ScaDadosGarantiaReclamacao".
    /// This prefix differs from the "2" controller only by its last character, and the two must
    /// stay distinct to avoid clashing routes.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ScaDadosGarantiaReclamacaoController : ControllerBase
    {
        /// <summary>
        /// A new service instance is built for each controller instance instead of coming from
        /// dependency injection.
        /// </summary>
        private readonly ScaDadosGarantiaReclamacaoService modulo = new ScaDadosGarantiaReclamacaoService();
        private const string rota = "Fabrica/Scania/ScaDadosGarantiaReclamacao";

        //A Documentação deverá ser colocada sempre no método principal

        /// <summary>
        /// Obter Lista ScaDadosGarantiaReclamacao - Obtém uma lista de registros do ScaDadosGarantiaReclamacao do banco de dados
        /// </summary>
        /// <returns>Lista</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaDadosGarantiaReclamacaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaDadosGarantiaReclamacaoModel>> ListaRegistrosScaDadosGarantiaReclamacao()
        {
            // Every action uses the same try and catch shape, which turns failures into status
            // responses through the shared exception manager.
            try
            {
                return Ok(modulo.ObterListaScaDadosGarantiaReclamacao());
            }
            catch (Exception ex)
            {
                // The manager maps the exception to a status code and body; business rule errors
                // are documented as 412.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If no status code is given, the response falls back to 500.
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Obter um registro do ScaDadosGarantiaReclamacao (Específico)
        /// </summary>
        /// <remarks>Essa rota traz um registro do ScaDadosGarantiaReclamacao, desde que o registro exista no banco de dados</remarks>
        /// <returns>Registro</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaDadosGarantiaReclamacaoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaDadosGarantiaReclamacaoResult> ObtemRegistroScaDadosGarantiaReclamacao(ScaDadosGarantiaReclamacaoIdRequest Identificador)
        {
            try
            {
                // The record is looked up from a request object in a POST body, so this route does
                // not take a URL parameter.
                return Ok(modulo.ObterRegistroScaDadosGarantiaReclamacao(Identificador));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Cria um registro ScaDadosGarantiaReclamacao novo
        /// </summary>
        /// <remarks>Essa rota irá criar um novo registro ScaDadosGarantiaReclamacao no banco de dados</remarks>
        /// <returns>Código do registro</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaDadosGarantiaReclamacao(ScaDadosGarantiaReclamacaoCodModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaDadosGarantiaReclamacao(Registro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Altera um registro ScaDadosGarantiaReclamacao  
        /// </summary>
        /// <remarks>Essa rota irá alterar os dados de um registro ScaDadosGarantiaReclamacao no banco de dados</remarks>
        /// <returns>Código do registro</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaDadosGarantiaReclamacao(ScaDadosGarantiaReclamacaoEstruturaUpdateModel Registro)
        {
            try
            {
                // The update model is split into new data and the identifier before being handed
                // to the service; both come from one JSON body.
                return Ok(modulo.AlteraRegistroScaDadosGarantiaReclamacao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Excluí um registro ScaDadosGarantiaReclamacao
        /// </summary>
        /// <remarks>
        /// Essa rota irá excluir o registro ScaDadosGarantiaReclamacao, como referência será utilizado como parâmetro obrigatório de rota "IdGarantiaReclama", 
        /// onde será passado o a identificação do registro a ser excluído.
        /// </remarks>
        /// <returns>Código do registro</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpDelete]
        [Route("ExcluiRegistro/{IdGarantiaReclama}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaDadosGarantiaReclamacao(long IdGarantiaReclama)
        {
            try
            {
                // IdGarantiaReclama is bound from the route template
                // "ExcluiRegistro/{IdGarantiaReclama}"; renaming either side breaks binding, and a
                // non-numeric segment does not bind to long.
                return Ok(modulo.ExcluiRegistroScaDadosGarantiaReclamacao(IdGarantiaReclama));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
    }
}
