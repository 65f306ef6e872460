/*
 * Serves the HTTP API for workshop visit reports: querying and editing them, reading default
 * fields and permissions, picking mechanics, rendering one report as a PDF, emailing selected
 * reports and approving them. Each action takes its bound input, hands it to a module object and
 * wraps what comes back in a 200 response, so the business rules sit in the modules rather than
 * here. Most actions go through the shared modulo field, two call static methods on
 * OfiRelatorioVisitaModulo, and the PDF action builds its own RelVisitasModulo. Every action
 * except CarregaRelNaoEnviados turns a failure into an error response through ExceptionManager. No
 * action depends on another having been called first.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net.Mime;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Every action route below is appended to the rota prefix, so the URL segment comes from that
    /// constant and not from the class name; because of ApiController, complex parameters are read
    /// from the request body and an invalid model is answered with 400 before the action body runs.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class OfiRelatorioVisitaController : ControllerBase
    {
        /// <summary>
        /// The prefix carries the model name rather than the controller name; changing it moves
        /// every endpoint of this class at once.
        /// </summary>
        private const string rota = "Oficina/OfiRelatorioVisitaCompletaModel"; // Ex.: https://localhost:5001/{prefixo getway}/Oficina/OfiRelatorioVisitaCompletaModel/...
        /// <summary>
        /// Built together with the controller, which ASP.NET Core creates per request by default,
        /// so nothing held by this module instance carries over between requests.
        /// </summary>
        private readonly OfiRelatorioVisitaModulo modulo = new OfiRelatorioVisitaModulo();

        #region Read

        /// <summary>
        /// Retorna informações do Relatórios de visitas
        /// </summary>
        /// <param name="RelParams">OfiRelatorioVisitaCompletaParamModel.</param>
        /// <returns>Lista de OfiRelatorioVisitaCompletaModel.</returns>

        [HttpPost("ConsultaRelatorioVisita")]
        [ProducesResponseType(typeof(List<OfiRelatorioVisitaCompletaModel>), 200)] // Sucesso
        [ProducesResponseType(typeof(string), 412)] // Erro de negócio/validação
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<List<OfiRelatorioVisitaCompletaModel>> ListaRegistrosOfiRelatorioVisita(OfiRelatorioVisitaCompletaParamModel RelParams)
        {
            // Any exception thrown by the module lands in the catch below, so the caller never
            // sees an unhandled error from this action.
            try
            {
                // Whatever list the module returns for the filter in RelParams, even an empty one,
                // is sent with status 200.
                return Ok(this.modulo.ObterListaOfiRelatorioVisitaModel(RelParams));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro chooses the status and body from the exception; only those
                // two values are copied into a new result, and when it sets no status the response
                // falls back to 500.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Retorna informações do Relatórios de visitas
        /// </summary>
        /// <param name="request">InputVisitaRelRequestModel.</param>
        /// <returns>Lista de CamposDefaultRelatorioVisitaModel.</returns>
        [HttpPost("CamposDefaultRelatorioVisita")]
        [ProducesResponseType(typeof(CamposDefaultRelatorioVisitaModel), 200)] // Sucesso
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<CamposDefaultRelatorioVisitaModel> CamposDefaultRelatorioVisita(InputVisitaRelRequestModel request)
        {
            // Same try and mapping pattern as the listing action, with the model bound from the
            // body.
            try
            {
                // The module builds the default field values from the request; this action adds
                // nothing of its own to the result.
                return Ok(this.modulo.CamposDefaultRelatorioVisita(request));
            }
            catch (Exception ex)
            {
                // Error handling matches ListaRegistrosOfiRelatorioVisita: status from the mapped
                // result or 500, body from its value.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        #endregion Read

        #region Create

        /// <summary>
        /// Adicionar Registro
        /// </summary>
        /// <param name="Registro">Apenas os parametros formadores da chave privada e campos obrigatórios</param>
        /// <returns>string.</returns>
        [HttpPost("CriaRegistroOfiRelatorioVisita")]
        [ProducesResponseType(typeof(string), 200)] // Sucesso
        [ProducesResponseType(typeof(string), 412)] // Erro de negócio/validação
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<string> CriaRegistroOfiRelatorioVisita(OfiRelatorioVisitaCrudModel Registro)
        {
            try
            {
                // The string the module returns for the new record is sent unchanged as the 200
                // body.
                return Ok(this.modulo.CriaRegistroOfiRelatorioVisita(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        #endregion Create

        #region Update

        /// <summary>
        /// Altera Registro
        /// </summary>
        /// <param name="Registro">OfiRelatorioVisitaEstruturaUpdateModel</param>
        /// <returns>string.</returns>
        [HttpPut("AlteraRegistroOfiRelatorioVisita")]
        [ProducesResponseType(typeof(string), 200)] // Sucesso
        [ProducesResponseType(typeof(string), 412)] // Erro de negócio/validação
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<string> AlteraRegistroOfiRelatorioVisita(OfiRelatorioVisitaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body wraps two parts, the new field values and the key of the record
                // to change, and they are passed separately with the new data first.
                return Ok(this.modulo.AlteraRegistroOfiRelatorioVisita(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        #endregion Update

        #region Delete

        /// <summary>
        /// Excluir Registro
        /// </summary>
        /// <param name="identificadorRegistro">OfiRelatorioVisitaBaseModel</param>
        /// <returns>string.</returns>
        [HttpPost("ExcluiRegistroOfiRelatorioVisita")]
        [ProducesResponseType(typeof(string), 200)] // Sucesso
        [ProducesResponseType(typeof(string), 412)] // Erro de negócio/validação
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<string> ExcluiRegistroOfiRelatorioVisita(OfiRelatorioVisitaBaseModel identificadorRegistro)
        {
            try
            {
                // Deletion uses POST with the record key in the body, so only the fields of
                // OfiRelatorioVisitaBaseModel decide which record is removed.
                return Ok(this.modulo.ExcluiRegistroOfiRelatorioVisita(identificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        #endregion Delete

        /// <summary>
        /// The route name differs from the method name, so clients must call
        /// ConsultaPermissoesVisitaRel.
        /// </summary>
        [HttpPost("ConsultaPermissoesVisitaRel")]
        [ProducesResponseType(typeof(PermissoesVisitaRelModel), 200)] // Sucesso
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<PermissoesVisitaRelModel> ObterPermissoesVisitaRel(InputVisitaRelRequestModel request)
        {
            try
            {
                // Called on the type rather than through the modulo field, so this lookup does not
                // touch the per-request module instance.
                return Ok(OfiRelatorioVisitaModulo.ObterPermissoesVisitaRel(request));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost("SelecionaMecanico")]
        [ProducesResponseType(typeof(List<SelRegistro>), 200)] // Sucesso
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<SelRegistro> SelOfiNomeMecanico(OfiMecanicoModulo pFiltro)
        {
            try
            {
                // The body is bound as OfiMecanicoModulo and passed straight to the static lookup
                // together with a fixed true argument.
                return Ok(OfiRelatorioVisitaModulo.SelOfiNomeMecanico(pFiltro, true));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost("GerarRelatorioVisitas")]
        [ProducesResponseType(typeof(string), 200)] // Sucesso
        [ProducesResponseType(typeof(string), 412)] // Erro de negócio/validação
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<byte[]> GerarRelatorioVisitas(OfiRelatorioVisitaBaseModel RelParams)
        {
            try
            {
                // A fresh RelVisitasModulo renders the report chosen by RelParams into PDF bytes
                // before any response header is set.
                byte[] relatorio = new RelVisitasModulo().GerarRelatorio(RelParams);
                // The name joins frmMntRelOS, the report number and a server-local timestamp in
                // day, month, year, hour, minute, second order; for NroRelatorio 15 that gives
                // frmMntRelOS15 followed by fourteen digits and .pdf.
                ContentDisposition cd = new ContentDisposition
                {
                    FileName = $"frmMntRelOS{RelParams.NroRelatorio}" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".pdf",
                    Inline = true, // Caso true exibe o arquivo no browser
                };
                // The header set here is the only Content-Disposition: File is given no download
                // name, which would replace it with an attachment one.
                Response.Headers.Add("Content-Disposition", cd.ToString());

                return File(relatorio, "application/pdf");
            }
            catch (Exception ex)
            {
                // If rendering throws, the header has not been added yet, so the error response
                // goes out without a file name.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost("EnviarEmails")]
        [ProducesResponseType(typeof(List<RetornoEmailModel>), 200)] // Sucesso
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<RetornoEmailModel> EnviarEmails(List<OfiRelatorioVisitaParamEmailModel> RelVisitaSelecionados)
        {
            try
            {
                // The whole selection is handed over in one call; how each report's outcome is
                // reported back is decided by the module.
                return Ok(this.modulo.EnviarEmails(RelVisitaSelecionados));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost("CarregaRelNaoEnviados/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<OfiRelatorioVisitaCompletaModel>), 200)] // Sucesso
        [ProducesResponseType(typeof(string), 412)] // Erro de negócio/validação
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<List<OfiRelatorioVisitaCompletaModel>> CarregaRelNaoEnviados(Int32 Empresa, Int32 Revenda)
        {
            try
            {
                // Reuses the query behind ConsultaRelatorioVisita, filling the filter from the
                // path values plus a fixed SitEnvioEmail of 2, with every other filter field left
                // at its default.
                return Ok(modulo.ObterListaOfiRelatorioVisitaModel(new OfiRelatorioVisitaCompletaParamModel() { Empresa = Empresa, Revenda = Revenda, SitEnvioEmail = 2 }));
            }
            catch
            {
                // Unlike the other actions, any exception here is answered with status 200 and an
                // empty object, so a caller sees no error status and no message.
                return Ok(new { });
            }
        }

        [HttpPost("AprovarRelatorio")]
        [ProducesResponseType(typeof(string), 200)] // Sucesso
        [ProducesResponseType(typeof(string), 412)] // Erro de negócio/validação
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<string> AprovarRelatorio(OfiRelatorioVisitaParamAprovarModel paramAprovar)
        {
            try
            {
                // The approval parameters go to the module as received, and its string result
                // becomes the 200 body.
                return Ok(this.modulo.AprovarRelatorio(paramAprovar));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
