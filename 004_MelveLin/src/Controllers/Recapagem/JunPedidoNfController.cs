using MelveLin.DTO.Models.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Recapagem;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Recapagem
{
    /// <summary>
    /// Every action in this controller hands its work to the module and turns any exception into a
    /// status code and body from ExceptionManager, so callers see 412 or 500 rather than an
    /// unhandled error.
    /// </summary>
    [Route("Recapagem/JunPedidoNf")]
    [ApiController]
    public class JunPedidoNfController : ControllerBase
    {
        /// <summary>
        /// A single module instance is created per controller instance; ASP.NET Core creates a
        /// controller per request, so the module is not shared between requests.
        /// </summary>
        private readonly JunPedidoNfModulo modulo = new JunPedidoNfModulo();
        /// <summary>
        /// This constant duplicates the route prefix above and is not read by the shown actions;
        /// changing it does not change any URL.
        /// </summary>
        private const string rota = "Recapagem/JunPedidoNf";

        /// <summary>
        /// Lista dos registros da JunPedidoNf para a empresa e revenda selecionada.
        /// </summary>
        /// <param name="Empresa" example="1">Código da empresa que deseja filtrar os cadastros.</param>
        /// <param name="Revenda" example="1">Código da revenda que deseja filtrar os cadastros.</param>
        /// <returns>
        /// <para>Uma lista bidiemensional com os registros de JunPedidoNf.</para>
        /// </returns>
        [ProducesResponseType(typeof(List<JunPedidoNfModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        public ActionResult<List<JunPedidoNfModel>> ListaRegistrosJunPedidoNf(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.ObterListaJunPedidoNf(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // The exception is converted into an HTTP status and body by the shared
                // ExceptionManager so every action reports errors in the same shape.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager supplies no status code the response falls back to 500,
                // matching the BeltaroExceptionModel response declared for this action.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }

        }

        /// <summary>
        /// Lista dos registros da JunPedidoNf para a empresa, revenda e pedido selecionada.
        /// </summary>
        /// <param name="Empresa" example="1">Código da empresa que deseja filtrar os cadastros.</param>
        /// <param name="Revenda" example="1">Código da revenda que deseja filtrar os cadastros.</param>
        /// <param name="Pedido" example="5536">Código do pedido que deseja filtrar os cadastros.</param>
        /// <returns>
        /// <para>Uma lista bidiemensional com os registros de JunPedidoNf.</para>
        /// </returns>
        [ProducesResponseType(typeof(List<JunPedidoNfModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("GET")]
        [Route("ListaPorPedido/{Empresa}/{Revenda}/{Pedido}")]
        public ActionResult<List<JunPedidoNfModel>> ListaRegistrosPorPedidoJunPedidoNf(int Empresa, int Revenda, int Pedido)
        {
            try
            {
                // Same module method as the plain list, with the order number added as a third
                // filter.
                return Ok(modulo.ObterListaJunPedidoNf(Empresa, Revenda, Pedido));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }

        }

        /// <summary>
        /// Obtém um registro específico da JunPedidoNf de acordo com o identificador informado.
        /// </summary>
        /// <remarks>
        /// O identificador do registro somente necessita dos códigos abaixo:
        /// - Empresa
        /// - Revenda
        /// - Pedido
        /// </remarks>
        /// <returns>
        /// <para>Um objeto com os dados da JunPedidoNf selecionado.</para>
        /// </returns>
        [ProducesResponseType(typeof(JunPedidoNfModel), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        public ActionResult<JunPedidoNfModel> ObtemRegistroJunPedidoNf(int Empresa, int Revenda, int Pedido)
        {
            // Empresa, Revenda and Pedido are not bound from the route here, so callers must send
            // them as query values even though the verb is POST.
            try
            {
                return Ok(modulo.ObterRegistroJunPedidoNf(Empresa, Revenda, Pedido));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }

        }

        /// <summary>
        /// Insere um registro de JunPedidoNf
        /// </summary>
        /// <param name="Registro">Objeto JunPedidoNf.</param>
        /// <returns>
        /// Uma mensagem de confirmação do registro inserido.
        /// </returns>
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        public ActionResult<string> CriaRegistroJunPedidoNf(JunPedidoNfModel Registro)
        {
            try
            {
                // The confirmation text comes from the module and is returned as is with 200.
                return Ok(modulo.CriaRegistroJunPedidoNf(Registro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Altera um registro de JunPedidoNf com os dados recebidos.
        /// </summary>
        /// <remarks>
        ///* Campos de identificação da NF não podem ser alterados através deste método.
        ///* Empresa
        ///* Revenda
        ///* Pedido
        /// </remarks>
        /// <returns>
        /// <para>Uma mensagem confirmando que o registo foi alterado.</para>
        /// </returns>
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        public ActionResult<string> AlteraRegistroJunPedidoNf(JunPedidoNfEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries the new data and the key of the row to change
                // separately, so the key fields named in the remarks are taken from
                // IdentificadorRegistro, not from NovosDadosRegistro.
                return Ok(modulo.AlteraRegistroJunPedidoNf(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
