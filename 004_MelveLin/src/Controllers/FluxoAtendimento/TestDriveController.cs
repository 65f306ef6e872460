/*
 * Exposes HTTP endpoints under FluxoAtendimento/TestDrive that update a test-drive comment, record
 * a refusal, a completion or a cancellation, and return lookup lists of contact forms, reasons and
 * activities. Every action builds a new module object per request and hands it the request values.
 * Refusal, completion and cancellation all go through the same TestDriveModulo.RegistrarTestDrive
 * call and differ only in the arguments they pass. Errors are returned in two ways: the lookup and
 * comment actions send the bare exception message with status 400, while the three register
 * actions let ExceptionManager pick the status and body.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route(rota)]
    [ApiController]
    public class TestDriveController : ControllerBase
    {
        /// <summary>
        /// Used by the class Route attribute. Attribute arguments must be compile-time constants,
        /// so this has to stay const. Changing it moves every URL in this controller.
        /// </summary>
        private const string rota = "FluxoAtendimento/TestDrive";

        [HttpPost("AtualizaComentario")]
        public ActionResult AtualizaComentario(AtualizaComentarioTDModel filtro)
        {
            try
            {
                // Unlike the register actions, this one passes the whole request model to the
                // constructor rather than Empresa, Revenda and Ficha separately.
                TestDriveModulo Modulo = new TestDriveModulo(filtro);
                Modulo.AtualizaComentario(filtro.Comentario);

                return Ok();
            }
            catch (Exception e)
            {
                // Any failure, whether bad input or a server fault, reaches the client as 400 with
                // only the exception message.
                return BadRequest(e.Message);
            }
        }

        #region Contato_TestDrive
        [Route("SelecionarFormaDeContato/{empresa}")]
        [HttpGet]
        public ActionResult<List<CacFormaContatoModel>> SelecionarFormaDeContato(int empresa)
        {
            try
            {
                CacFormaContatoModulo Modulo = new CacFormaContatoModulo();

                // Only the company comes from the caller. The flags and the empty string are fixed
                // here, so every caller gets the same selection; what each position means is set
                // by SelecionarFormaDeContato's signature.
                return Ok(Modulo.SelecionarFormaDeContato(empresa, true, true, true, "", true, true, false));
            }
            catch (Exception e)
            {
                // Gives the same status as BadRequest, written as an explicit ObjectResult.
                return StatusCode(400, e.Message);
            }
        }

        [Route("ObterMotivos/{empresa}/{revenda}")]
        [HttpGet]
        public ActionResult<List<GerMotivoModel>> ObterMotivos(int empresa, int revenda)
        {
            try
            {
                GerMotivoModulo Modulo = new GerMotivoModulo();

                // The code "I" and both flags are fixed, so only empresa and revenda vary between
                // calls.
                return Ok(Modulo.SelecionarMotivo(empresa, revenda, "I", true, false));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [Route("RegistrarRecusaTestDrive")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RegistrarRecusaTestDrive(RegistrarRecusaTestDriveModel Filtro)
        {
            try
            {
                // The module is keyed by the company, revenda and ficha sent in the body. Each of
                // the three register actions builds its own instance this way.
                TestDriveModulo Modulo = new TestDriveModulo(Filtro.Empresa, Filtro.Revenda, Filtro.Ficha);
                // The caller's Motivo is passed only here. Completion and cancellation pass -1 in
                // this position, and the other literals are what tell the three outcomes apart.
                Modulo.RegistrarTestDrive(Filtro.Usuario, Filtro.Motivo, "*", "RTD", "", "N", true);
                return Ok("Recusa do Test-Drive realizada com Sucesso!");
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro turns the exception into an ObjectResult. Its StatusCode
                // can be null, so 500 is used then.
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [Route("RegistrarRealizacaoTestDrive")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RegistrarRealizacaoTestDrive(RegistrarTestDriveModel Filtro)
        {
            try
            {
                TestDriveModulo Modulo = new TestDriveModulo(Filtro.Empresa, Filtro.Revenda, Filtro.Ficha);
                // A null Comentario becomes an empty string before the call. This is the only path
                // that forwards FormaContato and ListaAtributos, and it passes IdAtividade too.
                Modulo.RegistrarTestDrive(Filtro.Usuario, -1, "N", "TDR", Filtro.Comentario != null ? Filtro.Comentario : "", "R", true, Filtro.IdAtividade, Filtro.FormaContato, Filtro.ListaAtributos);
                return Ok("Test-Drive registrado com Sucesso!");
            }
            catch (Exception e)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [Route("RegistrarCancelamentoTestDrive")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RegistrarCancelamentoTestDrive(RegistrarCancelametoTestDriveModel Filtro)
        {
            try
            {
                TestDriveModulo Modulo = new TestDriveModulo(Filtro.Empresa, Filtro.Revenda, Filtro.Ficha);
                // Unlike refusal and completion, this call passes false in the seventh position
                // and never sends a comment.
                Modulo.RegistrarTestDrive(Filtro.Usuario, -1, "N", "TDR", "", "C", false, Filtro.IdAtividade);
                return Ok("Cancelamento do Test-Drive Realizado com Sucesso!");
            }
            catch (Exception e)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
        #endregion

        #region Contato_CV
        [Route("ObterAtividadesTestDrive")]
        [HttpPost]
        public ActionResult<List<CacAtividadeModeloModel>> ObterAtividadesTestDrive(TestDriveFiltrosModel Filtro)
        {
            try
            {
                CacAtividadeModulo Modulo = new CacAtividadeModulo();
                // This read uses CacAtividadeModulo instead of TestDriveModulo and is keyed by the
                // same three body values.
                return Ok(Modulo.ObterAtividadesTestDrive(Filtro.Empresa, Filtro.Revenda, Filtro.Ficha));
            }
            catch (Exception e)
            {
                // Any error becomes 400 with the bare message, as in the other lookup actions.
                return StatusCode(400, e.Message);
            }
        }
        #endregion
    }
}
