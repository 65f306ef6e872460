/*
 * Exposes endpoints under Cadastro/Dispositivos to list, add and remove device records. Listing
 * and insertion each go through a new CaixaModulos instance. Deletion skips that module and runs a
 * SQL delete on GER_DISPOSITIVO_PESQUISA through the shared Conexao instance. Insertion and
 * deletion turn any exception into user messages and reply with status 400, while listing has no
 * handling of its own.
 */
using MelveLin.DTO.Models.Financeiro.Cadastros;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Financeiro.Cadastros
{

    [Route("Cadastro")]
    [ApiController]
    public class DispositivoController : ControllerBase
    {
        [AcceptVerbs("GET")]
        [Route("Dispositivos")]
        public DispositivoModels[] Get()
        {
            var c = new Modulos.Financeiro.Caixa.CaixaModulos();
            // With no try block here, any exception from the module reaches the framework instead
            // of becoming a 400 reply.
            return c.GetDispositivo();
        }

        [AcceptVerbs("POST")]
        [Route("Dispositivos")]
        public ActionResult Post(DispositivoAlias dispositivoModels)
        {
            try
            {
                var p = new Modulos.Financeiro.Caixa.CaixaModulos();
                // Only the alias value of the posted body is passed to the module.
                p.PostDispositivo(dispositivoModels.alias);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Dispositivo"));
            }
            catch (Exception e)
            {
                // Every exception type ends up as status 400, with the message list that Conexao
                // builds from it.
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }
        

        [AcceptVerbs("DELETE")]
        [Route("Dispositivos/{dispositivo}")]
        public ActionResult ExcluirDispositivo(int Dispositivo)
        {
            try
            {
                // The integer parameter is formatted straight into the statement, so device 7
                // gives "where DISPOSITIVO = 7".
                var sql = "delete from GER_DISPOSITIVO_PESQUISA " +
                          "   where DISPOSITIVO = " + Dispositivo.ToString();
                Conexao.GetInstance().ManipulasiData(sql);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Dispositivo"));
            }
            catch (Exception e)
            {
                List<string> result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, result);
            }
        }
    }
}
