/*
 * Handles ISC surveys under PesquisaISC: fetching surveys for a filter, registering a survey from
 * a filter, and setting up the questionnaire for an empresa. Each action builds a fresh module per
 * call. Unlike the other CRM controllers, any exception becomes a 400 carrying only the exception
 * message.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM
{
    [Route("PesquisaISC")]
    [ApiController]
    public class PesquisaISCController : ControllerBase
    {
        [HttpPost]
        [Route("ObterPesquisa")]
        public ActionResult<List<PesquisaISCModel>> ObterPesquisa(ObterPesquisaISCModel filtro)
        {
            try
            {
                var modulo = new PesquisaISCModulo();
                return Ok(modulo.ObterPesquisa(filtro));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpPost]
        [Route("RegistraPesquisaISC")]
        public ActionResult<string> RegistraPesquisaISC(FiltroPesquisaISCModel pFiltro)
        {
            try { 
                var modulo = new PesquisaISCModulo();
                modulo.RegistraPesquisaISC(pFiltro);
                // Returns 200 with no body; the declared string result is never filled here.
                return Ok();
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }

        [HttpGet]
        [Route("CadastraQuestionario/{empresa}")]
        public ActionResult<string> CadastraQuestionario(int empresa)
        {
            try
            {
                // Uses CacQuestionarioModulo rather than PesquisaISCModulo, and answers an empty
                // 200 once CadastraQuestionario returns without throwing.
                var modulo = new CacQuestionarioModulo();
                modulo.CadastraQuestionario(empresa);
                return Ok();
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }
    }
}
