/*
 * Serves HTTP endpoints to read, insert, update and delete the CTBMascara record of an Empresa and
 * Revenda; update and delete also key it by GrupoContabil. Every action hands its work to the
 * CTBMascaraModulo held in the modulo field. Any exception is turned into a 400 response carrying
 * the message list from Conexao.GetInstance().RetornaMensagemUsuario. Update and delete first call
 * VerificaBanco with the same key and stop with a plain-text 400 when it returns false, so the
 * module's write methods are reached only for a key it accepts.
 */
using System;
using System.Collections.Generic;
using System.Net;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Contabilidade.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    [Route("Contabilidade/Cadastros/Mascara")]
    [Microsoft.AspNetCore.Mvc.ApiController]
    public class CTBMascaraController : ControllerBase
    {
        /// <summary>
        /// This initializer runs each time ASP.NET Core builds the controller, which by default is
        /// once per request, so requests never share module state through this field.
        /// </summary>
        CTBMascaraModulo modulo = new CTBMascaraModulo();

        [AcceptVerbs("GET")]
        [Route("CTBMascara/{Empresa}/{Revenda}")]
        public ActionResult<CTBMascara> GetCtbMascara(int Empresa, int Revenda)
        {
            try
            {
                // Empresa and Revenda are bound from the URL segments: a GET to CTBMascara/1/2
                // reads Empresa 1 and Revenda 2.
                return Ok(this.modulo.GetCTBMascara(Empresa, Revenda));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostCtbMascara")]
        public Microsoft.AspNetCore.Mvc.ActionResult PostCtbMascara(CTBMascara model)
        {
            try
            {
                modulo.PostCTBMascara(model);

                // String.Format fills the placeholder, giving the body "Manutenção de Máscara
                // inserido(a) com sucesso!".
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Manutenção de Máscara"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }


        [AcceptVerbs("PUT")]
        [Route("PutCtbMascara/{GrupoContabil}")]
        public Microsoft.AspNetCore.Mvc.ActionResult PutCtbMascara(CTBMascara model, string GrupoContabil)
        {
            // VerificaBanco runs before the try block. A false result gives a 400 with a single
            // string rather than the message list, and an exception it throws is not caught by
            // this action.
            if (!this.modulo.VerificaBanco(model.Empresa, model.Revenda, GrupoContabil))
            {
                return StatusCode((int)HttpStatusCode.BadRequest, "Erro ao identificar o campo Grupo Contábil " + GrupoContabil);
            }
            try
            {
                // GrupoContabil from the route is passed beside the model, while the Empresa and
                // Revenda used in the check above come from the request body.
                modulo.PutCTBMascara(model, GrupoContabil);

                return Ok(String.Format("{0} alterado com sucesso!", "Manutenção de Máscara"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteCtbMascara/{Empresa}/{Revenda}/{GrupoContabil}")]
        public Microsoft.AspNetCore.Mvc.ActionResult DeleteCtbMascara(int Empresa, int Revenda, string GrupoContabil)
        {
            // This is the same check as in the update, but all three key parts come from the
            // route.
            if (!this.modulo.VerificaBanco(Empresa, Revenda, GrupoContabil))
            {
                return StatusCode((int)HttpStatusCode.BadRequest, "Erro ao identificar o campo Grupo Contábil " + GrupoContabil);
            }
            try
            {
                modulo.DeleteCTBMascara(Empresa, Revenda, GrupoContabil);

                return Ok(String.Format("{0} excluído(s) com sucesso!", "Manutenção de Máscara"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode((int)HttpStatusCode.BadRequest, mensagem);
            }
        }
    }
}
