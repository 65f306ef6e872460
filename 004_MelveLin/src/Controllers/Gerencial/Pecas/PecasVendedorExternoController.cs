/*
 * Serves POST endpoints for an external-seller parts report: a summary query, an analytic query
 * for one seller, saving and loading default filters, and a department lookup. Every operation
 * goes through a single PecasVendedorExternoModulo, and report and filter calls pass the route
 * constant along. The summary maps exceptions through ExceptionManager to their status code,
 * defaulting to 500. The analytic and filter endpoints always answer 400 with a user-facing
 * message from Conexao, while the department lookup answers 400 with the raw exception message.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Gerencial.Modulos.Pecas;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Gerencial.Pecas
{
    [Route("ConsultaGerencial/Pecas/VendedorExterno")]
    [ApiController]
    public class PecasVendedorExternoController : ControllerBase
    {
        /// <summary>
        /// Handed to the module on every report and filter call; saving and loading filters rely on
        /// it staying identical.
        /// </summary>
        private const string rota = "ConsultaGerencial/Pecas/VendedorExterno";

        private PecasVendedorExternoModulo modulo = new PecasVendedorExternoModulo();

        [AcceptVerbs("POST")]
        [Route("")]
        [ProducesResponseType(200, Type = typeof(List<PecasVendedorExternoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecasVendedorExternoModel>> ConsultaPecasVendedorExterno(GerencialConsultaModel consultaGerencialConsulta)
        {
            try
            {
                return Ok(this.modulo.GetPecasVendedorExterno(consultaGerencialConsulta, PecasVendedorExternoController.rota));
            }
            catch (Exception ex)
            {
                var validacao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(validacao.StatusCode ?? 500, validacao.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("Analitico")]
        public ActionResult<List<PecasVendedorExternoAnaliticoModel>> ConsultaPecasVendedorExternoAnalitico(ConsultaGerencialPecasAnaliticoModel consultaGerencialConsulta)
        {
            try
            {
                // codigoVendedor comes from the same posted model yet is passed separately
                // alongside the whole model.
                return Ok(this.modulo.GetPecasVendedorExternoAnalitico(consultaGerencialConsulta,
                    consultaGerencialConsulta.codigoVendedor,
                    PecasVendedorExternoController.rota));
            }
            catch (Exception ex)
            {
                // The status is fixed at 400 whatever the exception; only the text comes from
                // RetornaMensagemUsuario.
                var validacao = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, validacao);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GravaFiltros")]
        public ActionResult<bool> GravaFiltrosPecasVendedorExterno(GravaFiltrosVendedorExterno filtro)
        {
            try
            {
                // Saving goes through the module rather than GerDefault directly; its boolean
                // result is returned as-is.
                return Ok(this.modulo.SaveFiltrosPecasVendedorExterno(filtro, rota));
            }
            catch (Exception ex)
            {
                var validacao = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, validacao);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObterFiltros")]
        public ActionResult<FiltrosPecasVendedorExterno> ObterFiltrosPecasVendedorExterno(GerencialFiltroPadraoModel filtro)
        {
            try
            {
                // Loads defaults using the same route value that GravaFiltros passes when saving.
                return Ok(this.modulo.GetFiltrosPecasVendedorExterno(filtro, rota));
            }
            catch (Exception ex)
            {
                var validacao = Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, validacao);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelecionarDepartamento")]
        public ActionResult<SelRegistro> SelecionarDepartamentoPecasVendedorExterno(GerDepartamento selReg)
        {
            try
            {
                // Failures here bypass Conexao and return the raw exception message.
                return Ok(this.modulo.SelecionarDepartamento(selReg));
            }
            catch (Exception ex)
            {
                return BadRequest(ex.Message);
            }
        }
    }
}
