/*
 * Serves HTTP endpoints under Pecas/Cadastro/TamanhoItem for size records of stock items. Every
 * action passes its input to the controller's PecTamanhoItemEstoqueModulo and answers 200 with the
 * data or a fixed confirmation text. Exceptions are turned into a response by the shared
 * ExceptionManager, which supplies status and body, with 500 when it gives no status. Unlike the
 * tag controller, updates carry their identity inside the body rather than in the route.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.ExceptionManager;


namespace MelveLin.Controllers.Pecas.Cadastros
{
    [ApiController]
    [Route("Pecas/Cadastro/TamanhoItem")]    
    public class PecTamanhoItemEstoqueController : ControllerBase
    {
        const string rota = "Pecas/Cadastro/TamanhoItem";
        /// <summary>
        /// Made together with the controller instance; every action in this class calls into this
        /// one module.
        /// </summary>
        readonly PecTamanhoItemEstoqueModulo modulo = new PecTamanhoItemEstoqueModulo();

        [ProducesResponseType(200, Type = typeof(List<PecTamanhoItemEstoqueModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet, Route("GetTamanhoItemEstoque")]
        public ActionResult<List<PecTamanhoItemEstoqueModel>> ObterListaTamanhoItemEstoque()
        {
            try
            {
                // The full list comes straight from the module with no paging or filtering here.
                return Ok(modulo.ObterListaTamanhoItemEstoque());
            }
            catch (Exception excomum)
            {
                // Turns the exception into an ObjectResult; its status and Value decide what the
                // client receives.
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                // A missing status code becomes 500, so a failure never reaches the client as 200.
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<PecTamanhoItemEstoqueModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet, Route("GetTamanhoItemEstoque/{id}")]
        public ActionResult<List<PecTamanhoItemEstoqueModel>> ObterTamanhoItemEstoque(int id)
        {
            try
            {
                // Although one id is requested, the declared result is a list, so the caller gets
                // whatever collection the module returns for that id.
                return Ok(modulo.ObterTamanhoItemEstoque(id));
            }
            catch (Exception excomum)
            {
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost, Route("PostTamanhoItemEstoque")]
        public ActionResult<string> InserirTamanhoItemEstoque(PecTamanhoItemEstoqueModel tamanhoItemEstoque)
        {
            try
            {
                // The body-bound model goes to the module whole; the confirmation text is only
                // built if this call does not throw.
                modulo.InserirTamanhoItemEstoque(tamanhoItemEstoque);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Tamanho para Item Estoque"));
            }
            catch (Exception excomum)
            {
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut, Route("PutTamanhoItemEstoque")]
        public ActionResult<string> AlterarTamanhoItemEstoque(PecTamanhoItemEstoqueModel tamanhoItemEstoque)
        {
            try
            {
                // The route has no id segment, so the record to change must be identified by
                // fields in the posted model itself.
                modulo.AlterarTamanhoItemEstoque(tamanhoItemEstoque);
                return Ok(string.Format("{0} alterado com sucesso!", "Tamanho para Item Estoque"));
            }
            catch (Exception excomum)
            {
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpDelete, Route("DeleteTamanhoItemEstoque/{id}")]
        public ActionResult<string> DeletarTamanhoItemEstoque(int id)
        {
            try
            {
                // The id comes from the route; the reply text does not say whether any row
                // matched.
                modulo.DeletarTamanhoItemEstoque(id);
                // The message is fixed text, formatted with a constant label rather than data from
                // the deleted record.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Tamanho para Item Estoque"));
            }
            catch (Exception excomum)
            {
                ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excomum);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
    }
}
