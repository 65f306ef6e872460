/*
 * Offers list, insert, delete and update endpoints for GWM customer complaints, each forwarding to
 * the ReclamacoesGWMModulo instance the controller holds. Module exceptions become 400 responses
 * carrying the text from Conexao.RetornaMensagemUsuario. Delete and update first validate the
 * route value with VerificaBanco. When it returns false they answer 400 naming that value, so the
 * module's delete or update runs only after a true result.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.GM.GWM.Cadastros
{
    [Route("FabricaGM/GWM/Cadastros/ReclamacoesDeCliente")]
    [ApiController]
    public class ReclamacoesGWMController : ControllerBase
    {
        private ReclamacoesGWMModulo modulo = new ReclamacoesGWMModulo();

        [AcceptVerbs("GET")]
        [Route("ReclamacoesGWM")]
        public ActionResult<ReclamacoesGWMModel> GetReclamacoes() 
        {
            try
            {
                return Ok(modulo.GetReclamacoesGWM());
            }
            catch (Exception ex)
            {
                // Any exception from GetReclamacoesGWM yields 400; the status does not depend on
                // the kind of error.
                var mensagemErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemErro);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirReclamacoes")]
        public ActionResult PostReclamacoes(ReclamacoesGWMModel model)
        {
            try
            {
                modulo.PostReclamacao(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Reclamações GWM"));
            }
            catch (Exception ex)
            {
                var mensagemErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemErro);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarReclamacoes/{reclamacoes}")]
        public ActionResult DeleteReclamacao(string reclamacoes)
        {
            // VerificaBanco is called before the try block, so if it throws, the error leaves this
            // action instead of becoming the 400 below.
            if (!modulo.VerificaBanco(reclamacoes))
            {
                return StatusCode(400, "Erro ao identificar o campo " + reclamacoes);
            }

            try
            {
                modulo.DeleteReclamacao(reclamacoes);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Reclamações GWM"));
            }
            catch (Exception ex)
            {
                var mensagemErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemErro);
            }      
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarReclamacoesGWM/{reclamacoes}")]
        public ActionResult PutReclamacao(ReclamacoesGWMModel modelo, string reclamacoes)
        {
            // The complaint to change comes from the route and the new data from the body. Both
            // reach UpdateReclamacao only after this check passes.
            if (!modulo.VerificaBanco(reclamacoes))
            {
                return StatusCode(400, "Erro ao identificar o campo " + reclamacoes);
            }

            try
            {
                modulo.UpdateReclamacao(modelo, reclamacoes);
                return Ok(string.Format("{0} alterado com sucesso!", "Reclamações GWM"));
            }
            catch (Exception ex)
            {
                var mensagemErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemErro);
            }
        }
    }
}
