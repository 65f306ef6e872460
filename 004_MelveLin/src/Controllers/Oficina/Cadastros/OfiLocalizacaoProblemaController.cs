/*
 * Provides CRUD endpoints for problem locations scoped by empresa alone, with no revenda
 * parameter, unlike the team and speciality controllers. Each action calls
 * OfiLocalizacaoProblemaModulo and replies 200 with data or a fixed message, while caught
 * exceptions become status 400 with the messages from RetornaMensagemUsuario. Update and delete
 * require VerificaBanco(empresa, localizacao) to return true first; otherwise they answer 400 with
 * a text naming the code.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    [ApiController]
    [Route("Oficina/Cadastros/MntLocalizacaoProblema")]
    public class OfiLocalizacaoProblemaController : ControllerBase
    {
        /// <summary>
        /// The module is created per controller instance and used by all actions.
        /// </summary>
        OfiLocalizacaoProblemaModulo modulo = new OfiLocalizacaoProblemaModulo();

        [HttpGet]
        [Route("MntLocalizacaoProblema/{empresa}")]
        public ActionResult<OfiLocalizacaoProblemaModel> GetMntLocalizacaoProblema(int empresa)
        {
            try
            {
                // Only the empresa is passed, so the listing is not narrowed by revenda.
                return Ok(modulo.GetOfiMntLocalizacaoProblema(empresa));
            }
            catch (Exception e)
            {
               List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
				return StatusCode(400, mensagens);
            }

        }

        [HttpPost]
        [Route("PostMntLocalizacaoProblema")]
        public ActionResult PostMntLocalizacaoProblema(OfiLocalizacaoProblemaModel model)
        {
            try
            {
                // The success text is sent only if the insert returns without throwing.
                modulo.PostOfiMntLocalizacaoProblema(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Manutenção de Localização do Problema"));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
				return StatusCode(400, mensagens);
            }
        }

        [HttpPut]
        [Route("PutMntLocalizacaoProblema/{localizacao}")]
        public ActionResult PutMntLocalizacaoProblema(OfiLocalizacaoProblemaModel model, int localizacao)
        {
            // Empresa comes from the body and the location code from the route. The check sits
            // outside the try, so its exceptions are not turned into the 400 list.
            if (!modulo.VerificaBanco(model.empresa, localizacao)) { return StatusCode(400, $"Erro ao identificar o campo Código {localizacao}"); }
            try
            {
                modulo.PutOfiMntLocalizacaoProblema(model, localizacao);
                return Ok(String.Format("{0} alterado com sucesso!", "Manutenção de Localização do Problema"));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
				return StatusCode(400, mensagens);
            }

        }

        [HttpDelete]
        [Route("DeleteMntLocalizacaoProblema/{empresa}/{localizacao}")]
        public ActionResult DeleteMntLocalizacaoProblema(int empresa, int localizacao)
        {
            // Both keys come from the route, and when the check fails the delete is never
            // attempted.
            if (!modulo.VerificaBanco(empresa, localizacao)) { return StatusCode(400, $"Erro ao identificar o campo Código {localizacao}"); }
            try
            {
                modulo.DeleteOfiMntLocalizacaoProblema(empresa, localizacao);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Manutenção de Localização do Problema"));
            }
            catch (Exception e)
            {
                List<string> mensagens = Conexao.GetInstance().RetornaMensagemUsuario(e);
				return StatusCode(400, mensagens);
            }
        }
    }

}
