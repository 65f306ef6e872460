/*
 * Exposes create, read, update and delete endpoints for FinBoletoStoneModel records under
 * OpenBanking/Boletos, plus a CriaBoleto action, and every action delegates to one
 * FinBoletoStoneModulo held in a readonly field. Records are selected either by a
 * FinTituloChaveModel filter in a POST body or by an IdBoleto string in the URL. Both delete
 * actions look the target up first and throw a 404 BeltaroException when the lookup returns null,
 * then put the module's delete result into the message. Every action sends any exception to
 * ExceptionManager.RetornaMensagemDeErro and falls back to 500 when the mapped result has no code.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Financeiro.Titulos
{
    [Route("OpenBanking/Boletos")]
    [ApiController]
    public class FinBoletoStoneController : ControllerBase
    {
        /// <summary>
        /// readonly prevents reassignment after construction; because controllers are created per
        /// request, each request works with its own module instance.
        /// </summary>
        private readonly FinBoletoStoneModulo _modulo = new FinBoletoStoneModulo();

        /// <summary>
        /// Both list actions use POST so that the FinTituloChaveModel filter travels in the body;
        /// the module decides how its key fields narrow the result.
        /// </summary>
        [Route("ListarTodos")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(List<FinBoletoStoneModel>))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FinBoletoStoneModel>> SelecionaTodosRegistros(FinTituloChaveModel Filtro)
        {
            try
            {
                return Ok(_modulo.SelecionaTodosRegistros(Filtro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [Route("ListarUm")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(FinBoletoStoneModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinBoletoStoneModel> SelecionaUmRegistro(FinTituloChaveModel Filtro)
        {
            try
            {
                return Ok(_modulo.SelecionaUmRegistro(Filtro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The single path segment binds to IdBoleto as a string and reaches SelecionaRegistroPorId
        /// unchanged; unlike the DELETE path, a null result is not turned into a 404 here.
        /// </summary>
        [Route("{IdBoleto}")]
        [AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(FinBoletoStoneModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinBoletoStoneModel> SelecionaBoletoPorId(string IdBoleto)
        {
            try
            {
                return Ok(_modulo.SelecionaRegistroPorId(IdBoleto));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [Route("Cria")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InsereRegistro(FinBoletoStoneModel Registro)
        {
            try
            {
                _modulo.InsereRegistro(Registro);

                // string.Format fills {0} with "Registro", giving "Registro inserido(a) com
                // sucesso!" whenever InsereRegistro does not throw.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Registro"));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [Route("Atualiza")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaRegistro(FinBoletoStoneModel Registro)
        {
            try
            {
                _modulo.AtualizaRegistro(Registro);

                // As in Cria, the text is fixed: "Registro alterado com sucesso!" after any update
                // that does not throw.
                return Ok(string.Format("{0} alterado com sucesso!", "Registro"));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [Route("Deleta")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(404, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletaRegistro(FinTituloChaveModel Filtro)
        {
            try
            {
                // Only a null list stops the delete; an empty list passes this check, and
                // DeletaRegisto then runs with the same filter.
                if (_modulo.SelecionaTodosRegistros(Filtro) == null)
                {
                    throw new BeltaroException("Não encontrado", null, 404);
                }

                // Whatever DeletaRegisto returns is interpolated ahead of the text, so a return of
                // 2 gives "2 registro(s) excluído(s)!".
                return Ok($"{_modulo.DeletaRegisto(Filtro)} registro(s) excluído(s)!");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [Route("Deleta/{IdBoleto}")]
        [AcceptVerbs("DELETE")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(404, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletaRegistroPorId(string IdBoleto)
        {
            try
            {
                // A lookup returning null is turned into a 404 before any delete runs. The
                // BeltaroException carries that status code to the catch block below.
                if (_modulo.SelecionaRegistroPorId(IdBoleto) == null)
                {
                    throw new BeltaroException("Não encontrado.", null, 404);
                }

                // The DeletaPorId result is interpolated the same way, so a return of 1 gives "1
                // registro(s) excluído(s)".
                return Ok($"{_modulo.DeletaPorId(IdBoleto)} registro(s) excluído(s)");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The EmissaoStoneBoletoFiltro body is split into its TituloChaveModel and BoletoModel,
        /// both are passed to the module, and the FinBoletoStoneModel it returns is sent back as
        /// is; [ApiController] rejects a missing body with 400 before the action runs.
        /// </summary>
        [Route("CriaBoleto")]
        [ProducesResponseType(200, Type = typeof(FinBoletoStoneModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<FinBoletoStoneModel> CriaBoleto(EmissaoStoneBoletoFiltro Payload)
        {
            try
            {
                return Ok(_modulo.CriaBoleto(Payload.TituloChaveModel, Payload.BoletoModel));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
