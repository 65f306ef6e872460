/*
 * Routes three SQL-monitor operations to MonitorSqlModulo. A POST at the bare Geral/MonitorSQL
 * route calls SetMonitorSQL and returns its result. A second POST submits an
 * EnviaInformacaoBeltaroMonitor model, and a DELETE removes a sequence by the id in its route.
 * Each action catches any exception and answers 400 with the message Conexao builds from it.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/MonitorSQL")]
    [ApiController]
    public class MonitorSQLController : ControllerBase
    {
        private MonitorSqlModulo MonitorSQL = new MonitorSqlModulo();

        [AcceptVerbs("POST")]
        public ActionResult Post()
        {
            try
            {
                // Whatever SetMonitorSQL returns is sent unchanged as the 200 body.
                var rowsAffected = MonitorSQL.SetMonitorSQL();

                return Ok(rowsAffected);
            }
            catch (Exception ex)
            {
                var listMensagemUsuario = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");

                return StatusCode(400, listMensagemUsuario);
            }
        }

        [AcceptVerbs("POST")]
        [Route("EnviaInformacaoMonitorSqlBeltaro")]
        public ActionResult EnviaInformacaoBeltaro(EnviaInformacaoBeltaroMonitor model)
        {
            try
            {
                MonitorSQL.PostInformacoesMonitorSqlBeltaro(model);

                return Ok("Informações enviadas com sucesso para o suporte da Beltaro.");
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletaSequenciaInformacoes/{idSeq}")]
        public ActionResult DeletaSequenciaInformacoes(string idSeq)
        {
            try
            {
                MonitorSQL.DeletaSequenciaInformacoesMonitor(idSeq);

                // The interpolation only embeds a fixed literal, so the message is the same
                // whatever idSeq was.
                return Ok($"{"Sequência de SQL"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }
    }
}
