/*
 * Exposes HTTP actions under Pecas/Orcamento that hand each request to PecOrcamentoModulo,
 * CompartilhadoPecasCRMModulo or the report classes, and return their result with status 200.
 * Every action wraps its work in the same try/catch, where ExceptionManager.RetornaMensagemDeErro
 * turns the exception into a status code and a body. The same ImpressaoOrcamentoModel passes
 * through the update, print, e-mail preparation and messaging actions. The e-mail action receives
 * that model again inside PecOrcamentoPorEmailModel.ConfiguracaoImpressao. The module fields live
 * as long as the controller instance, which ASP.NET Core creates per request by default.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Compartilhado.Relatorios.Bematech;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Televendas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado.Relatorios.Bematech;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas.Relatorios;
using MelveLin.Utils;
using MelveLin.Utils.Enums;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace MelveLin.Controllers.Pecas
{
    [Route(PecOrcamentoController.rota)]
    [ApiController]
    public class PecOrcamentoController : ControllerBase
    {
        private const string rota = "Pecas/Orcamento";
        /// <summary>
        /// Used by most actions, including the calls that register a generated PDF through
        /// RegistraGeracaoDoOrcamento.
        /// </summary>
        private PecOrcamentoModulo modulo = new();
        /// <summary>
        /// Only the WhatsApp action uses this field; the SMS action creates its own
        /// CompartilhadoPecasCRMModulo instead.
        /// </summary>
        private CompartilhadoPecasCRMModulo moduloPecasCRM = new();

        /// <summary>
        /// The only paths are Ok or the status from the exception manager, so the declared 208
        /// confirmation response can only reach the client through the catch block.
        /// </summary>
        [Route("GeraOrcamento"), HttpPost]
        [ProducesResponseType(200, Type = typeof(ImpressaoOrcamentoModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImpressaoOrcamentoModel> GeraOrcamento(DadosIdentificacaoAtendimentoModel infoContato, int? usuarioAprovador = null, bool gravacaoAutomatica = false)
        {
            try
            {
                // usuarioAprovador and gravacaoAutomatica are forwarded unchanged; their defaults
                // (null, false) apply when the query string omits them.
                return Ok(modulo.GeraOrcamentoAtendimento(infoContato, usuarioAprovador, gravacaoAutomatica));
            }
            catch (Exception ex)
            {
                // StatusCode is nullable, so 500 is the fallback; a mapped 412, for example,
                // returns msg.Value as a plain string body.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [Route("AlteraValidade"), HttpPut]
        [ProducesResponseType(200, Type = typeof(ImpressaoOrcamentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImpressaoOrcamentoModel> AlteraValidadeOrcamento(ImpressaoOrcamentoModel dadosIdentificacao, DateTime? dataProcessamento = null)
        {
            try
            {
                // The response is whatever the module returns, not the posted model, so fields the
                // module changes come back to the caller.
                return Ok(modulo.AlteraValidadeOrcamento(dadosIdentificacao, dataProcessamento));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [Route("AlteraObservacao"), HttpPut]
        [ProducesResponseType(200, Type = typeof(ImpressaoOrcamentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImpressaoOrcamentoModel> AlteraObservacaoOrcamento(ImpressaoOrcamentoModel dadosIdentificacao, bool importarObservacaoAtendimento = false)
        {
            try
            {
                // Only Observacao is replaced by the module's result; every other field of the
                // posted model is echoed back as received.
                dadosIdentificacao.Observacao = modulo.AlteraObservacaoOrcamento(dadosIdentificacao.InfoContato, dadosIdentificacao.NumeroOrcamento, dadosIdentificacao.Observacao, importarObservacaoAtendimento);
                return Ok(dadosIdentificacao);
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [Route("AlteraConfiguracaoImpressao"), HttpPut]
        [ProducesResponseType(200, Type = typeof(ImpressaoOrcamentoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ImpressaoOrcamentoModel> AtualizaFiltroConfiguracao(ImpressaoOrcamentoModel dadosIdentificacao)
        {
            try
            {
                return Ok(modulo.AlteraConfiguracaoImpressao(dadosIdentificacao));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Chooses between two PDF generators from the layout parameter configured for the company
        /// and branch, and streams the chosen one as a download.
        /// </summary>
        [Route("ImprimirOrcamento"), HttpPost]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ImprimirOrcamentoBematech(ImpressaoOrcamentoModel configuracaoOrcamento, DateTime? dataProcessamento = null)
        {
            try
            {
                var empresa = configuracaoOrcamento.InfoContato.Empresa;
                var revenda = configuracaoOrcamento.InfoContato.Revenda;
                var contato = configuracaoOrcamento.InfoContato.Contato;
                // May return null when nothing is configured, which sends the request to the
                // default report branch.
                var parametroModelo = new OfiParametroModulo().MetodoModeloLayout(empresa, revenda, DocumentosParaEscolhaDoLayoutEnum.OrcamentoBalcao, false);

                // Runs before either branch, so the integration has already happened even if
                // building the PDF fails afterwards.
                modulo.FazIntegracao(empresa, revenda, contato);

                // The ToUpper comparison makes the match case-insensitive, so a Metodo of
                // "Bematech" or "xBEMATECHx" both select this branch.
                if (parametroModelo is not null && parametroModelo.Metodo.ToUpper().Contains("BEMATECH"))
                {
                    var bematechOrcamentoModel = new PecRelatorioOrcamentoAtendimentoBalcao()
                        .GetDadosAtendimento(configuracaoOrcamento, dataProcessamento);

                    var fileContent = new BematechOrcamentoReport(empresa, revenda, contato, bematechOrcamentoModel)
                        .CreatePDF(configuracaoOrcamento);

                   // The name uses the server clock (day, month, year, hours, minutes, seconds
                   // with no separators) and ignores dataProcessamento. Unlike the default branch,
                   // this branch does not call RegistraGeracaoDoOrcamento.
                   var contentDisposition = new ContentDisposition
                    {
                        FileName = "BematechOrcamento_" + DateTime.Now.ToString("ddMMyyyyHHmmss") + ".pdf",
                        DispositionType = "attachment",
                    };

                    // File(content, type) without a file name adds no Content-Disposition header,
                    // so it is written by hand here; nosniff stops browsers from guessing a
                    // different content type.
                    Response.Headers.Add("Content-Disposition", contentDisposition.ToString());
                    Response.Headers.Add("X-Content-Type-Options", "nosniff");

                    return File(fileContent, "application/pdf");

                }
                else
                {
                    var fileContent = new PecRelatorioOrcamentoAtendimentoBalcao().GeraRelatorioAtendimentos(configuracaoOrcamento, dataProcessamento);

                    // Called only after the report bytes exist, so a failed generation registers
                    // nothing.
                    modulo.RegistraGeracaoDoOrcamento(configuracaoOrcamento);

                    // For NumeroOrcamento 123 the name has the form
                    // RelatorioOrcamento123-yyyyMMdd-HHmmss.pdf, taken from dataProcessamento or
                    // the current time. Passing a file name makes File send the response as an
                    // attachment.
                    return File(fileContent, "application/pdf", $"RelatorioOrcamento{configuracaoOrcamento.NumeroOrcamento}{(dataProcessamento ?? DateTime.Now).ToString("-yyyyMMdd-HHmmss")}" + ".pdf");
                };
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Returns only the configured layout method string without generating anything; a null
        /// result is sent as 204 No Content by ASP.NET Core's default formatters.
        /// </summary>
        [Route("paramentroOrcamento"), HttpPost]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult paramentroOrcamento(ImpressaoOrcamentoModel configuracaoOrcamento, DateTime? dataProcessamento = null)
        {
            try
            {
                var empresa = configuracaoOrcamento.InfoContato.Empresa;
                var revenda = configuracaoOrcamento.InfoContato.Revenda;
                var parametroModelo = new OfiParametroModulo().MetodoModeloLayout(empresa, revenda, DocumentosParaEscolhaDoLayoutEnum.OrcamentoBalcao, false)?.Metodo;

                return Ok(parametroModelo);


            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [Route("EnviaOrcamento/PreparaEmail"), HttpPost]
        [ProducesResponseType(200, Type = typeof(PecOrcamentoPorEmailModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecOrcamentoPorEmailModel> PreparaEmail(ImpressaoOrcamentoModel dadosIdentificacao)
        {
            try
            {
                // The returned PecOrcamentoPorEmailModel is the type the EnviaOrcamento/Email
                // action accepts.
                return Ok(modulo.PreparaEmail(dadosIdentificacao));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [Route("EnviaOrcamento/Email"), HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EnviaOrcamentoPorEmail(PecOrcamentoPorEmailModel configuracaoEmail, DateTime? dataProcessamento = null)
        {
            try
            {
                // Builds the same default PDF as the non-Bematech print branch, from the print
                // configuration carried inside the e-mail model.
                var fileContent = new PecRelatorioOrcamentoAtendimentoBalcao().GeraRelatorioAtendimentos(configuracaoEmail.ConfiguracaoImpressao, dataProcessamento);

                // Registration happens before EnviaEmail, so a send that fails still leaves the
                // generation registered.
                modulo.RegistraGeracaoDoOrcamento(configuracaoEmail.ConfiguracaoImpressao);

                return Ok(modulo.EnviaEmail(configuracaoEmail, fileContent));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }


        [Route("EnviaOrcamento/SMS"), HttpPost]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EnviaOrcamentoPorSms(ImpressaoOrcamentoModel infoOrcamento, DateTime? dataProcessamento = null)
        {
            try
            {
                // dataProcessamento is passed by name, so any other optional parameters of the CRM
                // method keep their defaults.
                return Ok(new CompartilhadoPecasCRMModulo().GravaProvidenciaEnvioOrcamentoPorSms(infoOrcamento, dataProcessamento: dataProcessamento));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [Route("EnviaOrcamento/WhatsApp"), HttpPost]
        [ProducesResponseType(200, Type = typeof(RetornoWhatsAppModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoWhatsAppModel> GravaProvidenciaEnvioOrcamentoPorWhatsApp(ImpressaoOrcamentoModel infoOrcamento)
        {
            try
            {
                // The cast gives the null literal the TelParametroModel type for the second
                // argument, so no parameter model is supplied.
                return Ok(moduloPecasCRM.GravaProvidenciaEnvioOrcamentoPorWhatsApp(infoOrcamento, (TelParametroModel)null));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
    }
}
