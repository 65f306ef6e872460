/*
 * Exposes three general application endpoints. The first is an anonymous read of application
 * information delegated to InfoAplicacaoModulo, and the second is an anonymous endpoint that only
 * answers 200 with no body. The third is a POST that flattens an InsightsLogEventoModel into a
 * string dictionary and records it through SisLogSingleton. The first and third route exceptions
 * through the shared exception manager, which decides status and body.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.SisLog.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace MelveLin.Controllers.Geral
{
    [ApiController]
    [Route("Geral/InfoAplicacao")] 
    public partial class InfoAplicacaoController : MelveLinControllerBase<InfoAplicacaoController> 
    {
        /// <summary>
        /// Created with each controller instance, so under ASP.NET Core's default activation there
        /// is one module per request.
        /// </summary>
        private InfoAplicacaoModulo infoAplicacaoModulo = new InfoAplicacaoModulo();

        [AllowAnonymous] 
        [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
        [HttpGet("Obter")]
        public ActionResult<InfoAplicacaoModel> ObterInfoAplicacao()
        {
            try
            {
                return infoAplicacaoModulo.ObterInfoAplicacao();
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), retorno.Value);
            }
        }

        [AllowAnonymous]
        [ApiExplorerSettings(GroupName = "Configuracao.Usuario")]
        [HttpGet("Teste/Ok")]
        public ActionResult ObterTesteOk()
        {   
            return Ok();
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("GravaLogEvento")]
        public ActionResult<string> GravaLogEvento(InsightsLogEventoModel insightsLogEvento)
        {
            try
            {
                // Optional fields become entries only when they hold non-whitespace text, so blank
                // values never reach the log.
                var propriedadesEvento = new Dictionary<string, string>();

                if (!string.IsNullOrWhiteSpace(insightsLogEvento.Aplicacao))
                    propriedadesEvento.Add("Aplicacao", insightsLogEvento.Aplicacao); // Origem do evento. 


                if (!string.IsNullOrWhiteSpace(insightsLogEvento.Menu))
                    propriedadesEvento.Add("Menu", insightsLogEvento.Menu);           // Menu que foi acessado 

                if (!string.IsNullOrWhiteSpace(insightsLogEvento.VersaoAplicacao))
                    propriedadesEvento.Add("VersaoAplicacao", insightsLogEvento.VersaoAplicacao); 

                // Extra pairs go in through Add, so a key already present throws ArgumentException
                // and the catch below turns it into an error response. For example, an extra named
                // Menu would collide when Menu was also set.
                if (insightsLogEvento.DadosAdicionais != null && insightsLogEvento.DadosAdicionais.Count > 0)
                    insightsLogEvento.DadosAdicionais.ToList().ForEach(dadoAdicional =>
                    {
                        propriedadesEvento.Add(dadoAdicional.Key, dadoAdicional.Value);
                    });

                // No numeric measurements are sent. The cast gives the null literal a type, so the
                // call resolves to the overload taking a Dictionary<string, double>.
                SisLogSingleton.GravaEvento(insightsLogEvento.Empresa, insightsLogEvento.Revenda, insightsLogEvento.Evento, propriedadesEvento, (Dictionary<string, double>)null);

                return Ok("Evento gravado com sucesso");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault((int)HttpStatusCode.InternalServerError), retorno.Value);
            }
        }
    }
}
