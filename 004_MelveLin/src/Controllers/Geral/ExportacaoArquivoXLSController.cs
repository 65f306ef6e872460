/*
 * Turns a posted JSON array into a spreadsheet through ExportacaoArquivoXLSModulo.GerarPlanilha
 * and returns it as a file download. Unlike the other controllers here, it handles errors through
 * Conexao rather than ExceptionManager and always answers them with 400.
 */
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/ExportacaoArquivoXLS")]
    [ApiController]
    public class ExportacaoArquivoXLSController : ControllerBase
    {
        #region Consulta dos dados        
        [AcceptVerbs("POST")]
        [Route("GerarPlanilha")]

        public ActionResult GetConsultaClientes([FromBody] object[] dados)
        {
            try
            {
                var modulo = new ExportacaoArquivoXLSModulo();
                var retorno = modulo.GerarPlanilha(dados);

                // A null result from GerarPlanilha means there was nothing to export. It is
                // answered with 400 and a warning message rather than an empty file.
                if (retorno == null)
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemWarning("Nenhum dado encontrado para exportação."));
                }

                // Sent as a generic binary stream with a fixed download name, whatever the input.
                return File(retorno, System.Net.Mime.MediaTypeNames.Application.Octet, "ArquivoExportação.xls"); 
            }
            catch (Exception ex)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                // Every exception maps to 400, server-side failures included.
                return StatusCode(400, retorno);
            }
        }
        #endregion
    }
}
