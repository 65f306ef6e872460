/*
 * Offers three read-only GET endpoints over MonitorSqlModulo: a main list for a user code, the
 * detail rows for one sequence id, and a selection of active users. Route values are passed to the
 * module as strings without conversion. Every failure becomes a 400 carrying the user messages
 * that Conexao builds from the exception.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/ConsultaMonitorSQL")]
    [ApiController]
    public class ConsultaMonitorSqlController : ControllerBase
    {
        /// <summary>
        /// One module instance serves whichever of the three actions handles the request.
        /// </summary>
        private MonitorSqlModulo ConsultaMonitorSql = new MonitorSqlModulo();


        [AcceptVerbs("GET")]
        [Route("ConsultaPrincipal/{codUser}")]
        public ActionResult ConsultaPrincipal(string codUser)
        {
            try
            {
                List<ConsultaMonitorSqlModel> consulta;
                consulta = ConsultaMonitorSql.GetListaMonitorSql(codUser);
                return Ok(consulta);
            }
            catch (Exception ex)
            {
                List<String> listaErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, listaErrors);
            }

        }

        [AcceptVerbs("GET")]
        [Route("ConsultaDetalhe/{idSeq}")]
        public ActionResult ConsultaDetalhe(string idSeq)
        {
            try
            {
                List<ConsultaMonitorSqlDetalheModel> consulta;
                // idSeq reaches the module as the raw route string; this action does not parse or
                // check it.
                consulta = ConsultaMonitorSql.GetListaMonitorSqlDetalhe(idSeq);
                return Ok(consulta);
            }
            catch (Exception ex)
            {
                List<String> listaErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, listaErrors);
            }

        }


        [AcceptVerbs("GET")]
        [Route("SelecionaUsuarios")]
        public ActionResult<SelRegistro> SelecionaUsuarios()
        {
            try
            {
                // Passes false as the only argument to SelecionaUsuariosAtivos and returns the
                // SelRegistro as the module built it.
                SelRegistro ret = ConsultaMonitorSql.SelecionaUsuariosAtivos(false);
                return Ok(ret);
            }
            catch (Exception ex)
            {
                List<String> listaErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, listaErrors);
            }
        }

    }
}
