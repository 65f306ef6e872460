/*
 * Returns the ListaMesModel built by CNPUtils.GetObterMes. On any failure it always answers 400
 * with the user messages from Conexao, not the ExceptionManager mapping used elsewhere.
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
    public partial class PecModeloFrequenciaController
    {
        [AcceptVerbs("GET")]
        [Route("ObterMes")]
        public ActionResult<ListaMesModel> ObterMes()
        {
            try
            {
                // Passes "Mes" capitalised, whereas the consumption controller passes "mes".
                return Ok(new CNPUtils().GetObterMes("Mes"));
            }
            catch (Exception ex)
            {
                // The list of strings from RetornaMensagemUsuario becomes the 400 body, whatever
                // the exception type.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                return StatusCode(400, mensagem);
            }
        }
    }
}
