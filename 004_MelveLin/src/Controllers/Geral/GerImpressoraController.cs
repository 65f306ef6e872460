/*
 * Manages printer records per company and branch under Configuracao/Cadastros/Impressoras, plus a
 * list of print quality options, through the one GerImpressoraModulo held in a field. Update and
 * delete first ask the module's VerificaBanco whether the printer code exists for that company and
 * branch, and stop with 400 when it does not. Every caught exception is turned into a list of user
 * messages by Conexao.GetInstance().RetornaMensagemUsuario and sent with status 400, so the catch
 * blocks here always answer 400.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    [Route("Configuracao/Cadastros/Impressoras")]
    [ApiController]
    public class GerImpressoraController : ControllerBase
    {
        private GerImpressoraModulo modulo = new GerImpressoraModulo();

        [AcceptVerbs("GET")]
        [Route("GetQualidadeImpressao")]
        public ActionResult<QualidadeImpressao> GetQualidadeImpressao()
        {
            try
            {
                return Ok(modulo.ListaQualidadeImpressao());
            }
            catch (Exception e)
            {
                // The error body is a list of strings rather than one text, so clients must read
                // it as an array.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetGerImpressora/{Empresa}/{Revenda}")]
        public ActionResult<MelveLin.DTO.Models.Geral.GerImpressoraModel> GetGerImpressora(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.GetGerImpressora(Empresa, Revenda));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostGerImpressora")]
        public ActionResult PostGerImpressora([FromBody] GerImpressoraModel model)
        {
            try
            {
                // Nothing from the module call is used; success always answers with the fixed text
                // "Impressora inserido(a) com sucesso!".
                modulo.PostGerImpressora(model);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Impressora"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutGerImpressora/{Impressora}")]
        public ActionResult PutGerImpressora([FromBody] GerImpressoraModel model, int Impressora)
        {
            // Company and branch come from the body but the printer code comes from the route, so
            // the existence check uses the route code. Example: PUT .../PutGerImpressora/5 with
            // Empresa 1 and Revenda 2 checks printer 5 of company 1, branch 2.
            if (!modulo.VerificaBanco(empresa: model.Empresa, revenda: model.Revenda, impressora: Impressora))
            {
                // This 400 carries one string, unlike the catch blocks, which send a list.
                return StatusCode(400, $"Erro ao identificar o Código {Impressora}");
            }

            try
            {
                modulo.PutGerImpressora(model, Impressora);

                return Ok(string.Format("{0} alterado com sucesso!", "Impressora"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagem);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteGerImpressora/{Empresa}/{Revenda}/{Impressora}")]
        public ActionResult DeleteGerImpressora(int Empresa, int Revenda, int Impressora)
        {
            // All three keys come from the route here. The check runs before the delete, so an
            // unknown code never reaches DeleteGerImpressora.
            if (!modulo.VerificaBanco(empresa: Empresa, revenda: Revenda, impressora: Impressora))
            {
                return StatusCode(400, $"Erro ao identificar o Código {Impressora}");
            }

            try
            {
                modulo.DeleteGerImpressora(Empresa, Revenda, Impressora);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Impressora"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, mensagem);
            }
        }
    }
}
