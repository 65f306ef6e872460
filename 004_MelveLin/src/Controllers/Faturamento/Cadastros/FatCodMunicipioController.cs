/*
 * Serves the municipality code register over HTTP: listing codes and states, inserting, changing
 * and deleting codes, importing them from an uploaded spreadsheet and printing them as a PDF
 * report. Two module fields do the data work, one for municipality codes and one for states.
 * Change and delete first check the code against the database, then act. The basic CRUD actions
 * report errors as a user message list with status 400, while the import and report actions let
 * ExceptionManager choose the status code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Faturamento.Relatorios;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    /// Unlike the client events controller, this route has no controller-specific segment, so
    /// action routes sit directly under Faturamento/Cadastros.
    /// </summary>
    [Route("Faturamento/Cadastros")]
    [ApiController]
    public class FatCodMunicipioController : ControllerBase
    {
        /// <summary>
        /// These fields are not readonly, but no action here reassigns them.
        /// </summary>
        FatCodMunicipioModulo modulo = new FatCodMunicipioModulo();
        GerEstadoModulo moduloEstados = new GerEstadoModulo();

        [AcceptVerbs("GET")]
        [Route("FatCodMunicipio")]
        public ActionResult<FatCodMunicipioModel> GetFatCodMunicipio()
        {
            try
            {
                return Ok(modulo.GetFatCodMunicipio());
            }
            catch (Exception ex)
            {
                // The exception is turned into a list of user messages, and the response is always
                // 400 whatever kind of failure occurred.
                List<string> Erro = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, Erro);
            }
        }

        [AcceptVerbs("GET")]
        [Route("GetUF")]
        public ActionResult GetUF()
        {
            try
            {
                // The string "UF" is passed to the state module as its only argument; the list it
                // returns is sent unchanged.
                return Ok(moduloEstados.GetEstados("UF"));
            }
            catch (Exception ex)
            {
                List<string> Erro = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, Erro);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirFatCodMunicipio")]
        public ActionResult PostFatCodMunicipio(FatCodMunicipioModel model)
        {
            try
            {
                modulo.PostFatCodMunicipio(model);
                return Ok($"{"Código de Município"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> Erro = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, Erro);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarFatCodMunicipio/{codMunicipio}")]
        public ActionResult PutFatCodMunicipio(FatCodMunicipioModel model, int codMunicipio)
        {
            // The existence check runs before the try, so a code that fails it gets a plain text
            // 400 naming the code, e.g. "Erro ao identificar o campo Código 15", and
            // PutFatCodMunicipio is never called.
            if (!modulo.VerificaBanco(codMunicipio))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {codMunicipio}");
            }
            try
            {
                // The code in the URL picks the record and the body carries its new values; both
                // go to the module together.
                modulo.PutFatCodMunicipio(model, codMunicipio);
                return Ok($"{"Código de Município"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> Erro = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, Erro);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteFatCodMunicipio/{codMunicipio}")]
        public ActionResult DeleteFatCodMunicipio(int codMunicipio)
        {
            // Uses the same check as the change action, so a delete of an unknown code stops here
            // with a 400 before any deletion is attempted.
            if(!modulo.VerificaBanco(codMunicipio))
            {
                return StatusCode(400, $"Erro ao identificar o campo Código {codMunicipio}");
            }
            try
            {
                modulo.DeleteFatCodMunicipio(codMunicipio);
                return Ok($"{"Código de Município"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> Erro = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, Erro);
            }
        }

        /// <summary>
        /// Método para importar os dados de uma planilha excel
        /// </summary>
        /// <param name="Excel"> Planilha com os municípios </param>
        /// <returns> Mensagem de sucesso da importação </returns>
        /// <response code="503"> Erro ao comunicar com o serviço </response>
        [AcceptVerbs("Put")]
        [Route("EnviaExcel/{atualizarNomeMunicipio}/{atualizarUF}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
        public ActionResult<string> EnviaExcel(string atualizarNomeMunicipio, string atualizarUF, [FromForm] IFormFile Excel)
        {

            try
            {
                // The two route flags are passed as raw strings without parsing, and the
                // spreadsheet comes from a multipart form field named Excel.
                modulo.AtualizaMunicipiosExcel(Excel, atualizarNomeMunicipio, atualizarUF);
                return Ok($"{"Municípios"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                // Here, as in the report action, the status is taken from ExceptionManager with
                // 500 as fallback, so this endpoint can answer with the 412 or 503 listed above
                // instead of the fixed 400.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? StatusCodes.Status500InternalServerError, error.Value); ;
            }
        }

        [AcceptVerbs("POST")]
        [Route("ImprimirRelatorioMunicipios/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ImprimirRelatorioAtendimentosBalcao(int empresa, int revenda, int usuario, DateTime? dataProcessamento = null)
        {
            try
            {
                // Report generation uses its own class rather than the module fields.
                var relatorio = new FatCodMunicipioRelatorio();

                // dataProcessamento is not part of the route, so it is read from the query string
                // and stays null when absent.
                var modulo = relatorio.GeraRelatorioMunicipios(empresa, revenda, usuario, dataProcessamento);

                // The generated content is sent as a file download with a PDF content type and the
                // fixed name RelatorioMunicipios.pdf.
                return File(modulo, "application/pdf", "RelatorioMunicipios.pdf");
            }
            catch (Exception ex)
            {
                var Falha = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(Falha.StatusCode ?? StatusCodes.Status500InternalServerError, Falha.Value);
            }
        }
    }
}
