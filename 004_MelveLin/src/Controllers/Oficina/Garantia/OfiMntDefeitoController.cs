/*
 * Serves HTTP endpoints to read, create, update and delete the workshop warranty's
 * defect-maintenance records, plus one endpoint that tells the client which inputs to show for a
 * dealer. Each action hands its work to the controller's OfiMntDefeitoModulo field. Any exception
 * is turned into a list of user messages by Utils.Conexao and returned as HTTP 400. Update and
 * delete first call VerificaBanco with the company and defect code, and return 400 before calling
 * the module when it gives false.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Garantia
{
    [Route("Oficina/Garantia/MntDefeito")]
    [ApiController]
    public class OfiMntDefeitoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core normally builds a new controller for each request, so this module instance
        /// is not shared between requests.
        /// </summary>
        OfiMntDefeitoModulo modulo = new OfiMntDefeitoModulo();

        [HttpGet]
        [Route("MntDefeito/{empresa}")]
        public ActionResult<OfiMntDefeitoModel> GetMntDefeito(int empresa)
        {
            try
            {
                return Ok(modulo.GetOfiMntDefeito(empresa));
            }
            catch (Exception e)
            {
                // Failures are reported as 400 with readable messages rather than 500, so the
                // client sees one status for every error.
                List<string> strings = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, strings);
            }
        }

        [HttpGet]
        [Route("ObterInputVisiveis/{Empresa}/{Revenda}")]
        public ActionResult ObterInputVisiveis(int Empresa, int Revenda)
        {

            try
            {
                // The defaults show the defect input and hide the observation message. The
                // dealer's brand then changes them: "VW" shows the observation, "GM" hides the
                // defect input and sets the blocking message, and any other brand keeps the
                // defaults.
                bool DefeitoVisivel = true, MensagemObservacaoVisivel = false;
                string MensagemObservacao = null;
                var revendaMod = new MelveLin.Geral.Modulos.GerRevendaModulo(Empresa, Revenda);
                if (revendaMod.Marca == "VW")
                    MensagemObservacaoVisivel = true;

                if (revendaMod.Marca == "GM")
                {
                    MensagemObservacao = "Solicitação de Garantia não liberada para uso";
                    DefeitoVisivel = false;
                }

                // The anonymous object is serialized with the variable names as its property
                // names.
                return Ok(new { MensagemObservacaoVisivel, DefeitoVisivel, MensagemObservacao });
            }

            catch (Exception e)
            {
                List<string> strings = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, strings);
            }
        }

        [HttpPost]
        [Route("PostOfiMntDefeito")]
        public ActionResult PostMntDefeito(OfiMntDefeitoModel model)
        {
            try
            {
                modulo.PostOfiMntDefeito(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Defeitos"));
            }
            catch (Exception e)
            {
                List<string> strings = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, strings);
            }
        }

        [HttpPut]
        [Route("PutOfiMntDefeito/{defeito}")]
        public ActionResult PutMntDefeito(OfiMntDefeitoModel model, string defeito)
        {
            // This check runs outside the try, so an exception thrown by VerificaBanco does not
            // get the 400 message-list handling.
            if (!modulo.VerificaBanco(model.Empresa, defeito))
            {
                return StatusCode(400, "Erro ao identificar o campo Código '" + defeito + "'");
            }

            try
            {
                modulo.PutOfiMntDefeito(model, defeito);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Defeitos"));
            }
            catch (Exception e)
            {
                List<string> strings = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, strings);
            }
        }

        [HttpDelete]
        [Route("DeleteOfiMntDefeito/{empresa}/{defeito}")]
        public ActionResult DeleteMntDefeito(int empresa, string defeito)
        {
            // As in the update, the record is checked before deleting, and the error text echoes
            // the code as it was sent.
            if (!modulo.VerificaBanco(empresa, defeito))
            {
                return StatusCode(400, "Erro ao identificar o campo Código '" + defeito + "'");
            }

            try
            {
                modulo.DeleteOfiMntDefeito(empresa, defeito);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Defeitos"));
            }
            catch (Exception e)
            {
                List<string> strings = Utils.Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, strings);
            }

        }
    }
}
