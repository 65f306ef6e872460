/*
 * Exposes HTTP endpoints under Financeiro/IndiceFinanceiro that list, read, create, update and
 * delete financial index records for an Empresa, and list indexers for an Empresa and Revenda.
 * Each action passes its route or body values straight to one FinIndiceFinanceiroModulo and wraps
 * the result in a 200 response. All actions share one error path: the exception goes to
 * ExceptionManager.RetornaMensagemDeErro, whose StatusCode and Value become the response.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;
using System.Data.SqlClient;
using MelveLin.Utils;
using System;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http.Features;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("Financeiro/IndiceFinanceiro")]
    [ApiController]
    public class FinIndiceFinanceiroController: ControllerBase
    {
        private const string rota = "Financeiro/IndiceFinanceiro";
        /// <summary>
        /// The module is created with the controller, and ASP.NET Core builds a new controller for
        /// each request by default, so requests do not share this instance.
        /// </summary>
        private readonly FinIndiceFinanceiroModulo modulo = new FinIndiceFinanceiroModulo();

        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<FinIndiceFinanceiroModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<FinIndiceFinanceiroModel>> ListaRegistrosFinIndiceFinanceiro(int Empresa)
        {
            try
            {
                // Lists the records for the given Empresa; the module's last argument is passed as
                // null here, as in every module call in this controller.
                return Ok(modulo.ObterListaFinIndiceFinanceiro(Empresa, null));
            }
            catch (Exception ex)
            {
                // The ProducesResponseType attributes above only describe outcomes for API
                // documentation; the status code and body actually sent come from this mapping.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the mapping gives no status code, the null-coalescing fallback answers 500,
                // so a caught exception never ends in a 200.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// This route sets its verb with HttpGet and takes two path segments; for example, GET
        /// Financeiro/IndiceFinanceiro/ObterListaIndexador/1/5 passes Empresa 1 and Revenda 5.
        /// </summary>
        [HttpGet("ObterListaIndexador/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ObterIndexadorMarcaRS>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<ObterIndexadorMarcaRS>> ObterListaRevendasOrigem(int Empresa, int Revenda)
        {
            try
            {
                List<ObterIndexadorMarcaRS> lista = modulo.ObterListaRevendas(Empresa, Revenda);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Reading one record uses POST, so the identifying fields arrive as a
        /// FinIndiceFinanceiroBaseModel in the request body rather than in the path.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(FinIndiceFinanceiroModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<FinIndiceFinanceiroModel> ObtemRegistroFinIndiceFinanceiro(FinIndiceFinanceiroBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroFinIndiceFinanceiro(Identificador, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroFinIndiceFinanceiro(FinIndiceFinanceiroModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroFinIndiceFinanceiro(Registro, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroFinIndiceFinanceiro(FinIndiceFinanceiroEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body has two parts: IdentificadorRegistro selects the existing record
                // and NovosDadosRegistro holds the values to write. They are passed to the module
                // with the new data first.
                return Ok(modulo.AlteraRegistroFinIndiceFinanceiro(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Indice}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroFinIndiceFinanceiro(int Empresa, int Indice)
        {
            try
            {
                // Deletion is keyed by Empresa and Indice from the path; for example, DELETE
                // .../ExcluiRegistro/1/20 targets index 20 of Empresa 1. The module's string
                // result is returned as is.
                return Ok(modulo.ExcluiRegistroFinIndiceFinanceiro(Empresa, Indice, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
