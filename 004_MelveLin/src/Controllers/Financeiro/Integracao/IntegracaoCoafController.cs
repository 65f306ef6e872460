/*
 * Exposes four endpoints under api/IntegracaoCoaf/ that each build a new module object, call one
 * selection method and return its result with status 200. Each action catches any exception and
 * passes it to ExceptionManager.RetornaMensagemDeErro, which turns it into an ObjectResult. The
 * actions share no state, so they can be called in any order.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.Integracao.Coaf.Comunicacao.Envio;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Integracao
{
    [Route("api/[controller]")]
    [ApiController]
    public partial class IntegracaoCoafController : ControllerBase
    {
        /// <summary>
        /// Takes its filter from the POST body, because ApiController infers body binding for
        /// complex parameters.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroCoafLoteCancelamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCoafLoteCancelamento(SelRegistroCoafLoteCancelamentoModulo filtro)
        {
            try
            {
                // The filter goes to a new module instance rather than having its own method
                // called, so only values read from the filter affect the result.
                return Ok(new SelRegistroCoafLoteCancelamentoModulo().SelRegistroCoafLoteCancelamento(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status code becomes 500, so a failure never returns an empty status, and
                // the manager's payload is sent as the body.
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        /// <summary>
        /// This is the only action without a filter; it answers GET at
        /// api/IntegracaoCoaf/SelRegistroLotesCoaf.
        /// </summary>
        [HttpGet]
        [Route("SelRegistroLotesCoaf")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroLotesCoaf()
        {
            try
            {
                return Ok(new SelRegistroLotesCoaf().SelRegistroCoafLotes());
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroCoafTipoEnvolvido")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCoafTipoEnvolvido(SelRegistroCoafTipoEnvolvido filtro)
        {
            try
            {
                // Same pattern as the cancellation lookup: a new instance receives the bound
                // filter.
                return Ok(new SelRegistroCoafTipoEnvolvido().SelecionaCoafTipoEnvolvido(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        /// <summary>
        /// The route name differs from the method name, so clients call SelecionaRevenda.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelecionaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevenda(GerRevendaModulo pFiltro)
        {
            try
            {
                // The fixed arguments 15 and false are the same on every request; only pFiltro
                // changes the result.
                return Ok(new GerRevendaModulo().SelRegistroGerRevenda(pFiltro, 15, false));
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }
    }
}
