/*
 * Exposes one scripts-configuration record through GET, POST, PUT and DELETE actions under
 * Geral/ScriptsConfig, plus two GET actions that list scripts with errors or with success. The
 * configuration actions delegate to GerScriptsConfigModulo and the listing actions to
 * GerScriptsDmsModulo. Each action wraps its single module call in the same try/catch. Any
 * exception is turned into a user message by Conexao.GetInstance().RetornaMensagemUsuario and sent
 * with status 400, so these actions never answer 500 themselves.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/ScriptsConfig")]
    [ApiController]
    public class GerScriptsConfigController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so both modules here are new
        /// for every request and keep no state between calls.
        /// </summary>
        GerScriptsConfigModulo modulo = new GerScriptsConfigModulo();
        GerScriptsDmsModulo moduloScripts = new GerScriptsDmsModulo();
        [AcceptVerbs("GET")]
        [Route("GetGerScriptsConfig")]
        public ActionResult<GerScriptConfigModel> GetGerScriptsConfig()
        {
            try
            {
                return Ok(modulo.GetGerScriptsConfig());
            }
            catch (Exception e)
            {
                // Every catch block in this controller passes the same empty second argument. The
                // response status is fixed at 400 whatever the exception type.
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, retorno);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostGerScriptsConfig")]
        public ActionResult PostGerScriptsConfig(GerScriptConfigModel model)
        {
            try
            {
                modulo.PostGerScriptsConfig(model);
                // The success body is a fixed Portuguese message, not the stored record. The
                // format puts "Configuração" into the placeholder.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Configuração"));
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, retorno);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutGerScriptsConfig")]
        public ActionResult PutGerScriptsConfig(GerScriptConfigModel model)
        {
            try
            {
                modulo.PutGerScriptsConfig(model);
                return Ok(string.Format("{0} alterado com sucesso!", "Configuração"));
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, retorno);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteGerScriptsConfig")]
        public ActionResult DeleteGerScriptsConfig()
        {
            try
            {
                // No id or body is read here: the route takes no parameter and the module call
                // gets no argument.
                modulo.DeleteGerScriptsConfig();
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Configuração"));
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, retorno);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetGerScriptsComErro")]
        public ActionResult<GerScriptsDmsModel> GetGerScriptsComErro()
        {
            try
            {
                // This reads through moduloScripts rather than the configuration module, as does
                // the success list below.
                return Ok(moduloScripts.GetGerScriptsComErro());
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, retorno);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetGerScriptsSucesso")]
        public ActionResult<GerScriptsDmsModel> GetGerScriptsSucesso()
        {
            try
            {
                return Ok(moduloScripts.GetGerScriptsSucesso());
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, retorno);
            }
        }
    }
}
