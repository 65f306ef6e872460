/*
 * Handles the vehicle side of scheduling: picking a revenda, listing a client's vehicles, reading
 * a vehicle's workshop history, changing a ficha's owner, and checking and carrying out an
 * agendamento deletion. Every action builds its module on the spot and returns the result as 200
 * OK. The first four actions catch exceptions and answer with ExceptionManager's status code and
 * body, defaulting to 500. The two deletion actions have no catch and are routed through
 * HttpPostBeltaro with 412. Validation and deletion are separate requests.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.CRM.Modulo;

namespace MelveLin.Controllers.GestaoPosVendas
{
    /// <summary>
    /// Derives from MelveLinControllerBase with itself as the type argument, rather than from
    /// ControllerBase directly like the other controllers here.
    /// </summary>
    [ApiController]
    [Route("GestaoPosVendas/Agendamento/Veiculos")]
    public class OficinaAgendamentoVeiculosController : MelveLinControllerBase
    <OficinaAgendamentoVeiculosController>
    {
        /// <summary>Retorna o registro de revenda selecionado ou em questao</summary>
        /// <response code="200"> OK </response>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [Route("SelRegistroRevenda")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda(SelRegistroCentralAgendamentoRequest pFiltro)
        {
            try
            {
                // The second argument is fixed to false on this route; pFiltro is passed on as
                // received.
                return Ok(new GerRevendaModulo().SelRegistroCentralAgendamento(pFiltro, false));
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }

        /// <summary>Busca os veiculos do cliente</summary>
        /// <response code="200"> OK </response>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [Route("ObtemVeiculosGestaoPosVendas/{cliente}")]
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(List<VeiculoGestaoPosVendasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiculoGestaoPosVendasModel>> ObtemVeiculosGestaoPosVendas(int cliente)
        {
            try
            {
                // cliente is bound from the route as int; the module does the vehicle lookup, and
                // its list is returned unchanged.
                return Ok(new OfiFichaSeguimentoModulo().ObtemVeiculosGestaoPosVendas(cliente));
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }

        [Route("ObtemHistoricoVeiculo")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(BuscaHistoricoVeiculoOficinaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscaHistoricoVeiculoOficinaResult> ObtemHistoricoVeiculo(BuscaHistoricoVeiculoOficinaRequest model)
        {
            try
            {
                // A new OfiAtendimentoModulo is created per call, and the request body goes to
                // BuscaHistoricoVeiculoOficina untouched.
                return Ok(new OfiAtendimentoModulo().BuscaHistoricoVeiculoOficina(model));
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }

        /// <summary>Atualiza o proprietario da ficha</summary>
        /// <response code="200"> OK </response>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [Route("AtualizaProprietarioFicha")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(BuscaHistoricoVeiculoOficinaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaProprietarioFicha(AtualizaProprietarioFichaRequest request)
        {
            try
            {
                // Only Chassi, Empresa and Revenda are read from the request, and a new
                // CacParametroModulo is supplied to the module. The string it returns becomes the
                // response body.
                return Ok(new OfiAtendimentoModulo().AtualizaProprietarioFicha(request.Chassi, request.Empresa, request.Revenda, new CacParametroModulo()));
            }
            catch (Exception ex)
            {
                var r = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(r.StatusCode.GetValueOrDefault(500), r.Value);
            }
        }

        /// <summary>Valida a exclusão de agendamento</summary>
        /// <response code="500"> Se ocorrer um erro no servidor </response>
        [HttpPostBeltaro("ValidaExcluirAgendamento", 412)]
        public ActionResult<bool> ValidaExcluirAgendamento(ExcluirAgendamentoRequest request)
        {
            // There is no try/catch here, so exceptions leave the action without passing through
            // ExceptionManager. AtendimentoOficinaModulo is constructed with null as its only
            // argument.
            return Ok(new OfiAtendimentoModulo().ValidaExcluirAgendamento(request, new AtendimentoOficinaModulo(null)));
        }

        [HttpPostBeltaro("ExcluirAgendamento", 412)]
        public ActionResult<string> ExcluirAgendamento(ExcluirAgendamentoRequest request)
        {
            // Takes the same ExcluirAgendamentoRequest as the validation route but does not run
            // ValidaExcluirAgendamento first. The string from the module is returned as the 200
            // body.
            return Ok(new OfiAtendimentoModulo().ExcluirAgendamento(request, new AtendimentoOficinaModulo(null)));
        }
    }
}
