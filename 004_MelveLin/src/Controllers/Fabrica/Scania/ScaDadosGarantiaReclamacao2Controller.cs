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
    /// The class route comes from the constant rota, so every action path below starts with
    /// "Fabrica/Scania/ScaDadosGarantiaReclamacao2" followed by the action's own segment, such as
    /// "Lista".
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ScaDadosGarantiaReclamacao2Controller : ControllerBase
    {
        /// <summary>
        /// The service is created with new per controller instance rather than injected, so each
        /// request gets its own service object and it cannot be swapped in tests through the
        /// container.
        /// </summary>
        private readonly ScaDadosGarantiaReclamacao2Service modulo = new ScaDadosGarantiaReclamacao2Service();
        private const string rota = "Fabrica/Scania/ScaDadosGarantiaReclamacao2";

        //A Documentação deverá ser colocada sempre no método principal

        /// <summary>
        /// Obter Lista ScaDadosGarantiaReclamacao2 - Obtém uma lista de registros do ScaDadosGarantiaReclamacao2 do banco de dados
        /// </summary>
        /// <returns>Lista</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaDadosGarantiaReclamacao2Model>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaDadosGarantiaReclamacao2Model>> ListaRegistrosScaDadosGarantiaReclamacao2()
        {
            // Every action wraps its single service call this way, so any exception becomes an
            // HTTP response instead of reaching the framework's error handling.
            try
            {
                return Ok(modulo.ObterListaScaDadosGarantiaReclamacao2());
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro decides the status code and body; the 412 and 500
                // responses documented above depend on what it returns.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager supplies no status code, the response falls back to 500,
                // matching the documented Exception response.
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Obter um registro do ScaDadosGarantiaReclamacao2 (Específico)
        /// </summary>
        /// <remarks>Essa rota traz um registro do ScaDadosGarantiaReclamacao2, desde que o registro exista no banco de dados</remarks>
        /// <returns>Registro</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaDadosGarantiaReclamacao2Result))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaDadosGarantiaReclamacao2Result> ObtemRegistroScaDadosGarantiaReclamacao2(ScaDadosGarantiaReclamacao2IdRequest Identificador)
        {
            try
            {
                // Fetching one record is a POST with the identifier in the body, not a GET with a
                // route value, so clients must send a JSON request object.
                return Ok(modulo.ObterRegistroScaDadosGarantiaReclamacao2(Identificador));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Cria um registro ScaDadosGarantiaReclamacao2 novo
        /// </summary>
        /// <remarks>Essa rota irá criar um novo registro ScaDadosGarantiaReclamacao2 no banco de dados</remarks>
        /// <returns>Código do registro</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaDadosGarantiaReclamacao2(ScaDadosGarantiaReclamacao2CodModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaDadosGarantiaReclamacao2(Registro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Altera um registro ScaDadosGarantiaReclamacao2 
        /// </summary>
        /// <remarks>Essa rota irá alterar os dados de um registro ScaDadosGarantiaReclamacao2 no banco de dados</remarks>
        /// <returns>Código do registro</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaDadosGarantiaReclamacao2(ScaDadosGarantiaReclamacao2EstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries both the new data and the identifier of the record to
                // change; both are passed on and the service decides what a missing identifier
                // means.
                return Ok(modulo.AlteraRegistroScaDadosGarantiaReclamacao2(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Excluí um registro ScaDadosGarantiaReclamacao2 
        /// </summary>
        /// <remarks>
        /// Essa rota irá excluir o registro ScaDadosGarantiaReclamacao2, como referência será utilizado como parâmetro obrigatório de rota "IdGarantiaReclama2", 
        /// onde será passado o a identificação do registro a ser excluído.
        /// </remarks>
        /// <returns>Código do registro</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpDelete]
        [Route("ExcluiRegistro/{IdGarantiaReclama2}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaDadosGarantiaReclamacao2(long IdGarantiaReclama2)
        {
            try
            {
                // The id comes from the route segment "ExcluiRegistro/{IdGarantiaReclama2}"; the
                // parameter name must stay equal to the template name or binding fails.
                return Ok(modulo.ExcluiRegistroScaDadosGarantiaReclamacao2(IdGarantiaReclama2));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
    }
}
