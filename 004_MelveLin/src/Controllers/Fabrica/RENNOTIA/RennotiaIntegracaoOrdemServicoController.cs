/*
 * Offers one POST action that manually sends a service order. It builds a
 * RENNOTIAOrdemDeServicoModulo and runs one of two parameter-loading methods on it, chosen by
 * TipoIntegracao. It then calls TrasmitirOSMBB on that same instance with the same filters and
 * returns the result with 200. Any exception becomes a status code and body through
 * ExceptionManager.
 */
using System;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    [Route("Fabrica/RENNOTIA/IntegracaoOrdemDeServico")]
    [ApiController]
    public class RennotiaIntegracaoOrdemServicoController : ControllerBase
    {
        private const string rota = "Fabrica/RENNOTIA/IntegracaoOrdemDeServico";

        /// <summary>
        /// Endpoint para enviar manualmente uma OSMBB
        /// [POST] /Fabrica/RENNOTIA/IntegracaoOrdemDeServico/EnviarOsManual   
        /// </summary>
        /// <param name="filtrosOsRennotia">Objeto de Ordem de Serviço</param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route
            ("EnviarOsManual")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult EnviarOS(RennotiaFiltrosOsModel filtrosOsRennotia)
        {
            try
            {

                RENNOTIAOrdemDeServicoModulo execc = new RENNOTIAOrdemDeServicoModulo();
                // Only the exact string "V" selects the vans variant; any other value, null
                // included, takes the general path.
                if ((filtrosOsRennotia.TipoIntegracao == "V"))
                {
                    execc.ObterParametrosOsVansRENNOTIAEmpRev(filtrosOsRennotia);

                }
                else
                {
                    execc.ObterParametrosOsRENNOTIAEmpRev(filtrosOsRennotia);

                }
                return Ok(execc.TrasmitirOSMBB(filtrosOsRennotia));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the error result carries no status code, 500 is sent.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
