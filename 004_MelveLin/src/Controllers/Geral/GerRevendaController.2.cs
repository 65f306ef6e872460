/*
 * Receives certificate-expiry data by POST and forwards it to a GerRevendaModulo built from the
 * model's Cnpj and false, returning the module's result as 200. Exceptions, including one raised
 * when a null model is dereferenced inside the try, are mapped by RetornaMensagemDeErro, with 500
 * when the mapped result has no status.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    public partial class GerRevendaController
    {
        [AcceptVerbs("POST")]
        [Route(nameof(EnviaValidadeCertificadoBarramento))]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EnviaValidadeCertificadoBarramento(DadosVencimentoCertificado model)
        {
            try
            {
                return Ok(new GerRevendaModulo(model.Cnpj, false).EnviaValidadeCertificadoBarramentoAsync(model));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode ?? 500, res.Value);
            }
        }
    }
}
