/*
 * Handles POST endpoints that replace the mechanics linked to a budget and that look up mechanics
 * for selection. It derives directly from ControllerBase and handles its own errors. Each action
 * catches any exception, converts it with ExceptionManager.RetornaMensagemDeErro and returns that
 * status code, or 500 when none is set. Atualiza also writes a request log entry holding the
 * display URL and the comma-joined mechanic ids, both on success and on failure.
 */
using System;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Oficina.Orcamento
{
    [Route("Oficina/Orcamento/Mecanico"), ApiController]
    public class OfiOrcamentoMecanicoController : ControllerBase
    {
        /// <summary>
        /// Budget-to-mechanic links and the mechanic lookup use separate modules, each created once
        /// per controller instance.
        /// </summary>
        private readonly OfiOrcamentoMecanicoModulo modulo = new OfiOrcamentoMecanicoModulo();
        private readonly OfiMecanicoModulo moduloMecanico = new OfiMecanicoModulo();

        /// <summary>
        /// INSERT ou DELETE da lista de técnicos em um determinado orcamento
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Contato"></param>
        /// <param name="Orcamento"></param>
        /// <response code="200">Serviço rodado com sucesso</response>
        /// <response code="500">Erro</response>
        [AcceptVerbs("POST"), Route("Atualiza/{Empresa}/{Revenda}/{Contato}/{Orcamento}")]
        [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<bool> Atualiza(int Empresa, int Revenda, long Contato, int Orcamento, int[] Mecanicos)
        {
            try
            {
                // The success log below runs only after this call returns, so a failed update is
                // logged once, by the catch block, and never also as a success.
                modulo.AtualizaListaMecanico(Empresa, Revenda, Contato, Orcamento, Mecanicos);
                // gravar log
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), string.Join(',', Mecanicos), null, "", "log", false);
                return Ok(true);
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Same log call as on success, except that the third argument carries e.Message
                // where the success path passes null.
                FENLEMEXUtils.GravaLogRequest(Request.GetDisplayUrl(), string.Join(',', Mecanicos), e.Message, "", "log", false);
                // StatusCode on the converted error is nullable, and an unset value becomes 500,
                // which matches the documented 500 response; retorno.Value becomes the response
                // body.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Pesquisa os mecanicos 
        /// </summary>
        /// <param name="pFiltro"></param> 
        /// <response code="200">Serviço rodado com sucesso</response>
        /// <response code="500">Erro</response>
        [AcceptVerbs("POST"), Route("SelRegistroOfiMecanico/")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SelRegistro> SelRegistroOfiMecanico(SelRegistroOfiMecanico pFiltro)
        {
            try
            {
                var retorno = moduloMecanico.SelRegistroOfiMecanico(pFiltro);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                // Unlike Atualiza, a failed lookup is not logged; it is only converted into a
                // status code and body.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
