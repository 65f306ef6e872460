/*
 * Maintains printer configurations per empresa and revenda: reading the current configuration,
 * choosing a printer, and creating, changing or removing a configuration keyed by empresa, revenda
 * and configuracao. All work goes through the one PecConfigImpModulo field. Change and removal
 * first ask VerificaBanco whether that key can be identified and answer 400 without calling the
 * module when it cannot. Exceptions raised inside the try blocks become 400 replies with the user
 * message list from Conexao.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastros/ManutencaoImpressoras")]
    [ApiController]
    public class PecConfigImpController : ControllerBase
    {

        private PecConfigImpModulo modulo = new PecConfigImpModulo();

        [HttpGet]
        [Route("MntConfiguracaoImpressoras/{empresa}/{revenda}")]
        public ActionResult<PecConfigImpModel> GetPecMntConfiguracaoImpressoras(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.GetMntConfiguracaoImpressoras(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, listaMsg);
            }
        }


        [HttpGet]
        [Route("GetSelecionaImpressora/{empresa}/{revenda}")]
        public ActionResult<GerImpressora> GetSelecionaImpressora(int empresa, int revenda)
        {
            try
            {
                // The module picks the printer from empresa and revenda alone; the reply is typed
                // as GerImpressora.
                return Ok(modulo.SelecionaImpressora(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, listaMsg);
            }
        }


        [HttpPost]
        [Route("PostPecMntConfiguracaoImpressoras")]
        public ActionResult PostPecMntConfiguracaoImpressoras(PecConfigImpModel model)
        {
            try
            {
                // The body model alone is passed on, so whatever key it carries decides the new
                // record.
                this.modulo.PostMntConfiguracaoImpressoras(model);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Configuração de Impressoras"));
            }
            catch (Exception e)
            {
                List<string> listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, listaMsg);
            }
        }


        [HttpPut]
        [Route("PutPecMntConfiguracaoImpressoras/{empresa}/{revenda}/{configuracao}")]
        public ActionResult PutPecMntConfiguracaoImpressoras(PecConfigImpModel model, int empresa, int revenda, int configuracao)
        {
            // This check runs before the try block, so its own exceptions are not turned into the
            // 400 message list; a false result stops the request before
            // PutMntConfiguracaoImpressoras is reached.
            if (!this.modulo.VerificaBanco(empresa, revenda, configuracao))
            {
                // The reply here is one string naming the configuration number, whereas the catch
                // blocks return a list of messages.
                return StatusCode(400, $"Erro ao identificar o campo Configuração {configuracao}");
            }

            try
            {
                // The record is identified by the three route values passed next to the model, not
                // by anything read from the body here.
                this.modulo.PutMntConfiguracaoImpressoras(model, empresa, revenda, configuracao);

                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Configuração de Impressoras"));
            }
            catch (Exception e)
            {
                List<string> listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, listaMsg);
            }
        }


        [HttpDelete]
        [Route("DeletePecMntConfiguracaoImpressoras/{empresa}/{revenda}/{configuracao}")]
        public ActionResult DeletePecMntConfiguracaoImpressoras(int empresa, int revenda, int configuracao)
        {
            // Same guard as the change action, so a delete naming a configuration VerificaBanco
            // rejects returns 400 and the module's delete is never called.
            if (!this.modulo.VerificaBanco(empresa, revenda, configuracao))
            {
                return StatusCode(400, $"Erro ao identificar o campo Configuração {configuracao}");
            }

            try
            {
                this.modulo.DeleteMntConfiguracaoImpressoras(empresa, revenda, configuracao);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Configuração de Impressoras"));
            }
            catch (Exception e)
            {
                List<string> listaMsg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");

                return StatusCode(400, listaMsg);
            }
        }
    }
}
