/*
 * Manages statement parameter records keyed by a bank number, NroBanco, delegating reads and
 * writes to one FinMntParametroExtratoModulo. The module's VerificaBanco serves as an existence
 * check in both directions. Insert refuses a number it reports as present, while update and delete
 * refuse one it does not. Those refusals answer 412, and thrown exceptions go through
 * ExceptionManager.RetornaMensagemDeErro, which falls back to 500 when it gives no status code.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Financeiro;
using System.Data.SqlClient;
using MelveLin.Utils;
using System;
using MelveLin.Financeiro.Modulos;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("Financeiro/Cadastros/MntParametroExtrato")]
    [ApiController]
    public class FinMntParametroExtratoController : ControllerBase
    {
        private FinMntParametroExtratoModulo modulo = new FinMntParametroExtratoModulo();
        [AcceptVerbs("GET")]
        [Route("GetMntParametroExtrato")]
        public ActionResult<FinMntParametroExtratoModel> GetMntParametroExtrato()
        {
            try
            {
                return Ok(modulo.GetFinMntParametroExtrato());
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode from the mapping becomes 500.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostMntParametroExtrato")]
        public ActionResult PostMntParametroExtrato(FinMntParametroExtratoModel model)
        {
            try
            {
                // This guards against duplicates: if VerificaBanco reports NroBanco 341 as
                // present, the reply is 412 "Número do Banco 341 já utilizado." and
                // PostFinMntParametroExtrato is never called.
                if (modulo.VerificaBanco(model.NroBanco))
                {
                    return StatusCode(412, $"Número do Banco {model.NroBanco} já utilizado.");
                }
                modulo.PostFinMntParametroExtrato(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Manutenção de Parâmetros de Extrato"));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutMntPametroExtrato/{NroBanco}")]
        public ActionResult PutMntParametroExtrato(FinMntParametroExtratoModel model, int NroBanco)
        {

            // Here the guard is inverted, so the record must already exist or the reply is 412.
            // This check sits outside the try, so its exceptions are not mapped by the catch
            // below.
            if (!modulo.VerificaBanco(NroBanco))
            {
                return StatusCode(412, $"Erro ao identificar o Nr. do Banco {NroBanco}");
            }

            try
            {
                // The path NroBanco selects the record, and this action does not compare it with
                // the NroBanco inside the body.
                modulo.PutFinMntParametroExtrato(model, NroBanco);
                return Ok(string.Format("{0} alterado com sucesso!", "Manutenção de Parâmetros de Extrato"));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteMntParametroExtrato/{NroBanco}")]
        public ActionResult DeleteMntParametroExtrato(int NroBanco)
        {

            // Applies the same existence requirement as the update, so an unknown number gets 412
            // before DeleteFinMntParametroExtrato runs.
            if (!modulo.VerificaBanco(NroBanco))
            {
                return StatusCode(412, $"Erro ao identificar o Nr. do Banco {NroBanco}");
            }

            try
            {
                modulo.DeleteFinMntParametroExtrato(NroBanco);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Manutenção de Parâmetros de Extrato"));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
