using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Recapagem;

namespace MelveLin.Controllers.Recapagem
{
    /// <summary>
    /// The list endpoint is GET. Reading one record, creating and updating are POST or PUT with a
    /// JSON body.
    /// </summary>
    [Route("Recapagem/JunMovimentoEstoque")]
    [ApiController]
    public class JunMovimentoEstoqueController : ControllerBase
    {
        /// <summary>
        /// This copies the route prefix above.
        /// </summary>
        private const string rota = "Recapagem/JunMovimentoEstoque";
        /// <summary>
        /// One module is created per controller instance, and ASP.NET Core creates a controller per
        /// request, so the module is not shared between requests.
        /// </summary>
        private readonly JunMovimentoEstoqueModulo modulo = new JunMovimentoEstoqueModulo();

        #region GET

        /// <summary>
        /// Lista os objetos de acordo com os parâmetros informados na query.
        /// </summary>
        /// <param name="Empresa"> Código da empresa.</param>
        /// <param name="Revenda"> Código da revenda.</param>
        /// <returns>Retorna a lista de objetos JunMovimentoEstoque</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro de validação</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<JunMovimentoEstoqueModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<JunMovimentoEstoqueModel>> ListaRegistrosJunMovimentoEstoque(int Empresa, int Revenda)
        {
            try
            {
                // The list is limited to the given company and branch.
                return Ok(modulo.ObterListaJunMovimentoEstoque(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // Errors become a status and message, with 500 when no status is set.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        #endregion

        #region POST

        /// <summary>
        /// Exibe informações de registros passados por Id
        /// </summary>
        /// <param name="Identificador">Informação do registro</param>
        /// <returns>Retorna o objeto JunMovimentoEstoque desejado</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro de validação</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(JunMovimentoEstoqueModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<JunMovimentoEstoqueModel> ObtemRegistroJunMovimentoEstoque(JunMovimentoEstoqueBaseModel Identificador)
        {
            try
            {
                // This is a POST so the record key can be sent in the body as a base model and not
                // in the query string.
                return Ok(modulo.ObterRegistroJunMovimentoEstoque(Identificador));
            }
            catch (Exception ex)
            {
                // A missing record or invalid key reaches the caller through this same conversion.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Cria um registro do tipo JunMovimentoEstoque
        /// </summary>
        /// <param name="Registro">Registro a ser criado</param>
        /// <returns>Retorna somente uma mensagem</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro na criação do registro</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroJunMovimentoEstoque(JunMovimentoEstoqueModel Registro)
        {
            try
            {
                // The 200 body is the module's message string, not the created record.
                return Ok(modulo.CriaRegistroJunMovimentoEstoque(Registro));
            }
            catch (Exception ex)
            {
                // Errors in creation become a status and message, with 500 when no status is set.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion

        #region PUT

        /// <summary>
        /// Altera o objeto JunMovimentoEstoque
        /// </summary>
        /// <param name="Registro">Registro com os novos dados</param>
        /// <returns>Retorna somente uma mensagem</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro na alteração do registro</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroJunMovimentoEstoque(JunMovimentoEstoqueEstruturaUpdateModel Registro)
        {
            try
            {
                // The body wraps the new data and the key of the target record as separate parts,
                // and the module receives the new data first. If the wrapper arrives null, reading
                // its parts throws, which goes to the catch.
                return Ok(modulo.AlteraRegistroJunMovimentoEstoque(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                // Errors become a status and message, with 500 when no status is set.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion
    }
}
