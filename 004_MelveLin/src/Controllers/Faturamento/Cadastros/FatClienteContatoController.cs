using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Interfaces;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Faturamento/Cadastros/FatClienteContato")]
    [ApiController]
    public class FatClienteContatoController : ControllerBase
    {
        /// <summary>
        /// Held only for the truck maker's role lookup, which needs the request-scoped context
        /// supplied by dependency injection.
        /// </summary>
        private readonly IMelveLinDbContext dbContext;
        /// <summary>
        /// This module is created directly rather than injected and does not receive the database
        /// context, so it manages its own data access apart from the context held below.
        /// </summary>
        private readonly FatClienteContatoModulo modulo = new FatClienteContatoModulo();

        public FatClienteContatoController(IMelveLinDbContext dbContext)
        {
            this.dbContext = dbContext;
        }
        #region Verbos da API

        /// <summary>
        /// Lista todos os registros da tabela FatClienteContato.
        /// </summary>
        /// <param name="">Não há parâmetros.</param>
        /// <returns>
        /// A lista com os registros selecionados em caso de sucesso.
        /// Em caso de erro, será retornada a mensagem de erro apropriada.
        /// </returns>
        [HttpGet("Lista")]
        [ProducesResponseType(typeof(List<FatClienteContatoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<FatClienteContatoModel>> ListaRegistrosFatClienteContato()
        {
            try
            {
                return Ok(modulo.ObterListaFatClienteContato());
            }
            catch (Exception ex)
            {
                // Every action funnels exceptions through the shared manager so callers get one
                // error shape; when it supplies no status code the response falls back to 500,
                // which keeps 412 reserved for what the manager flags.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The null-coalescing fallback is the only place the status is chosen here;
                // changing it alters every error response of this action.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Obtém registro específico da tabela FatClienteContato.
        /// </summary>
        /// <param name="Identificador">Chave primária do registro a ser consultado.</param>
        /// <returns>
        /// O resultado da pesquisa (Model preenchido em caso de sucesso)
        /// Em caso de erro, será retornada a mensagem de erro apropriada.
        /// </returns>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(typeof(FatClienteContatoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<FatClienteContatoModel> ObtemRegistroFatClienteContato([FromBody] FatClienteContatoBaseModel Identificador)
        {
            try
            {
                // Lookup uses a POST body holding the key fields rather than route values.
                return Ok(modulo.ObterRegistroFatClienteContato(Identificador));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Cria um registro na tabela FatClienteContato.
        /// </summary>
        /// <param name="Registro">Registro a ser inserido na tabela. Se algum campo não possuir valor correspondente na tabela FatClienteContato, passe o valor "null".</param>
        /// <returns>
        /// A mensagem de retorno apropriada (Sucesso ou erro).
        /// </returns>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroFatClienteContato([FromBody] FatClienteContatoModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroFatClienteContato(Registro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Atualiza o registro da tabela FatClienteContato.
        /// </summary>
        ///  <param name="Registro">Contém o registro a ser alterado e a próprio registro com as alterações necessárias.</param>
        /// <returns>
        /// A mensagem de retorno apropriada (Sucesso ou erro).
        /// </returns>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroFatClienteContato([FromBody] FatClienteContatoEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries both the new data and the key of the row to change; the
                // key is passed second, so swapping the arguments would target the row named by
                // the new data instead.
                return Ok(modulo.AlteraRegistroFatClienteContato(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Deleta o registro da tabela FatClienteContato.
        /// </summary>
        /// <param name="Cliente">Pesquisa pelo campo Cliente na tabela FatClienteContato.</param>
        /// <param name="NroContato">Pesquisa pelo campo NroContato na tabela FatClienteContato.</param>
        /// <returns>
        /// A mensagem de retorno apropriada (Sucesso ou erro).
        /// </returns>
        [HttpDelete("ExcluiRegistroFatClienteContato/{Cliente}/{NroContato}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroFatClienteContato(int Cliente, int NroContato)
        {
            try
            {
                // The composite key of customer and contact number identifies the row; both come
                // from the route and are bound as integers, so non-numeric values fail routing
                // before reaching the module.
                return Ok(modulo.ExcluiRegistroFatClienteContato(Cliente, NroContato));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Lists only the contacts of the customer in the route; an unknown customer is handled by
        /// the module, not checked here.
        /// </summary>
        [HttpGet("ObterListaFatClienteContato/{cliente}")]
        [ProducesResponseType(typeof(List<FatClienteContatoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<FatClienteContatoModel>> ObterListaFatClienteContato(int cliente)
        {
            try
            {
                return Ok(modulo.ObterListaFatClienteContato(cliente));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        /// <summary>
        /// Declares no 412 response, so a precondition failure raised by the module would still be
        /// returned but is not documented for clients.
        /// </summary>
        [HttpGet("ListaNivelDecisao")]
        [ProducesResponseType(typeof(List<ListaNivelDecisaoResult>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ListaNivelDecisaoResult>> ListaNivelDecisao()
        {
            try
            {
                return Ok(modulo.ListaNivelDecisao());
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Moves a contact's order position for one customer; the route takes the current position
        /// and a one-character direction code that is passed through unchecked, so its accepted
        /// values are whatever the module enforces.
        /// </summary>
        [HttpPut("AtualizaOrdemContato/{cliente}/{ordemAtual}/{tipo}")]
        [ProducesResponseType(typeof(void), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult AtualizaOrdemContato(int cliente, int ordemAtual, char tipo)
        {
            try {
                // The module call returns nothing, so success is reported as an empty 200 only
                // after it completes without throwing.
                modulo.AtualizaOrdemContato(cliente, ordemAtual, tipo);
                return Ok();
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpGet("ListaCargosRennotia")]
        [ProducesResponseType(typeof(List<RennotiaFuncaoContatoEntradaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RennotiaFuncaoContatoEntradaModel>> ListaCargosRennotia()
        {
            try
            {
                // Unlike the other actions, this one builds its module per request with the
                // injected database context, so it shares the request's context lifetime rather
                // than the controller's field.
                return Ok(new RennotiaFuncaoContatoEntradaModulo(this.dbContext).ListaCargosRennotia());
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        #endregion
    }
}
