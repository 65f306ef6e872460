/*
 * Exposes HTTP endpoints for reading, inserting, changing and deleting objetivo records, and for
 * looking up vendedores, time de venda and gerente lists. Each action hands its request data
 * straight to one FaaFatObjetivoGasModulo instance and returns either that module's result or a
 * fixed confirmation text. Most write and search routes come in pairs: one takes FatObjetivoGas
 * types and the other takes Vw types. No action checks input itself, so problems surface as
 * exceptions from the module, and the same catch block in each action turns them into a status
 * code and body.
 */
using MelveLin.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Cors;


namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// All action routes below are relative to this prefix. For example, SelRegistroGerente is
    /// reached at Faa/Indicadores/Objetivos/SelRegistroGerente.
    /// </summary>
    [Route("Faa/Indicadores/Objetivos")]
    [ApiController]
    public class FaaFatObjetivoGasController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller. ASP.NET Core builds a new controller for each
        /// request by default, so any instance state in this module does not outlive the request.
        /// </summary>
        private readonly FaaFatObjetivoGasModulo Modulo = new FaaFatObjetivoGasModulo();

        /// <summary>
        /// empresa and revenda come from the path and pFiltro from the body. gerente and timeVenda
        /// are not in the route template, so they bind from the query string; an omitted gerente
        /// reaches the module as null.
        /// </summary>
        [HttpPost, Route("SelRegistroBuscaVendedores/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroBuscaVendedores(FaaFatObjetivoGasModulo pFiltro, int empresa, int revenda, int? gerente, string timeVenda)
        {
            try
            {
                // The second argument is true here and in SelRegistroTimeVenda but false in
                // SelRegistroGerente; what it changes is decided inside the module.
                return Ok(this.Modulo.SelRegistroBuscaVendedores(pFiltro, true, empresa, revenda, gerente, timeVenda));
            }
            catch (Exception ex)
            {
                // Converts any exception thrown by the module into a status code and a value. The
                // attributes above document 412 with a text body and 500 with
                // BeltaroExceptionModel as the expected error outcomes.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the converter gives no status code, the response falls back to 500 with the
                // converter's value as body.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost, Route("SelRegistroTimeVenda/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTimeVenda(FaaFatObjetivoGasModulo pFiltro, int empresa, int revenda)
        {
            try
            {
                return Ok(this.Modulo.SelRegistroTimeVenda(pFiltro, true, empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// This route takes only a body filter, with no empresa or revenda path segments unlike the
        /// two routes above.
        /// </summary>
        [HttpPost, Route("SelRegistroGerente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerente(FaaFatObjetivoGasModulo pFiltro)
        {
            try
            {
                return Ok(this.Modulo.SelRegistroGerente(pFiltro, false));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Accepts a single VwbObjetivoRseBase, whereas InserirObjetivo takes a list of
        /// FatObjetivoGasBase.
        /// </summary>
        [HttpPost, Route("InserirObjetivoVw")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirObjetivoVw(VwbObjetivoRseBase dadosVw)
        {
            try
            {
                this.Modulo.PostObjetivoVw(dadosVw);
                // The reply is the fixed text "Objetivo inserido(a) com sucesso!". It is reached
                // only if PostObjetivoVw returned without throwing, and it carries no key of the
                // inserted record.
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Objetivo"));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        [HttpPost, Route("InserirObjetivo")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirObjetivo(List<FatObjetivoGasBase> dadosOrigem)
        {
            try
            {
                // The whole list is passed to the module in one call. Whether rows already written
                // stay in place after a later failure depends on PostObjetivo.
                this.Modulo.PostObjetivo(dadosOrigem);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Objetivo"));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        [HttpPost, Route("PesquisaVendedorVw")]
        [ProducesResponseType(200, Type = typeof(VwbObjetivoRse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VwbObjetivoRse>> PesquisaVendedorVw(PesquisaVw dadosOrigem)
        {
            try
            {
                // The module's list is returned as the 200 body, so an empty result is still a 200
                // with an empty list.
                return Ok(this.Modulo.PesquisaVendedorVw(dadosOrigem));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        [HttpPost, Route("PesquisaVendedor")]
        [ProducesResponseType(200, Type = typeof(FatObjetivoGasNomeVendedor))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatObjetivoGasNomeVendedor>> PesquisaVendedor(Pesquisa dadosOrigem)
        {
            try
            {
                // Same pattern as PesquisaVendedorVw, but it takes a Pesquisa filter and yields
                // FatObjetivoGasNomeVendedor items.
                return Ok(this.Modulo.PesquisaVendedor(dadosOrigem));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Uses PUT with the complete FatObjetivoGas record in the body; PutObjetivo decides which
        /// record it matches.
        /// </summary>
        [HttpPut, Route("AlterarObjetivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarObjetivo(FatObjetivoGas dadosOrigem)
        {
            try
            {
                this.Modulo.PutObjetivo(dadosOrigem);
                return Ok(String.Format("{0} alterado com sucesso!", "Objetivo"));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        [HttpPut, Route("AlterarObjetivoVw")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarObjetivoVw(VwbObjetivoRse dadosOrigem)
        {
            try
            {
                this.Modulo.PutObjetivoVw(dadosOrigem);
                return Ok(String.Format("{0} alterado com sucesso!", "Objetivo"));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Deletion is mapped to POST, so the record identifying what to remove travels in the
        /// body. The reply says "Objetivo excluído(s) com sucesso!" no matter how many rows the
        /// module removed.
        /// </summary>
        [HttpPost, Route("DeletarObjetivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarObjetivo(FatObjetivoGas dadosOrigem)
        {
            try
            {
                this.Modulo.DeleteObjetivo(dadosOrigem);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Objetivo"));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Same pattern as DeletarObjetivo, but it works on a VwbObjetivoRse and calls
        /// DeleteObjetivoVw.
        /// </summary>
        [HttpPost, Route("DeletarObjetivoVw")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarObjetivoVw(VwbObjetivoRse dadosOrigem)
        {
            try
            {
                this.Modulo.DeleteObjetivoVw(dadosOrigem);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Objetivo"));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
