/*
 * Accepts an idea-bank record by POST and passes it to BancoIdeiasModulo for insertion. It replies
 * 200 with a fixed success text, or 400 with the messages that Conexao derives from the exception.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using RestSharp;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/BancoIdeias")]
    [ApiController]
    public class BancoIdeiasController : ControllerBase
    {
        private BancoIdeiasModulo BancoIdeias = new BancoIdeiasModulo();
        private IRestResponse response;



        [AcceptVerbs("POST")]
        [Route("InserirBancoIdeias")]
        public ActionResult Post(BancoIdeiasModel bancoIdeias)
        {
            try
            {
                response = BancoIdeias.PostBancoIdeias(bancoIdeias);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Cadastro de Banco de Ideias"));
            }
            catch (Exception ex)
            {
                // Every exception type lands here and is answered with 400; an empty string is
                // passed as the second argument to RetornaMensagemUsuario.
                List<String> listaErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, listaErrors);
            }
        }

    }
}
