/*
 * Exposes HTTP endpoints for registering, quick-registering, updating, fetching and searching
 * clients. Every action hands its input to one shared ClienteSimplificadoModulo instance and wraps
 * the result in a 200 response. The quick registration is the only action that changes the request
 * before passing it on: it fills a missing Uf from the company and reseller codes. Every action
 * catches any exception and converts it through ExceptionManager.RetornaMensagemDeErro into a
 * status code and body, so no action lets an exception escape to the framework.
 */
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado.Modulos.Cadastro;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.AutoShop.Cadastro
{
    /// <summary>
    /// Each action route is appended to this prefix. For example, the first action answers at
    /// Autoshop/Cadastro/Cliente/CadastrarCliente. ApiController turns on attribute routing and
    /// automatic binding, so complex parameters such as the request models are read from the
    /// request body.
    /// </summary>
    [Route("Autoshop/Cadastro/Cliente")]
    [ApiController]
    public class ClienteAutoShopController : ControllerBase
    {
        /// <summary>
        /// By default ASP.NET Core creates a new controller for each request, so this module
        /// instance is created again for each request and is not shared between requests.
        /// </summary>
        readonly ClienteSimplificadoModulo clienteSimplificadoModulo = new();

        #region CadastrarCliente
        /// <summary>
        /// Cadastrar Cliente
        /// </summary>
        /// <param name="request">Informações do novo registro</param>
        /// <returns>retorna o código criado caso possua sucesso</returns>
        [HttpPost("CadastrarCliente")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> CadastrarCliente(ClienteAutoshopModel request)
        {
            try
            {
                return Ok(clienteSimplificadoModulo.CadastrarClienteAutoShop(request));
            }
            catch (Exception e)
            {
                // The helper maps the caught exception to a result object. Its StatusCode can be
                // null, and in that case the next line falls back to 500. Its Value becomes the
                // response body, whichever status is chosen.
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion

        #region CadastroRapidoCliente
        /// <summary>
        /// Cadastro rápido de Cliente
        /// </summary>
        /// <param name="request">Informações do novo registro</param>
        /// <returns>retorna o código criado caso possua sucesso</returns>
        [HttpPost("CadastroRapidoCliente")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> CadastroRapidoCliente(CadastroRapidoClienteAutoshopModel request)
        {
            // The 208 response listed above can only come from the catch block, when the mapped
            // error carries that code, because the success path always returns 200.
            try
            {
                // IsNullOrEmpty treats null and "" as missing, so both trigger the lookup. A Uf of
                // only spaces is not empty and is passed through unchanged.
                if (string.IsNullOrEmpty(request.Uf))
                {
                    // The lookup runs before the module call, so the module always receives the
                    // request with Uf already filled. It writes into the caller's request object
                    // and depends on Empresa and Revenda being set.
                    request.Uf = MelveLin.Geral.Modulos.GerRevendaModulo.GetUF(request.Empresa, request.Revenda);
                }

                return Ok(clienteSimplificadoModulo.CadastroRapidoClienteAutoshop(request));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion

        #region AtualizarCliente
        /// <summary>
        /// Atualiza o cadastro de um Cliente Autoshop.
        /// </summary>
        /// <param name="request">Informações do registro</param>
        /// <returns>Retorna o resultado da atualização.</returns>
        [HttpPost("AtualizarCliente")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> AtualizarCliente(ClienteAutoshopModel request)
        {
            try
            {
                // The module's boolean is returned as the 200 body even when it is false. A
                // different status comes only from an exception.
                return Ok(clienteSimplificadoModulo.AtualizarClienteAutoshop(request));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion

        #region RetornarCliente
        /// <summary>
        /// Retorna o Cliente Autoshop correspondente ao id.
        /// </summary>
        /// <param name="id">Id do Cliente</param>
        /// <returns>Retorna o objeto cliente Autoshop conforme o id informado.</returns>
        [HttpPost("RetornarCliente")]
        [ProducesResponseType(200, Type = typeof(ClienteAutoshopModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ClienteAutoshopModel> RetornarCliente(int id)
        {
            try
            {
                // Although the action uses POST, id is a simple type, so ApiController binds it
                // from the query string and not from the body. A missing id binds as 0.
                return Ok(clienteSimplificadoModulo.RetornarClienteAutoshop(id));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion

        #region Retornar Lista Pesquisa Cliente
        /// <summary>
        /// Retorna uma lista de Cliente Autoshop correspondentes ao filtro.
        /// </summary>
        /// <param name="request">Filtro do objeto</param>
        /// <returns>Retorna o objeto cliente Autoshop conforme o filtro informado.</returns>
        [HttpPost("RetornarListaPesquisaClienteAutoshopPaginada")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ClientePesquisaAutoshopResult>))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<ClientePesquisaAutoshopResult>> RetornarListaPesquisaClienteAutoshopPaginada(SQLPaginacaoRequest<ClientePesquisaAutoshopFiltroModel, ClientePesquisaAutoshopModel> request)
        {
            try
            {
                // The paginated search takes a request that combines a filter model with the same
                // ClientePesquisaAutoshopModel used by the plain search below. It returns one page
                // wrapped in SQLPaginacaoResultado instead of a bare sequence.
                return Ok(clienteSimplificadoModulo.RetornarListaPesquisaClienteAutoshopPaginada(request));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion

        #region Retornar Lista Pesquisa Cliente
        /// <summary>
        /// Retorna uma lista de Cliente Autoshop correspondentes ao filtro.
        /// </summary>
        /// <param name="model">modelo para consulta</param>
        /// <returns>Retorna o objeto cliente Autoshop conforme o filtro informado.</returns>
        [HttpPost("RetornarListaPesquisaClienteAutoshop")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<ClientePesquisaAutoshopResult>))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IEnumerable<ClientePesquisaAutoshopResult>> RetornarListaPesquisaClienteAutoshop(ClientePesquisaAutoshopModel model)
        {
            try
            {
                // This action has the same summary as the paginated one, but it returns the
                // module's results directly with no paging wrapper.
                return Ok(clienteSimplificadoModulo.RetornarListaPesquisaClienteAutoshop(model));
            }
            catch (Exception e)
            {
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
        #endregion
    }
}
