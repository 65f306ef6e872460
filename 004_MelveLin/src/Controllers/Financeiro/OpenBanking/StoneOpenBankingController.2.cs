/*
 * Exposes HTTP endpoints for bank slips, account statements, payment receipts and PIX payments.
 * Each action is a thin wrapper: it forwards its route or body input to the shared _modulo field,
 * or for the statement PDF to a new StoneBankingExtratoPdf, and returns the result either as JSON
 * through Ok or as a file download. Every action has the same failure path. Any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, and the response uses the status code it reports, or 500
 * when it reports none, with its Value as the body. No state is kept between calls beyond what
 * _modulo holds.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Requests.Financeiro.Stone;
using MelveLin.DTO.Responses.OpenBanking;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.Controllers.Financeiro.OpenBanking
{
    public partial class StoneOpenBankingController
    {
        #region Boletos

        /// <summary>
        /// Returns the slip PDF for the route id, and the download is named after that same id, so
        /// id "123" yields "123.pdf".
        /// </summary>
        [HttpGet]
        [Route("GerarPDFBoleto/{id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GerarPDFBoleto(string id)
        {
            try
            {
                // The module returns the whole PDF as one in-memory byte array, and the response
                // is written from that array.
                byte[] file = _modulo.GerarPDFBoleto(id);
                // The application/octet-stream type plus a download name makes File send the bytes
                // as an attachment, so a browser saves the file instead of showing it.
                return File(file, "application/octet-stream", $"{id}.pdf");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // This is the shared failure path. A status code reported by the exception manager
                // is used as is, and a missing one becomes 500, so an exception it reports without
                // a code reaches the client as a 500 carrying its Value.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Builds one PDF holding the several slips described by the posted GerarBoletosModel.
        /// </summary>
        [HttpPost]
        [Route("GerarPDFsBoletos")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GerarPDFsBoletos(GerarBoletosModel Model)
        {
            try
            {
                byte[] file = _modulo.GerarPDFsBoletos(Model);
                // A batch has no single id, so the file name is a new GUID, which is different on
                // every call even for the same input.
                return File(file, "application/octet-stream", $"{Guid.NewGuid()}.pdf");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        
        /// <summary>
        /// Sends slip PDFs to the customer. Unlike the two downloads above, whatever the module
        /// returns is sent back as a JSON body, not as a file.
        /// </summary>
        [HttpPost]
        [Route("EnviaEmailPDFs")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult EnviarPDFs(EnviaPDFsModel enviaPDFs)
        {
            try
            {
                return Ok(_modulo.EnviaPDFsCliente(enviaPDFs));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        #endregion

        #region Open Banking

        /// <summary>
        /// Lists the accounts that have consent for the company and reseller pair given in the
        /// route.
        /// </summary>
        [HttpGet]
        [Route("ConsultaContasConsentimento/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<StoneOpenBankingAccountInfoResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<StoneOpenBankingAccountInfoResponse> BuscaContasComConsentimento(int Empresa, int Revenda)
        {
            try
            {
                return Ok(_modulo.BuscaContasComConsentimento(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Statement query: the filter arrives in the POST body and the module's answer is passed
        /// through unchanged with status 200.
        /// </summary>
        [HttpPost]
        [Route("ConsultaExtrato")]
        [ProducesResponseType(200, Type = typeof(ConsultaExtratoResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaExtratoResponse> ConsultaExtrato(ConsultaExtratoStoneRequest requisicao)
        {
            try
            {
                return Ok(_modulo.ConsultaExtrato(requisicao));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Lookup source for operation types. It takes no input, and the whole list comes from the
        /// module.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroTipoOperacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixaStringCodigoModel))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixaStringCodigoModel> SelRegistroTipoOperacao()
        {
            try
            {
                return Ok(_modulo.SelRegistroTipoOperacao());
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Builds the statement PDF from rows the client posts instead of querying the module, so
        /// the document shows exactly the data the caller sent for accountId.
        /// </summary>
        [HttpPost]
        [Route("GeraPDFExtrato/{accountId}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraPDFExtrato([FromBody] List<PDFExtratoModel> dados, string accountId)
        {
            try
            {
                // A new generator is created for each request and discarded afterwards, so nothing
                // is shared between exports.
                var pdfExtrato = new StoneBankingExtratoPdf();

                var fileBytes = pdfExtrato.GeraRelatorioPDF(dados, accountId);
                
                // The name carries accountId from the route and the current UTC time, so repeated
                // exports of one account get different names.
                return File(fileBytes, "application/octet-stream", $"extrato-{accountId}-{DateTime.UtcNow}.pdf");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }

        }

        /// <summary>
        /// Spreadsheet export of statement rows. The body is bound as an untyped object array, and
        /// ExtratoExcel alone decides how each element is read.
        /// </summary>
        [HttpPost]
        [Route("GeraExcelExtrato")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GeraExcelExtrato([FromBody] object[] dados)
        {
            try
            {
                var fileBytes = _modulo.ExtratoExcel(dados);
                return File(fileBytes, "application/octet-stream", $"extrato-{DateTime.UtcNow}.xls");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        #endregion

        /// <summary>
        /// Prints a payment receipt. The download is named after Payload.Id, which is read only
        /// after the module has built the file.
        /// </summary>
        [HttpPost]
        [Route("ImprimeComprovante")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ImprimeComprovante(ImprimeComprovanteRequest Payload)
        {
            try
            {
                byte[] file = _modulo.ImprimeComprovante(Payload);
                return File(file, "application/octet-stream", $"{Payload.Id}.pdf");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
        #region PIX

        /// <summary>
        /// Fetches the stored PIX record for IdEntrada. This endpoint declares a 412 with a string
        /// body next to the usual 500.
        /// </summary>
        [HttpGet]
        [Route("ObtemRegistroFinPixStone/{IdEntrada}")]
        [ProducesResponseType(200, Type = typeof(FinPixStoneModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FinPixStoneModel> ObtemRegistroFinPixStone(string IdEntrada)
        {
            try
            {
                return Ok(_modulo.ObterRegistroFinPixStone(IdEntrada));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Creates a PIX payment from the pending-payment request and returns the module's creation
        /// response as JSON.
        /// </summary>
        [HttpPost]
        [Route("CriaPagamentoPixStone")]
        [ProducesResponseType(200, Type = typeof(CriaPagamentoPixStoneResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CriaPagamentoPixStoneResponse> CriaPagamentoPixStone(CriaPagamentoPendentePixStoneRequest Payload)
        {
            try
            {
                return Ok(_modulo.CriaPagamentoPixStone(Payload));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Looks up a PIX payment by the idPagamento route segment and returns the module's status
        /// response.
        /// </summary>
        [HttpGet]
        [Route("ConsultaPagamentoPix/{idPagamento}")]
        [ProducesResponseType(200, Type = typeof(ConsultaPagamentoOpenBankingResponse))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaPagamentoOpenBankingResponse> ConsultaPagamentoPix(string idPagamento)
        {
            try
            {
                return Ok(_modulo.ConsultaPagamentoPix(idPagamento));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        #endregion
    }
}
