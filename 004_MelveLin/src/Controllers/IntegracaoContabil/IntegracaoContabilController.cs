/*
 * Takes a ReferenciaFinanceiroMdel from the POST body at
 * IntegracaoContabil/BuscaReferenciaCruzada. It spreads the model's fields into
 * IntegracaoContabilModulo.BuscaRefCruzada and returns the resulting RefContabilFinanceiroModel as
 * 200.
 */
using MelveLin.DTO.Models.IntegracaoContabil;
using MelveLin.IntegracaoContabil.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.IntegracaoContabil
{
    [Route("IntegracaoContabil")]
    [ApiController]
    public class IntegracaoContabilController : ControllerBase
    {
        private IntegracaoContabilModulo IntegracaoContabil = new IntegracaoContabilModulo();

        [HttpPost("BuscaReferenciaCruzada")]
        public ActionResult<RefContabilFinanceiroModel> Post(ReferenciaFinanceiroMdel refFinanceiro)
        {
            try
            {
                // Caixa, Banco and Origem are cast to int, and PagarReceber goes in as its
                // ToString() text. The argument order must match BuscaRefCruzada's parameter list.
                RefContabilFinanceiroModel retorno = IntegracaoContabil.BuscaRefCruzada(
                    refFinanceiro.Empresa,
                    refFinanceiro.Revenda,
                    (int)refFinanceiro.Caixa,
                    (int)refFinanceiro.Banco,
                    (int)refFinanceiro.Origem,
                    refFinanceiro.Tipo,
                    refFinanceiro.Operacao,
                    refFinanceiro.TipoCobranca,
                    refFinanceiro.PagarReceber.ToString());

                return Ok(retorno);
            }
            catch(Exception err)
            {
                // Every failure here becomes a 400 carrying only the exception message. The
                // ExceptionManager status mapping used by the other controllers is not applied.
                return StatusCode(400, err.Message);
            }
        }
    }
}
