/*
 * Exposes two POST endpoints under "Pecas/Cadastro/ManutencaoModelosReposicao" backed by
 * PecModeloReposicaoModulo. One returns the module's replacement-model data for the filter in the
 * body. The other passes a model to VerificaInsereBanco and replies with a fixed notice.
 * Exceptions in either become status 400 with the list from RetornaMensagemUsuario.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization.Formatters.Binary;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/ManutencaoModelosReposicao")]
    [ApiController]
    public class PecModeloReposicaoController : ControllerBase
    {
        PecModeloReposicaoModulo modulo = new PecModeloReposicaoModulo();
        [AcceptVerbs("POST")]
        [Route("ManutencaoModelosReposicao")]
        public ActionResult PostMntModelosReposicao(GetModelosReposicao model)
        {

            try
            {
                // The GetModelosReposicao model binds from the request body, and the module's
                // return value is sent unchanged with status 200.
                return Ok(modulo.PostPecMntModelosReposicao(model));
            }
            catch (Exception ex)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
                
        }
        [AcceptVerbs("POST")]
        [Route("VerificaInsereBanco")]
        public ActionResult VerificaInsereBanco(PecModeloReposicaoModel model)
        {
            try
            {
                modulo.VerificaInsereBanco(model);
                // The reply text is fixed and does not depend on what VerificaInsereBanco did, as
                // long as it did not throw.
                return Ok(string.Format("Parâmetro Alterado!  Para efeito de Cálculo da Ordem de Compra, este parâmetro só terá efeito após a execução da Classificação de Itens por Frequência e Valor!"));
            }
            catch (Exception ex)
            {

                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }

        }


    }
}
