/*
 * Lists, inserts, deletes and updates access-channel records for a company by handing each request
 * to one CacCanalAcessoModulo. Delete and update first ask VerificaBanco whether the company and
 * channel pair exists, and answer 400 with a message if it does not, before any change runs. A
 * listing failure returns 400 with the exception text. A write failure returns 400 with the list
 * that RetornaMensagemUsuario builds.
 */
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("CRMPlus/Cadastros/CanalAcesso")]
    [ApiController]
    public class CacCanalAcessoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request uses the
        /// module instance created here.
        /// </summary>
        private CacCanalAcessoModulo canalAcessoModulo = new CacCanalAcessoModulo();

        [AcceptVerbs("GET")]
        [Route("{empresa}")]
        public ActionResult<CacCanalAcessoModel[]> Get(int empresa)
        {
            try
            {
                CacCanalAcessoModel[] cacCanalAcesso = canalAcessoModulo.GetCanalAcesso(empresa);

                return Ok(cacCanalAcesso);
            }
            catch (System.Exception ex)
            {
                // Any exception while listing becomes a 400 whose body is "Bad request: " followed
                // by the exception message.
                return StatusCode(400, $"Bad request: {ex.Message}");
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirCanalAcesso")]
        public ActionResult Post(CacCanalAcessoModel cacCanalAcessoModel)
        {
            try
            {
                canalAcessoModulo.PostCanalAcesso(cacCanalAcessoModel);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Canal de Acesso"));
            }
            catch (System.Exception ex)
            {
                // The exception goes to RetornaMensagemUsuario with an empty second argument, and
                // the list of strings it returns becomes the 400 body.
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarCanalAcesso/{empresa}/{canalAcesso}")]
        public ActionResult Delete(int empresa, int canalAcesso)
        {
            // This check runs before the try block, so an exception from VerificaBanco is not
            // caught by the catch below.
            if (!canalAcessoModulo.VerificaBanco(empresa, canalAcesso))
            {
                return StatusCode(400, $"Não foi encontrado Empresa {empresa} e Canal Acesso {canalAcesso} para deletá-los.");
            }

            try
            {
                canalAcessoModulo.DeleteCanalAcesso(empresa, canalAcesso);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Canal Acesso"));
            }
            catch (System.Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, list);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AtualizarCanalAcesso/{canalAcessoUpdate}")]
        public ActionResult Put(CacCanalAcessoModel modelo, int canalAcessoUpdate)
        {
            // The key checked is the company from the body plus the channel code from the route.
            // For AtualizarCanalAcesso/5 with empresa 1, the pair (1, 5) must exist before
            // PutCanalAcesso(modelo, 5) runs.
            if (!canalAcessoModulo.VerificaBanco(modelo.empresa, canalAcessoUpdate))
            {
                return StatusCode(400, $"Valores Empresa {modelo.empresa} e Canal Acesso {canalAcessoUpdate} não foram encontrados para atualizá-los");
            }

            try
            {
                canalAcessoModulo.PutCanalAcesso(modelo, canalAcessoUpdate);

                return Ok(string.Format("{0} alterado com sucesso!", "Canal Acesso"));
            }
            catch (System.Exception ex)
            {
                List<string> list = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, list);
            }
        }
    }
}
