/*
 * Exposes queries and inserts for PagamentoOnLine records, each passed straight to one module
 * instance created with the controller. Successful calls return the module's data, or a fixed
 * success text, with 200. Query errors answer 400 with the exception message. Insert errors answer
 * 400 with the list of messages Conexao builds for the exception.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento
{
    [Route("PagamentoOnLine")]
    [ApiController]
    public class PagamentoOnLineController : ControllerBase
    {
        private FatPagamentoOnlineModulo PagamentoOnLine = new FatPagamentoOnlineModulo();

        [AcceptVerbs("POST")]
        [Route("ConsultaPagamentosOnLine")]
        public ActionResult<PagamentoOnlineCapaModel> GetPagamentoOnLine(PagamentoOnLinePorSituacaoModel Pagamento)
        {
            try
            {
                // Although its name starts with Get, this action is bound to POST, so the filter
                // model arrives in the request body, and the module's list is returned as it is.
                List<ConsultaPagamentoOnlineCapaModel> response = PagamentoOnLine.GetConsutaPagamentoOnLineCapa(Pagamento);
                return Ok(response);
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ConsultaPagamentosOnLineEnvio/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<PagamentoOnlineCapaModel> GetPagamentoOnLineEnvios(int Empresa, int Revenda, int Contato)
        {
            try
            {
                // Example: GET PagamentoOnLine/ConsultaPagamentosOnLineEnvio/1/2/3 binds Empresa
                // 1, Revenda 2 and Contato 3.
                PagamentoOnlineEnvioModel[] response = PagamentoOnLine.GetListaPagamentoOnLineEnvio(Empresa, Revenda, Contato);
                return Ok(response);
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [AcceptVerbs("POST")]
        [Route("IncluirPagamentoOnLine")]
        public ActionResult<PagamentoOnlineCapaModel> Post(PagamentoOnlineCapaModel pagamentoOnline)
        {
            try
            {
                PagamentoOnLine.PostPagamentoOnLine(pagamentoOnline);
                // Fills the template with "Pagamento", giving "Pagamento inserido(a) com
                // sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Pagamento"));
            }
            catch (Exception e)
            {
                // Unlike the query actions, the body here is the list of user messages Conexao
                // derives from the exception, not ex.Message.
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, mensagem);
            }
        }

        /// <summary>
        /// Both insert actions are named Post, and their routes IncluirPagamentoOnLine and
        /// IncluirCancelamento, along with their parameter types, keep them apart.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("IncluirCancelamento")]
        public ActionResult<PagamentoOnlineEnvioModel> Post(PagamentoOnlineEnvioModel cancelamento)
        {
            try
            {
                PagamentoOnLine.PostCancelamento(cancelamento);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Cancelamento"));
            }
            catch (Exception e)
            {
                List<string> mensagem = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, mensagem);
            }
        }
    }
}
