/*
 * Serves workshop parameter endpoints under Oficina/Parametros. These are a bool check for a
 * client's vehicle entry note, the loading of the parameters screen, and selection searches for
 * price policies and default transaction types. The first two actions use the _Modulo field. The
 * two searches create OfiPoliticaPrecoModulo and FatTipoTransacaoModulo on every call. Every
 * action turns an exception into a response through ExceptionManager.RetornaMensagemDeErro, using
 * 500 when no status is set. Only ImprimeNFEntradaVeiculo writes request logs, and it does so on
 * both success and failure.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/Parametros")]
    [ApiController]
    public class OfiParametroController : MelveLinControllerBase<OfiParametroController>
    {
        /// <summary>
        /// This instance is created with the controller and is shared by ImprimeNFEntradaVeiculo
        /// and InicializaParametrosOficina.
        /// </summary>
        private readonly OfiParametroModulo _Modulo = new OfiParametroModulo();

        [HttpGet]
        [Route("ImprimeNFEntradaVeiculo/{Empresa}/{Revenda}/{Cliente}")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> ImprimeNFEntradaVeiculo(int Empresa, int Revenda, int Cliente)
        {
            try
            {
                // The route values are passed unchanged, with the fourth argument fixed to true.
                var result = _Modulo.ImprimeNFVeiculoOS(Empresa, Revenda, Cliente, true);
                // Logs the full request URL, the route values as text, and the bool result. For
                // example, Empresa 1, Revenda 2 and Cliente 30 are logged as "Empresa: 1 /
                // Revenda: 2 / Cliente: 30" with result "True".
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(),$"Empresa: {Empresa} / Revenda: {Revenda} / Cliente: {Cliente}",result.ToString(),"","log");
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // On failure, the same description is logged with ex.Message in place of the
                // result, so only the message and not the stack trace reaches the log. This
                // happens before the error response is returned.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(),$"Empresa: {Empresa} / Revenda: {Revenda} / Cliente: {Cliente}",$"{ex.Message}","","log");
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }
        [HttpGet]
        [Route("InicializaParametrosOficina/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InicializaTelaParametrosOficinaResult), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InicializaTelaParametrosOficinaResult> InicializaParametrosOficina(int empresa, int revenda)
        {
            try
            {
                // A new MobLicencaModulo is created for each request and passed into
                // InicializaParametrosOficina.
                var result = _Modulo.InicializaParametrosOficina(empresa, revenda, new MobLicencaModulo());
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }

        [HttpPost]
        [Route("SelregistroPoliticaPreco")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelregistroPoliticaPreco(OfiPoliticaPrecoSelRegistro filtro)
        {
            try
            {
                // The filter comes from the body and is searched with the fixed arguments 1 and
                // true.
                var result = new OfiPoliticaPrecoModulo().SelRegistroOfiPoliticaPreco(filtro, 1, true);
                return Ok(result);

            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }
        [HttpPost]
        [Route("SelregistroTransacaoPadrao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelregistroTransacaoPadraoOsInterna(BuscaSelRegistro filtro)
        {
            try
            {
                // The search is done by the Faturamento transaction-type module with the fixed
                // arguments 25 and false, under a route name that is shorter than the action name.
                var result = new FatTipoTransacaoModulo().SelRegistroTipoTransacao(filtro, 25, false);
                return Ok(result);

            }
            catch (Exception ex)
            {
                ObjectResult erroModel = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroModel.StatusCode ?? 500, erroModel.Value);
            }
        }
    }
}
