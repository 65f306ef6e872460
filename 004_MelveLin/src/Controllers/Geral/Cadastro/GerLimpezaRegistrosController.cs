/*
 * Clears old log records through GerLimpezaRegistrosModulo. Two POST actions under Cadastro take a
 * GerLimpezaRegistrosModels body and pass its fields to the matching delete call. Each answers 200
 * with a message, or 400 with the raw exception message instead of the user-message helper the
 * other controllers use.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Modulos.Geral.Cadastro;
using MelveLin.DTO.Models.Geral.Cadastro;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Cadastro")]
    [ApiController]
    public class GerLimpezaRegistrosController : ControllerBase
    {
        private GerLimpezaRegistrosModulo limpeza = new GerLimpezaRegistrosModulo();

        [AcceptVerbs("POST")]
        [Route("LimpezaRegistrosLogCadastros")]
        public ActionResult ExcluirLogCadastros(GerLimpezaRegistrosModels gerLimpeza)
        {
            try
            {
                // Both body fields, data and limiteCredito, go to the cadastro-log cleanup.
                limpeza.DeleteLogCadastro(gerLimpeza.data, gerLimpeza.limiteCredito);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Log de Cadastros"));
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }            
        }

        [AcceptVerbs("POST")]
        [Route("LimpezaRegistrosAcessoMenus")]
        public ActionResult ExcluirLogAcessoMenus(GerLimpezaRegistrosModels gerLimpeza)
        {
            try
            {
                // Only the data field is used here; limiteCredito in the same body is ignored by
                // this action.
                limpeza.DeleteAcessoMenu(gerLimpeza.data);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Log de Acessos Menus"));
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }            
        }
    }
}
