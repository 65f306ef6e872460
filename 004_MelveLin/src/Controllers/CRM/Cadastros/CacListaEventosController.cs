/*
 * Serves event-list entries of a company under CRMPlus/Cadastro/ListaEventos with get, insert,
 * alter and delete actions, all backed by one CacListaEventosModulo field. Alter and delete call
 * VerificaBanco with the company and event number before touching data. Put returns early on a
 * miss while Delete uses if/else, but both answer 400 with a message naming the pair. Any
 * exception from the module becomes a user message from the Conexao singleton and a 400, reads
 * included.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.CRM.Cadastros
{
    // Cadastros
    [Route("CRMPlus/Cadastro/ListaEventos")]
    [ApiController]
    public class CacListaEventosController : ControllerBase
    {
        /// <summary>
        /// A new module is created with each controller instance and is shared by the four actions.
        /// </summary>
        private CacListaEventosModulo listaEvento = new CacListaEventosModulo();


        [HttpGet]
        [Route("{empresa}")]

        public ActionResult<CacListaEventosModel> Get(int empresa)
        {
            try
            {
                // Ok wraps whatever GetListaEventos returns, so the declared CacListaEventosModel
                // result type does not limit the payload.
                return Ok(listaEvento
                    .GetListaEventos(empresa));
            }
            catch (Exception ex)
            {
                var retorno = Conexao
                            .GetInstance()
                            .RetornaMensagemUsuario(
                                ex,
                                string.Empty
                                );
                return StatusCode(
                    400,
                    retorno
                    );
            }
        }

        [HttpPost]
        [Route("InserirListaEventos")]

        public ActionResult Post(
            CacListaEventosModel listaEventosModel)
        {
            try
            {
                // No existence check runs before the insert; duplicate or invalid data is reported
                // only if PostListaEventos throws, and then as 400.
                listaEvento.
                    PostListaEventos(listaEventosModel);
                return Ok(
                    "Lista Eventos " +
                    "inserido(a) com sucesso!"
                    );
            }
            catch (Exception ex)
            {
                var retorno =
                    Conexao
                    .GetInstance()
                    .RetornaMensagemUsuario(
                        ex,
                        string.Empty
                        );
                return StatusCode(
                    400,
                    retorno
                    );
            }
        }


        [HttpPut]
        [Route("AlterarListaEventos/{eventoUpdate}")]
        public ActionResult Put(
            CacListaEventosModel model,
            int eventoUpdate)
        {
            // This guard takes the company from the body and the event from the route, so
            // /AlterarListaEventos/3 with body empresa 2 checks (2, 3) and stops with 400 before
            // PutListaEventos if that pair is absent. The call sits outside the try, so its own
            // exceptions are not converted here.
            if (!listaEvento.VerificaBanco(model.empresa, eventoUpdate))
            {
                return StatusCode(400,
                    $"Valores Empresa {model.empresa} e " +
                    $"Evento {eventoUpdate} não encontrados" +
                    $" para alterá-los.");
            }

            try
            {
                // The route's event number is passed alongside the model instead of being read
                // from it.
                listaEvento.
                    PutListaEventos(model, eventoUpdate);
                return Ok("Lista Eventos " +
                    "alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var retorno = Conexao
                    .GetInstance().
                    RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, retorno);
            }
        }


        [HttpDelete]
        [Route("ExcluirListaEventos/{empresa}/{evento}")]
        public ActionResult Delete(int empresa, int evento)
        {
            // This is the same existence check as in Put, but here both values come from the
            // route, so the check and the delete use an identical pair.
            if (listaEvento.VerificaBanco(empresa, evento))
            {
                try
                {
                    listaEvento.DeleteListaEventos(empresa, evento);
                    return Ok(
                        "Lista Eventos " +
                        "excluído(s) com sucesso!");
                }
                catch (Exception ex)
                {
                    var retorno =
                        Conexao
                        .GetInstance()
                        .RetornaMensagemUsuario(
                            ex, string.Empty);
                    return StatusCode(400, retorno);
                }
            }
            else
            {
                return StatusCode(400,
                    $"Os valores Empresa {empresa} e Evento {evento} " +
                    $"não foram encontrados" +
                    $" para excluí-los.");
            }
        }
    }
}
