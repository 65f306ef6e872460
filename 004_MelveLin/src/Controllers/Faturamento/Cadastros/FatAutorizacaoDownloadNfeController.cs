/*
 * Exposes HTTP endpoints for listing, inserting, changing and deleting NFe download
 * authorizations, plus a lookup of a client's name by code. Each action passes its input to a
 * module held in a field. Any exception becomes a 400 response carrying the message list built by
 * the Conexao singleton. The PUT and DELETE actions first call VerificaBanco with empresa, revenda
 * and cliente. When that returns false, they answer 400 with a text message and never reach the
 * module's write methods.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Faturamento/Cadastros/AutorizacaoDownloadNfe")]
    [ApiController]
    public class FatAutorizacaoDownloadNfeController : ControllerBase
    {
        /// <summary>
        /// Both modules are created with each controller instance, which ASP.NET Core builds per
        /// request by default, so nothing held in them carries from one request to the next.
        /// </summary>
        FatAutorizacaoDownloadNfeModulo modulo = new FatAutorizacaoDownloadNfeModulo();
        FatClienteModulo moduloCliente = new FatClienteModulo();

        #region Buscar nome do cliente

        [AcceptVerbs("GET")]
        [Route("BuscaNomeCliente/{Cliente}")]
        public ActionResult BuscaNomeCliente(int Cliente)
        {
            try
            {
                // Nome is read straight off the returned object, so a null result raises an
                // exception here that the catch below turns into a 400.
                string lRetorno = moduloCliente.GetNomeCliente(Cliente).Nome;

                return Ok(lRetorno);
            }
            catch (Exception e)
            {
                // RetornaMensagemUsuario converts the exception into a list of user-facing
                // strings, which is sent as the 400 body; the other actions repeat this pattern.
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        #endregion

        #region Action

        [AcceptVerbs("GET")]
        [Route("AutorizacaoDownloadNfe")]
        public ActionResult GetAutorizacaoDownloadNfe()
        {
            try
            {
                return Ok(modulo.GetFatAutorizacaoDownloadNfeNome());
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostAutorizacaoDownloadNfe")]
        public ActionResult PostAutorizacaoDownloadNfe(FatAutorizacaoDownloadNfeModel model)
        {
            try
            {
                modulo.PostFatAutorizacaoDownloadNfe(model);
                return Ok("Autorização para Download de NFe inserido(a) com sucesso!");
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutAutorizacaoDownloadNfe/{Cliente}")]
        public ActionResult PutAutorizacaoDownloadNfe(FatAutorizacaoDownloadNfeModel model, int Cliente)
        {
            // The key check sits outside the try, so an exception thrown by VerificaBanco itself
            // is not converted into the 400 message list. Empresa and Revenda come from the body
            // while Cliente comes from the route: a PUT to PutAutorizacaoDownloadNfe/15 with
            // Empresa 1 and Revenda 2 checks (1, 2, 15).
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda, Cliente))
            {
                return StatusCode(400, $"Erro ao identificar o campo Cliente {Cliente}");
            }

            try
            {
                modulo.PutFatAutorizacaoDownloadNfe(model, Cliente);
                return Ok("Autorização para Download de NFe alterado com sucesso!");
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteAutorizacaoDownloadNfe/{Empresa}/{Revenda}/{Cliente}")]
        public ActionResult DeleteAutorizacaoDownloadNfe(int Empresa, int Revenda, int Cliente)
        {
            // All three keys come from the route here, and the same tuple is then passed unchanged
            // to the delete.
            if (!modulo.VerificaBanco(Empresa, Revenda, Cliente))
            {
                return StatusCode(400, $"Erro ao identificar o campo Cliente {Cliente}");
            }
            try
            {
                modulo.DeleteFatAutorizacaoDownloadNfe(Empresa, Revenda, Cliente);
                return Ok("Autorização para Download de NFe excluído(s) com sucesso!");
            }
            catch (Exception e)
            {
                List<String> lretorno = Conexao.GetInstance().RetornaMensagemUsuario(e, string.Empty);
                return StatusCode(400, lretorno);
            }
        }

        #endregion
    }
}
