/*
 * Provides list, insert, update and delete endpoints for GWM debit reasons, each delegating to the
 * one MotivosDebitoModuloGWM instance the controller holds. Module failures come back as 400 with
 * the user message built by Conexao.RetornaMensagemUsuario, not through ExceptionManager. Update
 * and delete first pass the route value to VerificaBanco; when it returns false they answer 400
 * without calling the module's write methods.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Fabrica.GM.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.GM.GWM.Cadastros
{
    [Route("FabricaGM/GWM/Cadastros/MotivosDoDebito")]
    [ApiController]
    public class MotivosDebitoGWMController : ControllerBase
    {
        private MotivosDebitoModuloGWM modulo = new MotivosDebitoModuloGWM();

        [AcceptVerbs("GET")]
        [Route("MotivosDebidoGWM")]
        public ActionResult<MotivosDebitoModelGWM> GetMotivosDebito()
        {
            try
            {
                return Ok(modulo.GetMotivosDebitoModulo());
            }
            catch (Exception ex)
            {
                // The status is fixed at 400 whatever exception GetMotivosDebitoModulo raises;
                // only the message text varies.
                var mensagemErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemErro);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirMotivosDebito")]
        public ActionResult PostMotivosDebito(MotivosDebitoModelGWM model)
        {
            try
            {
                modulo.PostMotivosDebito(model);
                // string.Format wraps a fixed label, so the body reads "Motivos Debito inserido(a)
                // com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Motivos Debito"));
            }
            catch (Exception ex)
            {
                var mensagemErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemErro);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarMotivosDebito/{motivoDebito}")]
        public ActionResult UpdateMotivosDebito(MotivosDebitoModelGWM modelo, string motivoDebito)
        {

            // The check runs outside the try, so an exception from VerificaBanco itself is not
            // turned into the 400 message below. A false result stops before UpdateMotivosDebito
            // is reached.
            if (!modulo.VerificaBanco(motivoDebito))
            {
                return StatusCode(400, "Erro ao identificar o campo " + motivoDebito);
            }

            try
            {
                // The reason to change comes from the route and the new data from the body. Both
                // are passed together to the module.
                modulo.UpdateMotivosDebito(modelo, motivoDebito);
                return Ok(string.Format("{0} alterado com sucesso!", "Motivos do Debito"));
            }
            catch (Exception ex)
            {
                var mensagemErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemErro);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeletarMotivosDebito/{motivoDebito}")]
        public ActionResult DeleteMotivosDebito(string motivoDebito)
        {

            // As in the update, the check comes before the try, and a false result returns 400
            // without calling DeleteMotivosDebito.
            if (!modulo.VerificaBanco(motivoDebito))
            {
                return StatusCode(400, "Erro ao identificar o campor " + motivoDebito);
            }

            try
            {
                modulo.DeleteMotivosDebito(motivoDebito);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Motivos do Debito"));
            }
            catch (Exception ex)
            {
                var mensagemErro = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, mensagemErro);
            }
        }
    }
}
