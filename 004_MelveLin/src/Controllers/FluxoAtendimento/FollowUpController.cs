/*
 * Serves two follow-up endpoints. One lists a company's contact forms through
 * CacFormaContatoModulo, and the other records a contact through FollowUpModulo. Each action
 * creates its module per request and keeps no shared state. Their error handling differs: the
 * listing answers 400 with the raw exception message, while Registrar maps the exception through
 * ExceptionManager.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// The attribute reads the class constant declared below, which works because attribute
    /// arguments must be compile-time constants.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class FollowUpController : ControllerBase
    {
        const string rota = "FluxoAtendimento/FollowUp";
                

        /// <summary>
        /// Busca as Formas de contatos do Cliente
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="400"> Empresa inválida </response>
        /// <response code="401">Não autenticado</response>
        /// <response code="403">Não autorizado</response>
        /// <response code="406">Erro de parametro</response>
        /// <response code="500">Erro interno</response>
        [HttpGet]
        [Route("SelecionarFormaDeContato/{empresa}")]
        public ActionResult<List<CacFormaContatoModel>> SelecionarFormaDeContato(int empresa)
        {
            try
            {
                CacFormaContatoModulo modulo = new CacFormaContatoModulo();
                // The string adds a condition keeping only rows with a non-null TIPO_CONTATO
                // outside 'EMAE' and 'EMAR'. It starts with "and", so it only works appended after
                // an existing condition. The boolean flags are positional and easy to misorder
                // when edited.
                return Ok(modulo.SelecionarFormaDeContato(empresa, true, false, true, "  and TIPO_CONTATO is not null and TIPO_CONTATO not in ('EMAE', 'EMAR') ", false, true, false));
            }
            catch (Exception ex)
            {
                // Every failure here, whatever its cause, comes back as 400 with just the
                // exception message.
                return StatusCode(400, ex.Message);
            }
        }

        /// <summary>
        /// Grava o contato e cria uma nova atividade de follow-up
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        /// <response code="200">Sucesso</response>
        /// <response code="401">Não Autenticado</response>
        /// <response code="403">Acesso negado</response>
        /// <response code="412">Pré condição falhou</response>
        /// <response code="500">Erro interno</response>
        [HttpPost]
        [Route("Registrar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [SwaggerRequestExample(typeof(AtualizaFollowUpModel), typeof(AtualizaFollowUpModelExample))]
        public ActionResult<string> Registrar(AtualizaFollowUpModel filtro)
        {
            try
            {
                // If Contato or Ficha are nullable and unset, these casts throw, and the catch
                // below turns that into an error response.
                FollowUpModulo modulo = new FollowUpModulo(filtro.Empresa, filtro.Revenda, (int)filtro.Contato, (int)filtro.Ficha);

                // The code "R", null and -1 are fixed. Only the user, contact form and comment
                // vary with the request.
                modulo.Atualiza("R", filtro.CodigoUsuario, filtro.FormaContato, filtro.Comentario, null, -1);

                // The reply text is the same on every success and carries no data about the stored
                // record.
                return Ok(string.Format("{0} alterado com sucesso!", "Follow Up"));
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }
        
    }
}
