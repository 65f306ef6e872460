/*
 * Serves reading, inserting, changing and deleting measurement units over HTTP, with each action
 * delegating to one module instance held in a field. Failures become a list of user messages from
 * Conexao.GetInstance().RetornaMensagemUsuario, which is sent with status 400. Put and Delete
 * first pass the unit code from the route to the module's VerificaBanco and answer 400 with a text
 * message when it returns false, so the module's change call is never reached.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastros/UnidadesMedida")]
    [ApiController]
    public class PecUnidadesMedidaController : ControllerBase
    {
        PecUnidadeMedidaModulo modulo = new PecUnidadeMedidaModulo();

        #region Get

        [HttpGet]
        [Route("PecUnidadesMedida")]
        public ActionResult<List<PecUnidadeMedidaModel>> Get()
        {
            try
            {
                List<PecUnidadeMedidaModel> unidadesMedida = modulo.GetUnidadesMedida();

                return Ok(unidadesMedida);
            }
            catch (Exception erro)
            {
                // Every catch in this controller passes an empty string as the second argument and
                // answers 400 regardless of the kind of exception.
                List<string> listaErros = Conexao.GetInstance().RetornaMensagemUsuario(erro, "");

                return StatusCode(400, listaErros);
            }
        }
        #endregion

        #region Post

        [HttpPost]
        [Route("InserirPecUnidadesMedida")]
        public ActionResult Post(PecUnidadeMedidaModel model)
        {
            try
            {
                modulo.PostPecUnidadesMedida(model);
                return Ok("Unidades de Medida inserido(a) com sucesso!");
            }
            catch (Exception erro)
            {
                List<string> listaErros = Conexao.GetInstance().RetornaMensagemUsuario(erro, "");

                return StatusCode(400, listaErros);
            }
        }
        #endregion

        #region Put

        [HttpPut]
        [Route("AlterarPecUnidadesMedida/{unidadeMedida}")]
        public ActionResult Put(PecUnidadeMedidaModel model, String unidadeMedida)
        {
            // This check runs outside the try, so an exception thrown by VerificaBanco is not
            // turned into the 400 message list here.
            if (!modulo.VerificaBanco(unidadeMedida))
            {
                return StatusCode(400, "Erro ao identificar o campo Unidade de Medida " + unidadeMedida);
            }

            try
            {
                // The module receives both the body model and the route code that was checked
                // above.
                modulo.PutPecUnidadesMedida(model, unidadeMedida);
                return Ok("Unidades de Medida alterado com sucesso!");
            }
            catch (Exception erro)
            {
                List<string> listaErros = Conexao.GetInstance().RetornaMensagemUsuario(erro, "");

                return StatusCode(400, listaErros);
            }
        }
        #endregion

        #region Delete

        [HttpDelete]
        [Route("DeletarPecUnidadesMedida/{unidadeMedida}")]
        public ActionResult Delete(string unidadeMedida)
        {
            // This is the same guard as in Put: a false result stops the request before
            // DeletePecUnidadesMedida is called.
            if (!modulo.VerificaBanco(unidadeMedida))
            {
                return StatusCode(400, "Erro ao identificar o campo Unidade de Medida " + unidadeMedida);
            }

            try
            {
                // Reaching this call means VerificaBanco accepted the code; a failure after that
                // still ends in the 400 message list below.
                modulo.DeletePecUnidadesMedida(unidadeMedida);
                return Ok("Unidades de Medida excluído(s) com sucesso!");
            }
            catch (Exception erro)
            {
                List<string> listaErros = Conexao.GetInstance().RetornaMensagemUsuario(erro, "");

                return StatusCode(400, listaErros);
            }
        }
        #endregion
    }
}
