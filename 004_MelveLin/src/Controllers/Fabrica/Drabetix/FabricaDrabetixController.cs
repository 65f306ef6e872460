/*
 * Exposes HTTP POST endpoints under Fabrica/Drabetix. Each one takes a company and dealer code,
 * builds or reuses a module object, hands the real work to it and wraps the outcome in an HTTP
 * response. The recall and dealer query actions create a fresh module per call, seeded with the
 * two codes. They serialise input and output to JSON and record both through
 * CNPUtils.GravaLogRequest before returning 200. In every action a failure is turned into an
 * ObjectResult by ExceptionManager.RetornaMensagemDeErro, and its status code (or 500 when it has
 * none) and its value become the response.
 */
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Parcerias.DrabetixServiceTablet;
using MelveLin.DTO.Models.SAC;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;

namespace MelveLin.Controllers.Fabrica.Drabetix
{
    /// <summary>
    /// Base path shared by every action; each HttpPost attribute below appends its own segment, and
    /// names in braces are filled from the URL.
    /// </summary>
    [Route("Fabrica/Drabetix")]
    [ApiController]
    public class FabricaDrabetixController : ControllerBase
    {
        private const string rota = "Fabrica/Drabetix";

        /// <summary>
        /// Module instance held by the controller and used only by EnviarAgendaTestDrive; the other
        /// actions construct their modules inside the action instead.
        /// </summary>
        public readonly NisAgendamentoTestDriveModulo _nisAgendamentoTestDriveModulo;

        public FabricaDrabetixController()
        {
            // Built once per controller instance, so it carries no company or dealer state; those
            // codes are passed on each call.
            _nisAgendamentoTestDriveModulo = new NisAgendamentoTestDriveModulo();
        }
        /// <summary>
        /// Consultar chassi para verificar se Ã© acionado uma assistÃªncia tÃ©cnica atravÃ©s de campanhas
        /// </summary>
        /// <remarks>Endpoint utilizado pelo tablet de serviÃ§os</remarks>
        /// <param name="Empresa">Empresa que realiza chamadada para a fábrica</param>
        /// <param name="Revenda">Revenda que realiza chamadada para a fábrica</param>
        [HttpPost("ConsultaRecall/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(RetornoConsultaRecallModel))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoConsultaRecallModel> ConsultaRecall(int Empresa, int Revenda, ParametrosConsultaRecallModel parametros)
        {
            // The try covers both the module call and the log write, so an exception thrown while
            // logging ends in the catch and returns an error even if the recall lookup itself
            // succeeded.
            try
            {

                // A new module per request, bound to the Empresa and Revenda values taken from the
                // route segments.
                var nisServiceTabletModulo = new NisServiceTabletModulo(Empresa, Revenda);
                RetornoConsultaRecallModel retorno = nisServiceTabletModulo.ConsultaRecall(parametros);
                // Written only on success: the full request URL, a text with both codes plus the
                // JSON of the body, and the JSON of the result.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), $"Empresa: {Empresa.ToString()}" +
                    "Revenda: " + Revenda.ToString() + " " + JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                // Converts any exception into an ObjectResult whose status code and value drive
                // the response below.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), $"Empresa: {Empresa.ToString()}" +
                    "Revenda: " + Revenda.ToString() + " " + JsonConvert.SerializeObject(parametros), erro.ToString(), "", "log", false);
                // Falls back to 500 when the mapped result carries no status code; the mapped
                // value becomes the response body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Atualiza os dados de recall a partir do arquivo da data informada
        /// </summary>
        /// <param name="Empresa">Empresa que realiza chamada para fÃ¡brica</param>
        /// <param name="Revenda">Revenda que realiza chamada para fÃ¡brica</param>
        [HttpPost("AtualizaDadosRecall/{Empresa}/{Revenda}/{DataArquivo}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> AtualizaDadosRecall(int Empresa, int Revenda, DateTime DataArquivo)
        {
            try
            {

                var nisServiceTabletModulo = new NisServiceTabletModulo(Empresa, Revenda);
                // DataArquivo arrives as a route segment; under ApiController a value that cannot
                // be parsed as a DateTime is rejected with 400 before this action runs.
                bool retorno = nisServiceTabletModulo.AtualizaDadosRecall(DataArquivo);
                // DateTime.ToString uses the server's current culture, so the date format in the
                // log text depends on that setting.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), $"Empresa: {Empresa.ToString()}" +
                    $"Revenda: {Revenda.ToString()} DataArquivo:{DataArquivo.ToString()}", JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                // Failures here go to the same request log as successes, with the error result's
                // text in place of the JSON result.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), $"Empresa: {Empresa.ToString()}" +
                    "Revenda: " + Revenda.ToString() + " DataArquivo" + DataArquivo.ToString(), erro.ToString(), "", "log", false);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Histórico das solicitações da revenda
        /// </summary>
        [HttpPost("ConsultaEntregaVeiculo/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(BaseRetornoModel))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BaseRetornoModel> ConsultaEntregaVeiculo(int empresa, int revenda, ParametrosDealerModel parametros)
        {
            try
            {
                // Lowercase empresa and revenda still bind to the {Empresa} and {Revenda} route
                // values, because ASP.NET Core matches parameter names without regard to case.
                var modulo = new Application.Fabrica.Drabetix.NisDealerModulo(empresa, revenda);
                var retorno = modulo.ConsultaEntregaVeiculo(parametros);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), $"Empresa: {empresa}" +
                    $"Revenda: {revenda} " + JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                // Dealer actions record failures through GerFabricasModulo rather than the request
                // log that the recall actions use.
                var gerFabricasModulo = new GerFabricasModulo();
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Tagged with process CONLEAD and record type HISTORICO_DE_ERRO; the message is
                // the action name followed by the string form of the error result.
                var sisLogModel = gerFabricasModulo.ParseToSisLogBaseModel(empresa, revenda, EnumListaProcessos.CONLEAD, (int)EnumRegistrosProcesso.HISTORICO_DE_ERRO, "ConsultaEntregaVeiculo - " + erro);
                // The original exception is passed along with the log model, so the log receives
                // more than the message text.
                gerFabricasModulo.GravarLogErro(sisLogModel, e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        /// <summary>
        /// Histórico de testdrlves realizado por um cliente 
        /// </summary>
        [HttpPost("ConsultaTestDrive/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(RetornoTestDriveModel))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoTestDriveModel> ConsultaTestDrive(int empresa, int revenda, ParametrosDealerModel parametros)
        {
            try
            {
                // Same flow as ConsultaEntregaVeiculo: a new dealer module per call, bound to the
                // two route codes.
                var modulo = new Application.Fabrica.Drabetix.NisDealerModulo(empresa, revenda);
                var retorno = modulo.ConsultaTestDrive(parametros);
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), $"Empresa: {empresa}" +
                    $"Revenda: {revenda} " + JsonConvert.SerializeObject(parametros), JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var gerFabricasModulo = new GerFabricasModulo();
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Shares the CONLEAD process tag with the other dealer actions and is told apart
                // by the "ConsultaTestDrive - " prefix.
                var sisLogModel = gerFabricasModulo.ParseToSisLogBaseModel(empresa, revenda, EnumListaProcessos.CONLEAD, (int)EnumRegistrosProcesso.HISTORICO_DE_ERRO, "ConsultaTestDrive - " + erro);
                gerFabricasModulo.GravarLogErro(sisLogModel, e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        /// <summary>
        /// Agendamento de ligaçoes da fabrica para o cliente
        /// </summary>
        /// <remarks>Endpoint utilizado pelo tablet professional</remarks>
        [HttpPost("ConsultaLeadsClientes/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(BaseRetornoModel))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BaseRetornoModel> ConsultaLeadsClientes(int empresa, int revenda, ParametrosDealerModel parametros)
        {
            try
            {
                var modulo = new Application.Fabrica.Drabetix.NisDealerModulo(empresa, revenda);
                var retorno = modulo.ConsultaLeadsClientes(parametros);
                // The log input is one interpolated string: the codes are separated by spaces and
                // a dash precedes the JSON body.
                CNPUtils.GravaLogRequest(UriHelper.GetDisplayUrl(Request), $"Empresa: {empresa} Revenda: {revenda} - {JsonConvert.SerializeObject(parametros)}", JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var gerFabricasModulo = new GerFabricasModulo();

                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Follows the same error-log pattern as the other dealer actions, with the
                // "ConsultaLeadsClientes - " prefix.
                var sisLogModel = gerFabricasModulo.ParseToSisLogBaseModel(empresa, revenda, EnumListaProcessos.CONLEAD, (int)EnumRegistrosProcesso.HISTORICO_DE_ERRO, "ConsultaLeadsClientes - " + erro);
                gerFabricasModulo.GravarLogErro(sisLogModel, e);

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        /// <summary>
        /// Enviar agendamenots da revenda relacionados a tesdrives 
        /// </summary>
        /// <remarks>Endpoint utilizado pelo tablet professional</remarks>
        [HttpPost("EnviarAgendaTestDrive/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(BaseRetornoModel))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult EnviarAgendaTestDrive(int empresa, int revenda)
        {
            // This action takes no body and writes no request log on success; only failures are
            // recorded.
            try
            {
                // Uses the controller-wide module and passes the route codes on each call.
                var retorno = _nisAgendamentoTestDriveModulo.EnviarAgendaTestDrive(empresa, revenda);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var gerFabricasModulo = new GerFabricasModulo();
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                var sisLogModel = gerFabricasModulo.ParseToSisLogBaseModel(empresa, revenda, EnumListaProcessos.CONLEAD, (int)EnumRegistrosProcesso.HISTORICO_DE_ERRO, "EnviarAgendaTestDrive - " + erro);
                gerFabricasModulo.GravarLogErro(sisLogModel, e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The route has no placeholders, so under ApiController inference empresa and revenda are
        /// read from the query string and the file from the multipart form field named arquivo.
        /// </summary>
        [HttpPost("EnviarArquivoSftp")]
        [ProducesResponseType(200, Type = typeof(BaseRetornoModel))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Consumes("multipart/form-data")]
        public ActionResult EnviarArquivoSftp(int empresa, int revenda, IFormFile arquivo)
        {
            try
            {
                // A new parameter module handles the upload, and the company and dealer codes are
                // passed straight through.
                var parametrosModulo = new NisDclParametroModulo();
                parametrosModulo.EnviarArquivoSftp(empresa, revenda, arquivo);
                // Success returns a fixed confirmation text rather than any value from the module.
                return Ok("Arquivo enviado com sucesso");
            }
            catch (Exception e)
            {
                // No log entry is written on failure here; only the mapped status and value are
                // returned.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
