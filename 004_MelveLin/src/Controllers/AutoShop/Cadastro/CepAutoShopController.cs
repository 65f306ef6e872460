/*
 * Exposes one HTTP endpoint that looks up a postal-code (CEP) record through the FatCepModulo held
 * in the field below. Any exception the module throws is turned into an error reply instead of
 * escaping the action.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.AutoShop.Cadastro
{
    [Route($"AutoShop/CEP")]
    [ApiController]
    public class CepAutoShopController : ControllerBase
    {
        /// <summary>
        /// Obtém o registro de CEP.
        /// </summary>
        /// <param name="cep"></param>
        /// <returns></returns>
        [ProducesResponseType(typeof(FatCEPModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [HttpPost]
        [Route($"GetCEP")]
        public ActionResult<FatCEPModel> GetCEP(int cep)
        {
            try
            {
                // With [ApiController], a plain int parameter that is not in the route is bound
                // from the query string, so cep arrives as "?cep=..." even though the action
                // answers POST.
                return Ok(modulo.GetCEP(cep));
            }
            catch (System.Exception e)
            {
                var exceptionResponse = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // If the mapped error has no StatusCode, the reply falls back to 500.
                return StatusCode(exceptionResponse.StatusCode ?? 500, exceptionResponse.Value);
            }
        }

        readonly FatCepModulo modulo = new FatCepModulo();
    }
}
