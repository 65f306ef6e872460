/*
 * Serves the month list for the consumption-model screen, built by CNPUtils.GetObterMes from the
 * key "mes".
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization.Formatters.Binary;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    public partial class PecModeloConsumoController
    {
    [AcceptVerbs("GET")]
    [Route("ObterMes")]
    public ActionResult<ListaMesModel> ObterMes()
    {
        try
            {
              return Ok(new CNPUtils().GetObterMes("mes"));
             }
            catch (Exception ex)
            {
                // Failures are reported as Conexao's list of user messages and always as 400, not
                // through ExceptionManager, so the status never varies with the exception type.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }
    }
}
