/*
 * Exposes GET and POST endpoints for the tolerance settings that the summaries tie to calculating
 * notas, read by company and dealer. Both actions delegate to a FatToleranciaModulo created with
 * the controller. Each turns any exception into a 400 response whose body is the message list from
 * Conexao.RetornaMensagemUsuario.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;


namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    /// Controller para Tolerância.
    /// </summary>
    [Route("Faturamento/Cadastros")]
    [ApiController]
    public class FatToleranciaController : ControllerBase {

        FatToleranciaModulo modulo = new FatToleranciaModulo();

        /// <summary>
        /// Obtém a tolerância para calcular notas.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("FatTolerancia/{empresa}/{revenda}")]
        public ActionResult<FatToleranciaModel> GetFatTolerancia(int empresa, int revenda)
        {
            try
            {
                // Example: GET FatTolerancia/1/3 calls GetFatTolerancia(1, 3) and returns its
                // result through Ok.
                return Ok(modulo.GetFatTolerancia(empresa, revenda));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }

        /// <summary>
        /// Inserir a tolerância para calcular notas.
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("InserirFatTolerancia")]
        public ActionResult PostFatTolerancia(FatToleranciaModel model)
        {
            try
            {
                // No VerificaBanco guard runs here, so the body goes straight to the module and
                // only an exception from it produces the 400.
                modulo.PostFatTolerancia(model);
                return Ok(string.Format("{0} alterado com sucesso!", "Tolerância Cálculo Notas"));
            }
            catch (Exception e)
            {
                List<string> msgError = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, msgError);
            }
        }



    }
}
