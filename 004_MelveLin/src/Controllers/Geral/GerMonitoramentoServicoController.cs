/*
 * Reads and inserts service-monitoring data through one GerMonitoramentoServicoModulo instance
 * held by the controller. Both actions turn any exception into a 400 with the message from
 * Conexao.GetInstance().RetornaMensagemUsuario, the same scheme the menu-access log controller
 * uses.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/MonitoramentoServico")]
    [ApiController]
    public class GerMonitoramentoServicoController : ControllerBase
    {
        private GerMonitoramentoServicoModulo modulo = new GerMonitoramentoServicoModulo();

        [HttpGet]
        [Route("BuscarMonitoramentoServico")]
        public ActionResult<GerMonitoramentoServicoModel> GetMonitoramentoServico()
        {
            try
            {
                // The call takes no filter, and whatever the module returns is sent as it is with
                // 200.
                var result = this.modulo.GetMonitoramentoServico();
                return Ok(result);
            }
            catch (Exception e)
            {
                var erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        [HttpPost]
        [Route("InserirMonitoramentoServico")]
        public ActionResult PostMonitoramentoServico(GerMonitoramentoServicoModel model)
        {
            try
            {
                // The model is bound from the request body. Success yields only a fixed
                // confirmation text.
                this.modulo.PostMonitoramentoServico(model);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Monitoramento do serviço"));
            }
            catch (Exception e)
            {
                var erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }
    }
}
