using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    [Route("Contabilidade/Cadastros/HistoricoPadrao")]
    [ApiController]
    public class CTBHistoricoPadraoController : ControllerBase
    {
        /// <summary>
        /// The module type name is used here exactly as it is spelled.
        /// </summary>
        private CTBHistoricoPadraolModulo modulo = new CTBHistoricoPadraolModulo();

        [HttpGet]
        [Route("{empresa}")]
        public ActionResult<CTBHistoricoPadraolModel> GetHistorico(int empresa)
        {
            try
            {
                // Standard descriptions are read for a company only; no dealership is given.
                return Ok(modulo.GetHistoricoPadrao(empresa));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// Inseri de acordo com as informaçoẽs passadas no model os valores na tabela.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("InserirHistoricoPadrao")]
        public ActionResult PostHistoricoPadrao(CTBHistoricoPadraolModel model)
        {
            try
            {
                modulo.PostHistoricoPadrao(model);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Histórico Padrão"));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// Altera a informação solicitada através dos campos do model passado, caso nao seja localizado informação correspode na tabela dara o retorno 400 e a mensagem para usuario
        /// que a informação nao foi encontrada.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPut]
        [Route("AlterarHistoricoPadrao/{historicoPadraoUpdate}")]
        public ActionResult UpdateHistoricoPadrao(CTBHistoricoPadraolModel model, int historicoPadraoUpdate)
        {
            // The company comes from the body while the code comes from the route, so both have to
            // refer to the same existing record for the update to go ahead.
            if (!modulo.VerificaBanco(model.empresa, historicoPadraoUpdate))
            {
                return StatusCode(400, $"O valor de Histórico Padrão {historicoPadraoUpdate} não foi encontrado para alterá-lo");
            }

            try
            {
                // Uses the route code to find the row, so the code in the body may replace it.
                modulo.PutHistoricoPadrao(model, historicoPadraoUpdate);

                return Ok(string.Format("{0} alterado com sucesso!", "Histórico Padrão"));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// Exclui a informação solicitada, caso nao seja localizado informação correspode na tabela dara o retorno 400 e a mensagem para usuario
        /// que a informação nao foi encontrada.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="historicoPadrao"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("ExcluirHistoricoPadrao/{empresa}/{historicoPadrao}")]
        public ActionResult DeleteHistoricoPadrao(int empresa,int historicoPadrao)
        {
            // Both route values are required to find the row; a missing row returns 400 with the
            // code in the message, and an exception here is not caught.
            if (!modulo.VerificaBanco(empresa, historicoPadrao))
            {
                return StatusCode(400, $"O valor de Histórico Padrão {historicoPadrao} não foi encontrado para excluí-lo");
            }

            try
            {
                modulo.DeleteHistoricoPadrao(empresa, historicoPadrao);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Histórico Padrão"));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, retorno);
            }
        }

        [HttpPost]
        [Route("SelRegistroHistoricoPadrao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroHistoricoPadrao(CTBHistoricoPadraolModulo pFiltro)
        {
            try
            {
                // This calls a static method, so the controller's module field is not used; false
                // is passed as the second argument.
                return Ok(CTBHistoricoPadraolModulo.SelRegistroHistoricoPadrao(pFiltro, false));
            }
            catch (Exception ex)
            {
                // Errors go through the exception manager, as in the account lookup, instead of
                // the user-message helper.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // 500 is used when the exception manager gives no status code.
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }
    }
}
