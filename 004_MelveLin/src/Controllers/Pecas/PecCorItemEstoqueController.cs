/*
 * Serves HTTP endpoints that list, fetch, delete, create and update PecCorItemEstoque records,
 * each action handing its input to one PecCorItemEstoqueModulo held by the controller instance.
 * Every action wraps its single module call in the same try/catch, so any exception becomes a
 * status code and body from ExceptionManager.RetornaMensagemDeErro instead of escaping the action.
 * Replies from the write actions are fixed texts rather than module output.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// The template comes from the rota constant, and each action route below is appended to it, so
    /// Lista is served at Pecas/Cadastros/PecCorItemEstoque/Lista.
    /// </summary>
    [Route(rota)]
	[ApiController]
	public class PecCorItemEstoqueController : ControllerBase
	{
        const string rota = "Pecas/Cadastros/PecCorItemEstoque";

        /// <summary>
        /// A field initializer creates this module whenever the controller is constructed, so every
        /// action on one instance uses the same module object.
        /// </summary>
        private readonly PecCorItemEstoqueModulo modulo = new PecCorItemEstoqueModulo();

        [HttpGet, Route("Lista")]
		[ProducesResponseType(200, Type = typeof(List<PecCorItemEstoqueModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecCorItemEstoqueModel>> ListaRegistrosPecCorItemEstoque()
		{
		    try
		    {
		        // The only argument is null, and whatever list the module returns is sent
		        // unchanged as the 200 body.
		        return Ok(modulo.GetPecCorItemEstoque(null));
		    }
            catch (Exception erro)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // The handler's StatusCode may be null, and the ?? then falls back to 500, so an
                // error with no code still gives a server error with the handler's Value as body.
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpPost, Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(PecCorItemEstoqueModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecCorItemEstoqueModel> ObtemRegistroPecCorItemEstoque(PecCorItemEstoqueBaseModel Identificador)
        {
            try
            {
                // The identifier comes from the POST body rather than the URL, and null is passed
                // as the module's second argument.
                return Ok(modulo.ObterRegistroPecCorItemEstoque(Identificador, null));
            }
            catch (Exception erro)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpPost, Route("DeletaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletaRegistroPecCorItemEstoque(PecCorItemEstoqueBaseModel request)
		{
		    try
		    {
                // Only Id of the posted model reaches the module, so any other fields it carries
                // are ignored.
                modulo.DeletePecCorItemEstoque(request.Id);
                // The interpolated value is a constant, so the reply is the same every time and
                // says nothing about what the module removed.
                return Ok($"{  "Cor"  } excluído(s) com sucesso!");
            }
            catch (Exception erro)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpPost, Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecCorItemEstoque(PecCorItemEstoqueModel Registro)
		{
		    try
		    {
                modulo.PostPecCorItemEstoque(Registro);
                // This line is reached only when PostPecCorItemEstoque returns without throwing,
                // and the text does not come from the module.
                return Ok($"{  "Cor"  } inserido(a) com sucesso!");
            }
            catch (Exception erro)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpPut, Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecCorItemEstoque(PecCorItemEstoqueModel Registro)
		{
		    try
		    {
                // The update is a PUT carrying the whole model, while the other writes in this
                // controller use POST.
                modulo.PutPecCorItemEstoque(Registro);
                return Ok($"{  "Cor"  } alterado com sucesso!");
            }
            catch (Exception erro)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }
    }
}
