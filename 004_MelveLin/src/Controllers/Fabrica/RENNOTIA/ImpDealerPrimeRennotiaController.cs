using MelveLin.Application.Fabrica.RENNOTIA.Modulos;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// Unlike the other controllers, this one has no try/catch. Error responses depend on the base
    /// controller or the custom attribute.
    /// </summary>
    [Route("Fabrica/RENNOTIA/DealerPrime")]
    [ApiController]
    public class ImpDealerPrimeRennotiaController : MelveLinControllerBase<ImpDealerPrimeRennotiaController>
    {
        private readonly ImpDealerPrimeRennotiaModulo modulo = new ImpDealerPrimeRennotiaModulo();

        /// <summary>
        /// Importação de arquivo da fabrica DealerPrime da RENNOTIA usado no sistema mobile
        /// </summary>
        /// <param name="request"></param>
        /// <response code="200">Retorna lista de mensagens com o resultado da importação</response>
        /// <response code="208">Já reportado.</response>
        /// <response code="412">Precondições de solicitação falhou</response>
        /// <response code="500">Falha da execução</response>
        [HttpPostBeltaro("ImportarArquivo", 412)]
        [Consumes("multipart/form-data")]
        public ActionResult<List<ImpDealerPrimeRennotiaResponse>> ImportarArquivo([FromForm] ImpDealerPrimeRennotiaRequest request)
        {
            // The 412 passed to HttpPostBeltaro is the status used for business rule failures
            // during this import. The result is a list of messages, so one upload can report
            // several outcomes.
            return Ok(
                modulo.ImportaDealerPrimeRENNOTIA(request)
            );
        }
    }
}
