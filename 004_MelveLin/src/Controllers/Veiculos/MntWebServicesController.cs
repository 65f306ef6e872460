/*
 * Provides maintenance endpoints for NFe web service records keyed by UF, backed by the
 * GerNfeWebserviceModulo owned by each controller instance. The listing turns empty
 * Tipo_Autorizado values into null before returning them. Insert forces Ativo to 'N' and Operacao
 * to 'S' whatever the client sent. Write failures are translated by Conexao.RetornaMensagemUsuario
 * into a list of user messages returned with 400. Update and delete first confirm with
 * VerificaBanco that the UF exists and answer 404 when it does not.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Configuracao.Cadastro;
using MelveLin.Geral.Modulos.Cadastro;
using MelveLin.Utils;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Configuracao/Cadastro/ManutencaoWebServices")]
    [ApiController]
    public class MntWebServicesController : ControllerBase
    {
        GerNfeWebserviceModulo webService = new GerNfeWebserviceModulo();

        public DataSet dataSet { get; private set; }

        [Microsoft.AspNetCore.Mvc.HttpGet("ObterWebServices")]
        public ActionResult<MntWebServicesModels> GetWebServices()
        {
            try
            {

                MntWebServicesModels[] listWebServices = webService.Get();

                foreach (MntWebServicesModels item in listWebServices)
                {
                    // Only an exact empty string is replaced, so whitespace-only values pass
                    // through unchanged, while both empty and null reach the client as null.
                    if (item.Tipo_Autorizado == "")
                    {
                        item.Tipo_Autorizado = null;
                    }
                    
                        
                }



                return Ok(listWebServices);
            }
            catch (Exception ex)
            {
                // Listing failures return ex.Message directly, unlike the write endpoints below.
                return StatusCode(400, ex.Message);
            }
        }

        [Microsoft.AspNetCore.Mvc.HttpPost("IncluirWebServices")]
        public ActionResult PostWebServices(MntWebServicesModels webServices)
        {
            try
            {
                // These assignments override the posted values, so every new record always starts
                // with Ativo 'N' and Operacao 'S'.
                webServices.Ativo = 'N';
                webServices.Operacao = 'S';

                webService.Post(webServices);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "WebServices"));
            }
            catch (Exception ex)
            {
                // The exception is handed to RetornaMensagemUsuario, and its list of messages
                // becomes the 400 body instead of a single string.
                List<string> lstMsgUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, lstMsgUsuario);
            }
        }

        [Microsoft.AspNetCore.Mvc.HttpDelete("DeletarWebServices/{WsUf}")]
        public ActionResult DeleteWebServices(string WsUf)
        {
            if (webService.VerificaBanco(WsUf))
            {
                try
                {
                    webService.Delete(WsUf);
                    // Success returns a fixed confirmation text rather than the deleted data.
                    return Ok(string.Format("{0} excluído(s) com sucesso!", "WebServices"));
                }
                catch (Exception ex)
                {
                    List<string> lstMsgUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                    return StatusCode(400, lstMsgUsuario);
                }
            }

            return StatusCode(404, "Não foi encontrado o código " + WsUf + " para excluí-lo.");
        }

        [Microsoft.AspNetCore.Mvc.HttpPut("AlterarWebServices")]
        public ActionResult<MntWebServicesModels> PutWebServices(MntWebServicesRequest webServices)
        {
            string tipo = webServices.WsUf;
            // The lookup uses Alterado_WsUf rather than WsUf, so that value must already exist,
            // and the 404 message below reports it.
            if (webService.VerificaBanco(webServices.Alterado_WsUf))
            {
                try
                {
                    webService.Put(webServices);
                    return Ok(string.Format("{0} alterado com sucesso!", "WebServices"));
                }
                catch (Exception ex)
                {
                    List<string> lstMsgUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                    return StatusCode(400, lstMsgUsuario);
                }
            }
            return StatusCode(404, "Não foi encontrado o UF " + webServices.Alterado_WsUf + " para alterá-lo.");
        }
    }
}
