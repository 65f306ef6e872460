/*
 * Serves the periodic-record screen for a vehicle identified by its chassis. It lists the periodic
 * records, changes their situation or nota, records an escolha about earlier pending reviews,
 * links and unlinks contacts, looks up service orders, reads the parameters for calculating
 * current mileage, saves the first sale date and updates mileage. Two module instances are kept as
 * fields, one for periodic records and one for the follow-up record, and each action uses one of
 * them. The service-order lookup is the exception and builds its own module per call. Results come
 * back with 200, and any exception is converted by the error mapper into the status and body it
 * reports.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.GestaoPosVendas
{
    [Route("GestaoPosVendas/Agendamento/CicloDeVida")]
    [ApiController]
    public class OficinaAgendamentoCicloDeVidaController : ControllerBase
    {
        /// <summary>
        /// Backs the periodic-record actions: listing, situation and nota changes, the
        /// pending-review escolha and contact linking.
        /// </summary>
        private readonly OfiFichaPeriodicosModulo modulo = new();
        /// <summary>
        /// Backs the mileage parameters, the first sale date and the mileage update. The same
        /// module type serves the AtualizarKM controller.
        /// </summary>
        private readonly OfiFichaSeguimentoModulo moduloOfiFichaSeguimento = new();

        [HttpGet]
        [Route("BuscaCicloDeVida/{chassi}")]
        [ProducesResponseType(200, Type = typeof(BuscaPeriodicosResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscaPeriodicosResult> BuscaCicloDeVida(string chassi, DateTime? dataProcessamento = null)
        {
            try
            {
                return Ok(modulo.BuscaPeriodicos(chassi, dataProcessamento));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPut]
        [Route("AlteraSituacaoPeriodico/{situacao}")]
        [ProducesResponseType(200, Type = typeof(AlteraSituacaoPeriodicoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AlteraSituacaoPeriodicoResult> AlteraSituacaoPeriodico(AlteraSituacaoPeriodico model, char situacao)
        {
            try
            {
                return Ok(modulo.AlteraSituacaoPeriodico(model, situacao));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("OkRevisoesPendentes/{escolha}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> VerificaRevisoesAnteriores(AlteraSituacaoPeriodico model, int escolha)
        {
            try
            {
                // The module returns nothing here. Success is shown only by reaching the fixed
                // text, so any failure has to surface as an exception to reach the catch.
                modulo.VerificaRevisoesAnteriores(model, escolha);
                return Ok("Escolha tomada com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPut]
        [Route("AlteraNotaPeriodico/{nota}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraNotaPeriodico(AlteraSituacaoPeriodico model, char nota)
        {
            try
            {
                modulo.AlteraNota(model, nota);
                return Ok("Nota alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroOrdemServicoChassi")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOrdemServicoChassi(SelRegistroOrdemServicoChassiModel pFiltro)
        {
            try
            {
                // A fresh OfiOrdemServicoModulo is built for this call and is not shared with the
                // other actions.
                return Ok(new OfiOrdemServicoModulo().SelRegistroOrdemServicoChassi(pFiltro));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("MenuVincularContatoClick")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> MenuVincularContatoClick(MenuVincularContatoClickRequest model)
        {
            try
            {
                // Returns the fixed text once the module returns without throwing. Rejections from
                // the module reach the caller through the error mapper.
                modulo.MenuVincularContatoClick(model);
                return Ok("Vinculado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPut]
        [Route("MenuDesvincularContatoClick")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> MenuDesvincularContatoClick(MenuDesvincularContatoClickRequest model)
        {
            try
            {
                // Mirrors the link action, with a different request type and verb.
                modulo.MenuDesvincularContatoClick(model);
                return Ok("Desvinculado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpGet]
        [Route("ParametrosCalcularKmAtual/{empresa}/{revenda}/{chassi}")]
        [ProducesResponseType(200, Type = typeof(ParametrosCalcularKmAtualResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ParametrosCalcularKmAtualResult> ParametrosCalcularKmAtual(int empresa, int revenda, string chassi)
        {
            try
            {
                return Ok(moduloOfiFichaSeguimento.ParametrosCalcularKmAtual(empresa, revenda, chassi));
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("SalvaDtaPrimeiraVenda")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvaDtaPrimeiraVenda(SalvaDtaPrimeiraVendaRequest model)
        {
            try
            {
                // The module's outcome is not returned. The caller gets only the confirmation text
                // or the mapped error.
                moduloOfiFichaSeguimento.SalvaDtaPrimeiraVenda(model);
                return Ok("Data primeira venda inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }

        [HttpPut]
        [Route("AtualizaKM")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaKM(AtualizarKMRequest model)
        {
            try
            {
                // Same call and flag as the AtualizarKM controller's action. Only the route and
                // the confirmation text differ.
                moduloOfiFichaSeguimento.AtualizaKM(model, true);
                return Ok("Atualização Efetuada com Sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult mensagemErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapper supplies no status code the reply falls back to 500 and still
                // carries the mapper's body.
                return StatusCode(mensagemErro.StatusCode.GetValueOrDefault(500), mensagemErro.Value);
            }
        }
    }
}
