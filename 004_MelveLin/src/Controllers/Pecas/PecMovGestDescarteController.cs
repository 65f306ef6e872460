using MelveLin.DTO.Models.Base;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using Microsoft.Net.Http.Headers;

using MelveLin.Pecas.Modulos;

namespace MelveLin.Controllers.Pecas
{
    /// <exclude/>
    [Route("Pecas/GestaoDescarte/PecMovGestDescarte")]
    [ApiController]
    public class PecMovGestDescarteController : ControllerBase
    {
        #region CONTROLLER

        private const string rota = "Pecas/GestaoDescarte/PecMovGestDescarte";

        /// <summary>
        /// The module is created with the controller, so each request works with its own instance.
        /// </summary>
        private readonly PecMovGestDescarteModulo modulo = new PecMovGestDescarteModulo();


        /// <summary>
        /// Método que lista os registros de [Pecas/GestaoDescarte/PecMovGestDescarte]
        /// </summary>
        /// <returns>Retorna a Lista dos Registros encontrados</returns>
        /// <response code="200">Ok</response>
        /// <response code="500">Internal Server Erro</response>     
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<PecMovGestDescarteModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<PecMovGestDescarteModel>> ListaRegistrosPecMovGestDescarte()
        {
            try
            {
                // This listing takes no filter and returns every record the module yields.
                return Ok(modulo.ObterListaPecMovGestDescarte());
            }
            catch (Exception ex)
            {
                // Errors from all actions go through the same mapping. A null status code from the
                // mapper becomes 500.
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        #region [Aplicação]

        /// <summary>
        /// Método que lista os registros de [Pecas/GestaoDescarte/PecMovGestDescarte]
        /// </summary>
        /// <param name="filtro">Registro de movimentação gestão descarte utilizado como filtro</param>
        /// <returns>Retorna a Lista dos Registros encontrados</returns>
        /// <response code="200">Ok</response>
        /// <response code="500">Internal Server Erro</response>     
        [HttpPost]
        [Route("ListaCompleto")]
        [ProducesResponseType(typeof(List<PecGestDescarteDespachoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<PecGestDescarteDespachoModel>> ListaRegistrosPecMovGestDescarteCompleto(FiltroPecGestDescarteDespachoModel filtro)
        {
            try
            {
                // The filter model decides which dispatch records are returned. The result type is
                // the dispatch model, not the movement model returned by Lista.
                return Ok(modulo.ObterListaPecMovGestDescarteCompleto(filtro));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// Método que obtém a quantidade de itens lançados na despachos de descarte por carcaceiro
        /// </summary>
        /// <param name="filtro">Registro de movimentação gestão descarte utilizado como filtro</param>
        /// <returns>Retorna o valor da quantidade de itens</returns>
        /// <response code="200">Ok</response>
        /// <response code="500">Internal Server Erro</response>     
        [HttpPost]
        [Route("ObtemQuantidadeDespachoCarcaceiro")]
        [ProducesResponseType(typeof(double), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<double> ObtemQuantidadeDespachoCarcaceiro(FiltroPecGestDescarteDespachoCarcaceiroModel filtro)
        {
            try
            {
                // The count is returned as a double, so fractional quantities pass through
                // unchanged.
                return Ok(modulo.ObtemQuantidadeDespachoCarcaceiro(filtro));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        #endregion

        /// <summary>
        /// Método que obtém um registro de [Pecas/GestaoDescarte/PecMovGestDescarte] pelo seu Identificador
        /// </summary>
        /// <param name="Identificador">Chave Estrangeira [Identificador] do Registro</param>
        /// <returns>Retorna um Registro de [Pecas/GestaoDescarte/PecMovGestDescarte]</returns>
        /// <response code="200">Ok</response>
        /// <response code="500">Internal Server Erro</response>     
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(PecMovGestDescarteModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<PecMovGestDescarteModel> ObtemRegistroPecMovGestDescarte(PecMovGestDescarteModel Identificador)
        {
            try
            {
                // The identifier is sent as a whole model in a POST body, not as a route value.
                // That is why this read uses POST rather than GET.
                return Ok(modulo.ObterRegistroPecMovGestDescarte(Identificador));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// Método que cria um registro de movimentação gestão descarte
        /// </summary>
        /// <param name="Registro">Registro de movimentação gestão descarte a ser criado</param>
        /// <returns>Retorna uma mensagem</returns>
        /// <response code="200">Ok</response>
        /// <response code="500">Internal Server Erro</response>     
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroPecMovGestDescarte(PecMovGestDescarteModel Registro)
        {
            try
            {
                // The module's own return value, not a fixed text, is sent as the success message.
                return Ok(modulo.CriaRegistroPecMovGestDescarte(Registro));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// Método que altera um registro de [Pecas/GestaoDescarte/PecMovGestDescarte]
        /// </summary>
        /// <param name="Registro">Registro de [Pecas/GestaoDescarte/PecMovGestDescarte] a ser utilizado como Base para a atualização (necessário o preenchimento do Identificador e dos demais campos)</param>
        /// <returns>Retorna uma mensagem</returns>
        /// <response code="200">Ok</response>
        /// <response code="412">Registro não enviado ou inexistente no Banco de Dados.</response>
        /// <response code="500">Internal Server Erro</response>     
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroPecMovGestDescarte(PecMovGestDescarteEstruturaUpdateModel Registro)
        {
            try
            {
                // The new values are passed first and the identifier of the row to change second.
                // Swapping them would overwrite the wrong record. With [ApiController] a missing
                // body is rejected with 400 before this runs, so Registro is not null here.
                return Ok(modulo.AlteraRegistroPecMovGestDescarte(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        /// <summary>
        /// Método que exclui um registro de [Pecas/GestaoDescarte/PecMovGestDescarte]
        /// </summary>
        /// <param name="Id">Identificador do registro de [Pecas/GestaoDescarte/PecMovGestDescarte] a ser excluído</param>
        /// <returns>Retorna uma mensagem</returns>
        /// <response code="200">Ok</response>
        /// <response code="412">Registro não enviado ou inexistente no Banco de Dados.</response>
        /// <response code="500">Internal Server Erro</response>     
        [HttpDelete]
        [Route("ExcluiRegistro/{Id}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroPecMovGestDescarte(long Id)
        {
            try
            {
                // Id is bound from the route as a long. A non-numeric segment fails model
                // validation and returns 400 without reaching the module.
                return Ok(modulo.ExcluiRegistroPecMovGestDescarte(Id));
            }
            catch (Exception ex)
            {
                var objReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objReturn.StatusCode ?? 500, objReturn.Value);
            }
        }

        #endregion
    }
}
