/*
 * Handles invoice returns: it looks up invoices that can be returned and generates the return
 * invoice. Both actions pass the request body to a single DevolucaoNFModulo held by the
 * controller.
 */
using MelveLin.Application.Faturamento.Devolucao;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Faturamento.Devolucao;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Net;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.Controllers.Faturamento.Devolucao
{
    public partial class DevolucaoNFController
    {
        /// <summary>
        /// Created with the controller instance, so both actions in a request share it.
        /// </summary>
        private readonly DevolucaoNFModulo devolucaoNFModulo = new DevolucaoNFModulo();

        [HttpPostBeltaro("ConsultaNotasFiscais")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        public ActionResult<List<DevolucaoDadosNFModel>> ConsultaNotasFiscais(DevolucaoNFModel request)
        {
            // No exception is caught here, so module failures leave the action unchanged. The 412
            // string response is only declared, not produced, in this code.
            return Ok(devolucaoNFModulo.ConsultaNotasFiscais(request));
        }

        [HttpPostBeltaro("GerarNotaFiscalDevolucao")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        public ActionResult<string> GerarNotaFiscalDevolucao(GeraDevolucaoDadosNFModel request)
        {
            // The returned string is sent back with status 200 as it is, so the caller has to read
            // its content to tell what happened.
            return Ok(devolucaoNFModulo.GerarNotaFiscalDevolucao(request));
        }
    }
}
