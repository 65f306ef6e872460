/*
 * Handles Passatempo records under CRMPlus/Cadastro/Passatempos through one CacPassatempoModulo
 * field, and none of its routes carry a company number. Get returns the raw exception message on
 * failure, while insert, alter and delete format errors through the Conexao user message. Every
 * failure gives 400 except a delete whose code and description pair VerificaBanco does not find,
 * which gives 404. Only delete checks existence first; alter calls the module directly.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("CRMPlus/Cadastro/Passatempos")]
    [ApiController]
    public class CacPassatempoController : ControllerBase
    {
        private CacPassatempoModulo Passatempos = new CacPassatempoModulo();

        [AcceptVerbs("GET")]
        [Route("ObterPassatempos")]

        public ActionResult<CacPassatempoModel> Get()
        {
            try
            {
                // The module returns an array that is sent whole with 200; the declared
                // single-model result type does not limit it.
                CacPassatempoModel[] listPassatempo = Passatempos.GetPassatempo();
                return Ok(listPassatempo);
            }
            catch (Exception ex)
            {
                // Unlike the write actions, this returns the exception's own Message instead of a
                // Conexao user message.
                return StatusCode(400, ex.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("IncluirPassatempos")]

        public ActionResult Post(CacPassatempoModel passatempo)
        {

            try
            {

                Passatempos.PostPassatempo(passatempo);
                return Ok("Passatempo inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, retorno);
            }
        }


        [AcceptVerbs("PUT")]
        [Route("AlterarPassatempos/{PassatempoAntigo}")]
        public ActionResult Put(CacPassatempoModel passatempo, int PassatempoAntigo)
        {

            try
            {
                // No VerificaBanco call precedes the update, so a missing PassatempoAntigo is
                // reported only if PutPassatempo throws, and then as 400.
                Passatempos.PutPassatempo(passatempo, PassatempoAntigo);
                return Ok("Passatempo alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, retorno);
            }
        }


        [AcceptVerbs("DELETE")]
        [Route("DeletarPassatempos/{Passatempo}/{DesPassaTempo}")]
        public ActionResult Delete(int Passatempo, string DesPassaTempo)
        {

            // Existence is checked by code and description together, both from the route, e.g.
            // /DeletarPassatempos/5/Leitura checks (5, "Leitura").
            if (Passatempos.VerificaBanco(Passatempo, DesPassaTempo))
            {
                try
                {
                    Passatempos.DeletePassatempo(Passatempo, DesPassaTempo);
                    return Ok("Passatempo excluído(s) com sucesso!");
                }
                catch (Exception ex)
                {
                    var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                    return StatusCode(400, retorno);
                }
            }
            else
            {
                // A missing pair answers 404, with both route values concatenated into the text.
                return StatusCode(404, "Não foi encontrado o código " + Passatempo + " e descrição " + DesPassaTempo + " para excluí-lo.");
            }
        }
    }
}
