/*
 * Manages multiple-choice entries of a company under CRMPlus/Cadastros/MultiplaEscolha through one
 * CacMultiplaEscolhaModulo field, with get, insert, alter and delete actions. Alter and delete
 * gate on VerificaBanco(empresa, escolha) and only then call the module inside a try; an absent
 * pair returns 400 with both values in the text. Exceptions from the module become a user message
 * from the Conexao singleton and a 400 on every action.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.CRM.Cadastros
{
    // Cadastros
    [Route("CRMPlus/Cadastros/MultiplaEscolha")]
    [ApiController]
    public class CacMultiplaEscolhaController : ControllerBase
    {
        /// <summary>
        /// A new module is created with each controller instance, and every action uses this single
        /// object.
        /// </summary>
        private CacMultiplaEscolhaModulo multiplaEscolhaModulo = new CacMultiplaEscolhaModulo();


        [HttpGet]
        [Route("{empresa}")]

        public ActionResult<CacMultiplaEscolhaModel> Get(int empresa)
        {
            try
            {
                // Whatever GetMultiplaEscolha returns is sent with 200, regardless of the declared
                // CacMultiplaEscolhaModel result type.
                return Ok(multiplaEscolhaModulo
                    .GetMultiplaEscolha(empresa));
            }
            catch (Exception e)
            {
                // Like the other actions, this returns the user message.
                return StatusCode(400,
                    Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty));
            }
        }


        [HttpPost]
        [Route("InserirMultiplaEscolha")]

        public ActionResult
            Post(CacMultiplaEscolhaModel model)
        {
            try
            {
                // The insert has no existence check; a rejected insert shows up only as an
                // exception from the module, answered with 400.
                multiplaEscolhaModulo
                    .PostMultiplaEscolha(model);
                return Ok(
                    "Multipla Escolha " +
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
        [Route("AlterarMultiplaEscolha/{escolhaUpdate}")]
        public ActionResult Put(
            CacMultiplaEscolhaModel response,
            int escolhaUpdate)
        {
            // The company is read from the body and the choice number from the route, e.g. body
            // empresa 4 with /AlterarMultiplaEscolha/12 checks (4, 12); this call is outside the
            // try, so an exception from it is not turned into a 400 here.
            if (multiplaEscolhaModulo
                .VerificaBanco(
                    response.empresa,
                    escolhaUpdate))
            {
                try
                {
                    // The route's choice number travels as a separate argument next to the body
                    // model.
                    multiplaEscolhaModulo
                        .PutMultiplaEsolha(response, escolhaUpdate);
                    return Ok(
                        "Multipla Escolha " +
                        "alterado com sucesso!"
                        );
                }
                catch (Exception ex)
                {
                    var retorno = Conexao
                        .GetInstance()
                        .RetornaMensagemUsuario(
                            ex,
                            string.Empty
                            );
                    return StatusCode(400, retorno);
                }
            }
            else
            {
                return StatusCode(400,
                    $"Os valores Empresa {response.empresa} e " +
                    $"Escolha {escolhaUpdate} " +
                    $" não foram encontrados para atualizá-los.");
            }
        }


        [HttpDelete]
        [Route("ExcluirMultiplaEscolha/{empresa}/{escolha}")]
        public ActionResult Delete(
            int empresa, int escolha)
        {
            // Both key values come from the route here, so the check and the delete always act on
            // the same pair.
            if (multiplaEscolhaModulo.VerificaBanco(empresa, escolha))
            {
                try
                {
                    multiplaEscolhaModulo
                        .DeleteMultiplaEscolha(empresa, escolha);
                    return Ok(
                        "Multipla Escolha " +
                        "excluído(s) com sucesso!"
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
                    return StatusCode(400, retorno);
                }
            }
            else
            {
                // A missing pair and a module failure both answer 400; only the body text tells
                // them apart.
                return StatusCode(400,
                    $"Os valores Empresa {empresa} e Escolha {escolha} não foram" +
                    $" encontrados para excluí-los.");
            }
        }
    }
}
