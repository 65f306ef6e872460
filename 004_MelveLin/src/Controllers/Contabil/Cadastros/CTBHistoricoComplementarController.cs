using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    /// <summary>
    /// This controller only reads and changes complementary descriptions; it has no insert or
    /// delete actions.
    /// </summary>
    [Route("Contabilidade/Cadastros/HistoricoComplementar")]
    [ApiController]
    public class CTBHistoricoComplementarController : ControllerBase
    {
        private CTBHistoricoComplementarModulo modulo = new CTBHistoricoComplementarModulo();

        /// <summary>
        /// Retorna o Histórico Complementar.
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("")]
        public ActionResult<CTBHistoricoComplementarModel> GetHistoricoComplementar()
        {
            try
            {
                // No company or dealership is passed in, so the read does not depend on a company.
                return Ok(modulo.GetHistoricoComplementar());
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
        [Route("AlterarHistoricoUpdate/{historicoComplementarUpdate}")]
        public ActionResult PutHistoricoComplementar(CTBHistoricoComplementarModel model, int historicoComplementarUpdate)
        {
            // The existence check uses only the route code, and the code in the body is not used
            // for this check; an exception from it is not caught.
            if (!modulo.VerificaBanco(historicoComplementarUpdate))
            {
                return StatusCode(400, $"O valor Histórico Complementar {historicoComplementarUpdate} não foi encontrado para alterá-lo.");
            }

            try
            {
                // The route code picks the record, and the body supplies the new values.
                modulo.UpdateHistoricoComplementar(model, historicoComplementarUpdate);

                return Ok(string.Format("{0} alterado com sucesso!", "Histórico Complementar"));
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, retorno);
            }
        }
    }
}
