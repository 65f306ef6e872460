/*
 * Exposes HTTP endpoints under the Oficina/Garantia/PecaDefeituosa route, and almost every action
 * simply hands its input to one OfiPecaDefeituosaApplicationModulo instance held by the
 * controller. When the call succeeds, the action returns 200 with the module's result, a fixed
 * confirmation text, or no body. When it throws, the exception is passed to
 * ExceptionManager.RetornaMensagemDeErro, which picks the status code and body; if it gives no
 * status, 500 is used. The only GET action is ObterInputVisiveis, which reads its two values from
 * the URL; every other action is a POST that takes one request model. The controller holds no
 * logic or state beyond the module field.
 */
using MelveLin.Application.Oficina.Modulo.Garantia;
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.DTO.Models.Fabrica.ObreBex;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina.Garantia
{
    /// <summary>
    /// Each action's own Route is appended to this prefix, so a call looks like POST
    /// Oficina/Garantia/PecaDefeituosa/SalvarSgGwm. Because of [ApiController], complex parameters
    /// are read from the request body, and a model that fails binding or validation gets an
    /// automatic 400 before the action body runs.
    /// </summary>
    [Route("Oficina/Garantia/PecaDefeituosa")]
    [ApiController]
    public class PecaDefeituosaController : ControllerBase
    {
        /// <summary>
        /// Created by a field initializer, so each controller instance builds its own module.
        /// ASP.NET Core creates a new controller for each request by default, so a module instance
        /// is not shared across requests. Every action in this class except
        /// SelRegistroRetornaSolicitacaoHd goes through this field.
        /// </summary>
        private readonly OfiPecaDefeituosaApplicationModulo ofiPecaDefeituosaApplicationModulo = new OfiPecaDefeituosaApplicationModulo();

        /// <summary>
        /// Obter Campos Visiveis
        /// </summary>
        /// <returns>
        /// </returns>
        [AcceptVerbs("GET")]
        [Route("ObterInputVisiveis/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(ObterInputVisiveisResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterInputVisiveis(int empresa, int revenda)
        {
            try
            {
                // Only Empresa and Revenda are set on the base model, and both come from the route
                // segments. For example, GET .../ObterInputVisiveis/1/3 gives Empresa = 1 and
                // Revenda = 3. A segment that is not an integer fails binding, and the
                // ApiController filter answers 400 before this line is reached.
                var response = ofiPecaDefeituosaApplicationModulo.ObterInputVisiveis(new PecaDefeituosaBaseModel() { Empresa = empresa, Revenda = revenda });
                return Ok(response);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns any exception thrown inside the try into a result
                // object. Its StatusCode is nullable and its Value becomes the response body.
                // Every action in this controller ends with this same two-line mapping.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the exception manager supplies a status, that status is used as is. For
                // example, a result with StatusCode 412 gives a 412 response whose body is
                // retorno.Value, while a null StatusCode gives 500. The 412 that many actions
                // declare can only arise from this path.
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }

        }

        /// <summary>
        /// Obter Campos Visiveis de Incluir do Modal
        /// </summary>
        /// <returns>
        /// </returns>
        [AcceptVerbs("POST")]
        [Route("ObterInputVisiveisIncluirModal")]
        [ProducesResponseType(typeof(ObterInputVisiveisResponseIncluirModalModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterInputVisiveisIncluirModal(ObterInputVisiveisResquestIncluirModalModel pFiltro)
        {
            try
            {
                // pFiltro is bound from the JSON body as a whole and passed on unchanged, so any
                // check on its fields belongs to the module. The response is written as 200
                // exactly as the module returns it.
                var response = ofiPecaDefeituosaApplicationModulo.ObterInputVisiveisIncluirModal(pFiltro);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Unlike the actions below, this one declares no 412 response type. Even so, the
                // fallback expression still returns whatever status the exception manager reports.
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }

        }

        /// <summary>
        /// Obter Campos Visiveis da Modal de Ler SG GWM
        /// </summary>
        /// <returns>
        /// </returns>
        [AcceptVerbs("POST")]
        [Route("ObterInputVisiveisLerSggwmModal")]
        [ProducesResponseType(typeof(ObterInputVisiveisLerSggwmModalResponseModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterInputVisiveisLerSggwmModal(ObterInputVisiveisLerSggwmModalRequestModel pFiltro)
        {
            try
            {
                // The request model goes straight to the module's method of the same name. Its
                // return value becomes the 200 body, and the documented type is
                // ObterInputVisiveisLerSggwmModalResponseModel.
                var response = ofiPecaDefeituosaApplicationModulo.ObterInputVisiveisLerSggwmModal(pFiltro);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A 412 from here is documented as a plain string body. The 500 case is documented
                // as a BeltaroExceptionModel.
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }

        }

        /// <summary>
        /// Obter Campos Visiveis da Modal de inserir dados da Nota Fiscal
        /// </summary>
        /// <returns>
        /// </returns>
        [AcceptVerbsAttribute("POST")]
        [Route("ObterInputVisiveisNotaFiscalModal")]
        [ProducesResponseType(typeof(ObterInputVisiveisNotaFiscalModalResponseModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterInputVisiveisNotaFiscalModal(ObterInputVisiveisNotaFiscalModalRequestModel pFiltro)
        {
            try
            {
                // Works like the other ObterInputVisiveis actions, this time for the invoice
                // modal. The model is forwarded as received, and the result is returned as is.
                var response = ofiPecaDefeituosaApplicationModulo.ObterInputVisiveisNotaFiscalModal(pFiltro);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }

        }

        /// <summary>
        /// Generica: Obter Registro Peça Defeituosa
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroPecaDefeito")]
        [ProducesResponseType(typeof(MelveLin.Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SelRegistroPecaDefeito(SelRegistroDefeitoRequestModel pFiltro)
        {
            try
            {
                // The second argument is false here, as it is in the other two Generica selectors
                // (SelRegistroPecaFornecedor and SelRegistroTipoGarantia). The Lookup actions
                // further down pass true instead. The documented 200 body is a
                // CNPComponentes.SelRegistro.
                var response = ofiPecaDefeituosaApplicationModulo.SelRegistroPecaDefeito(pFiltro, false);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Generica: Obter Registro Peça Fornecedor
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroPecaFornecedor")]
        [ProducesResponseType(typeof(MelveLin.Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SelRegistroPecaFornecedor(SelRegistroPecaFornecedorRequestModel pFiltro)
        {
            try
            {
                // Same call shape as SelRegistroPecaDefeito: the request model plus false, with
                // the SelRegistro result returned as 200.
                var response = ofiPecaDefeituosaApplicationModulo.SelRegistroPecaFornecedor(pFiltro, false);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Generica: Obter Registro Tipo Garantia
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroTipoGarantia")]
        [ProducesResponseType(typeof(MelveLin.Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SelRegistroTipoGarantia(SelRegistroTipoGarantiaRequestModel pFiltro)
        {
            try
            {
                // Again the model plus false. All three Generica actions differ only in the
                // request model type and the module method they call.
                var response = ofiPecaDefeituosaApplicationModulo.SelRegistroTipoGarantia(pFiltro, false);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Lookup: Buscar Registros de Transações
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroRetornaTransacao")]
        [ProducesResponseType(typeof(MelveLin.Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SelRegistroRetornaTransacao(SelRegistroRetornaTransacaoRequestModel pFiltro)
        {
            try
            {
                // The flag is true in the three Lookup actions: RetornaTransacao, RetornaSCLinha
                // and RetornaSolicitacaoHd. In the Generica ones above it is false.
                var response = ofiPecaDefeituosaApplicationModulo.SelRegistroRetornaTransacao(pFiltro, true);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }

        }

        /// <summary>
        /// Lookup: Buscar Registros de Solicitações de Compras
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroRetornaSCLinha")]
        [ProducesResponseType(typeof(MelveLin.Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SelRegistroRetornaSCLinha(SelRegistroRetornaSCLinhaRequestModel pFiltro)
        {
            try
            {
                // Passes the model with true, like the other Lookup actions, and returns the
                // module's SelRegistro as 200.
                var response = ofiPecaDefeituosaApplicationModulo.SelRegistroRetornaSCLinha(pFiltro, true);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }

        }

        /// <summary>
        /// Lookup: Buscar Registros de Solicitações HD
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroRetornaSolicitacaoHd")]
        [ProducesResponseType(typeof(MelveLin.Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SelRegistroRetornaSolicitacaoHd(SelRegistroRetornaSolicitacaoHdRequestModel pFiltro)
        {
            try
            {
                // This call goes through the class name instead of the instance field, so it uses
                // a static member of OfiPecaDefeituosaApplicationModulo. Any state held by the
                // controller's module instance is not involved here.
                var response = OfiPecaDefeituosaApplicationModulo.SelRegistroRetornaSolicitacaoHd(pFiltro, true);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }

        }

        /// <summary>
        /// /// Obter Registro Peça Defeituosa
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("ObterRegistroPecaDefeituosa")]
        [ProducesResponseType(typeof(OfiPecaDefeituosaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterRegistroOfiPecaDefeituosa(ObterRegistroOfiPecaDefeituosaRequestModel pFiltro)
        {
            try
            {
                // The URL segment is ObterRegistroPecaDefeituosa, which differs from the C# method
                // name ObterRegistroOfiPecaDefeituosa. Clients must use the Route value. The
                // documented 200 body is an OfiPecaDefeituosaModel.
                var response = ofiPecaDefeituosaApplicationModulo.ObterRegistroOfiPecaDefeituosa(pFiltro);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }

        }

        /// <summary>
        /// Returns the module's list of GWM SG requests, documented as
        /// List&lt;ObterListaGwmSgSolicitacaoResponseModel&gt;. The filter model is passed on as
        /// received.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("ObterListaRegistrosGwm")]
        [ProducesResponseType(typeof(List<ObterListaGwmSgSolicitacaoResponseModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterListaRegistrosGwm(ObterListaGwmSgSolicitacaoRequestModel pFiltro)
        {
            try
            {
                // The result goes into the response unchanged. If the module returns an empty
                // list, the client gets a 200 with an empty list rather than an error.
                var item = ofiPecaDefeituosaApplicationModulo.ObterListaRegistrosGwm(pFiltro);
                return Ok(item);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Mirrors ObterListaRegistrosGwm, but uses the GMC request and response models and the
        /// module's ObterListaRegistrosGmc method.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("ObterListaRegistrosGmc")]
        [ProducesResponseType(typeof(List<ObterListaGmcSgSolicitacaoResponseModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterListaRegistrosGmc(ObterListaGmcSgSolicitacaoRequestModel pFiltro)
        {
            try
            {
                var item = ofiPecaDefeituosaApplicationModulo.ObterListaRegistrosGmc(pFiltro);
                return Ok(item);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Salvar registro de Peça Defeituosa
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [Route("SalvarPecaDefeituosa")]
        public ActionResult SalvarPecaDefeituosa(SalvarPecaDefeituosaRequestModel pFiltro)
        {
            try
            {
                // The module's return value, documented as a string, is sent back as the 200 body.
                // A failed save reaches the client only through the exception mapping below.
                var item = ofiPecaDefeituosaApplicationModulo.SalvarPecaDefeituosa(pFiltro);
                return Ok(item);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Excluir uma peça defeituosa
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [Route("ExcluirPecaDefeituosa")]
        public ActionResult ExcluirPecaDefeituosa(ExcluirPecaDefeituosaRequestModel pFiltro)
        {
            try
            {
                // Deletion is a POST whose filter model carries the key, not a DELETE verb. The
                // module's return value is sent as the 200 body.
                var item = ofiPecaDefeituosaApplicationModulo.ExcluirPecaDefeituosa(pFiltro);
                return Ok(item);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// /// Obter Registro da Lista de Peça Defeituosa
        /// </summary>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("ObtemListaOfiPecaDefeituosa")]
        [ProducesResponseType(typeof(List<ObterRegistrosListaPecaDefeituosaResponseModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObtemListaOfiPecaDefeituosa(ObterRegistrosListaPecaDefeituosaRequestModel pFiltro)
        {
            try
            {
                // The route and action are named ObtemListaOfiPecaDefeituosa, but the module
                // method called is ObterRegistrosListaPecaDefeituosa. The documented body is a
                // list of ObterRegistrosListaPecaDefeituosaResponseModel.
                var response = ofiPecaDefeituosaApplicationModulo.ObterRegistrosListaPecaDefeituosa(pFiltro);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }

        }

        /// <summary>
        /// Obter Dados do Modal de Ordem de Serviço
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(typeof(ObterDadosOrdemServicoResponseModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [Route("ObterDadosOrdemServico")]
        public ActionResult ObterDadosOrdemServico(ObterDadosOrdemServicoRequestModel pFiltro)
        {
            try
            {
                // Passes the filter to the module and returns ObterDadosOrdemServicoResponseModel
                // for the service-order modal. SalvarClienteContatoModal further down saves
                // contact data for that same modal.
                var item = ofiPecaDefeituosaApplicationModulo.ObterDadosOrdemServico(pFiltro);
                return Ok(item);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// The GMC SG record is documented as a List&lt;ObterRegistroSgGmcResponseModel&gt;. The
        /// GWM counterpart below is documented as a single ObterRegistroSgGwmResponseModel, so
        /// clients must expect different shapes from these two routes.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("ObterRegistroSgGmc")]
        [ProducesResponseType(typeof(List<ObterRegistroSgGmcResponseModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterRegistroSgGmc(ObterRegistroSgGmcRequestModel pFiltro)
        {
            try
            {
                var item = ofiPecaDefeituosaApplicationModulo.ObterRegistroSgGmc(pFiltro);
                return Ok(item);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Same forwarding pattern as ObterRegistroSgGmc, but it returns the single object the
        /// module produces.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("ObterRegistroSgGwm")]
        [ProducesResponseType(typeof(ObterRegistroSgGwmResponseModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult ObterRegistroSgGwm(ObterRegistroSgGwmRequestModel pFiltro)
        {
            try
            {
                var item = ofiPecaDefeituosaApplicationModulo.ObterRegistroSgGwm(pFiltro);
                return Ok(item);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Salvar registro do item do espelho da peça defeituosa
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(typeof(void), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [Route("SalvarPecaDefeituosaEspelhoItem")]
        public ActionResult SalvarPecaDefeituosaEspelhoItem(SalvarPecaDefeituosaEspelhoItemRequestModel pFiltro)
        {
            try
            {
                // The module method returns nothing that is used here. Success means only that it
                // did not throw.
                ofiPecaDefeituosaApplicationModulo.SalvarPecaDefeituosaEspelhoItem(pFiltro);
                // Ok() with no argument sends 200 with an empty body, which matches the
                // ProducesResponseType of void.
                return Ok();
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Salvar SG GMC
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [Route("SalvarSgGmc")]
        public ActionResult SalvarSgGmc(SalvarLerSgGmcRequestModel pFiltro)
        {
            try
            {
                // The module's SalvarSgGmc result is not read. The fixed text on the next line is
                // sent only when the call completes without an exception.
                ofiPecaDefeituosaApplicationModulo.SalvarSgGmc(pFiltro);
                // The confirmation string is a constant, so it carries no identifier or data from
                // the saved record.
                return Ok("Registro gravado com sucesso");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Salvar SG GWM
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [Route("SalvarSgGwm")]
        public ActionResult SalvarSgGwm(SalvarSgGwmRequestModel pFiltro)
        {
            try
            {
                // Same pattern as SalvarSgGmc: the module call's outcome is signalled only by
                // whether it throws, and then the fixed confirmation text is returned.
                ofiPecaDefeituosaApplicationModulo.SalvarSgGwm(pFiltro);
                return Ok("Registro gravado com sucesso");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Salvar SG HD
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [Route("SalvarSgHd")]
        public ActionResult SalvarSgHd(SalvarSgHdRequestModel pFiltro)
        {
            try
            {
                // Third of the SG save actions, for the HD variant. It has the same fixed success
                // message and the same error mapping.
                ofiPecaDefeituosaApplicationModulo.SalvarSgHd(pFiltro);
                return Ok("Registro gravado com sucesso");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Ler OS
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        [Route("LerOs")]
        public ActionResult LerOs(ImportarOsRequestModel pFiltro)
        {
            try
            {
                // The action and route are named LerOs, but the module method invoked is
                // ImportarOs. On success the reply is the constant text on the next line, not data
                // from the imported order.
                ofiPecaDefeituosaApplicationModulo.ImportarOs(pFiltro);
                return Ok("Leu OS com sucesso");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Gerar/Contabilizar NF de Recompra
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("BuscaSalvarNotaFiscal")]
        [ProducesResponseType(typeof(BuscaSalvarNotaFiscalResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult BuscaSalvarNotaFiscal(BuscaSalvarNotaFiscalRequestModel pFiltro)
        {
            try
            {
                // The module both looks up and saves the invoice in one call, as the action name
                // says. Its BuscaSalvarNotaFiscalResponseModel is returned as the 200 body.
                var response = ofiPecaDefeituosaApplicationModulo.BuscaSalvarNotaFiscal(pFiltro);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }


        /// <summary>
        /// Salva Informações da Emissão da NF de Recompra
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("SalvarInfoEmissaoNFRec")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SalvarInfoEmissaoNFRec(SalvarInfoEmissaoNFRecRequestModel pFiltro)
        {
            try
            {
                // Unlike the SG save actions, this returns the module's own value, documented as a
                // string, instead of a fixed message.
                var response = ofiPecaDefeituosaApplicationModulo.SalvarInfoEmissaoNFRec(pFiltro);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Salva Informações do contato do cliente na Modal do Obter Dados O.S.
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("SalvarClienteContatoModal")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult SalvarClienteContatoModal(SalvarClienteContatoModalRequestModel pFiltro)
        {
            try
            {
                // Forwards the contact data entered in the service-order modal. The module's
                // string result becomes the response body.
                var response = ofiPecaDefeituosaApplicationModulo.SalvarClienteContatoModal(pFiltro);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Atualiza Valor Original
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("AtualizaValorOriginal")]
        [ProducesResponseType(typeof(AtualizaValorOriginalResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult AtualizaValorOriginal(AtualizaValorOriginalRequestModel pFiltro)
        {
            try
            {
                // Returns the module's AtualizaValorOriginalResponseModel. The controller does no
                // arithmetic of its own, so any recalculation of values happens inside the module.
                var response = ofiPecaDefeituosaApplicationModulo.AtualizaValorOriginal(pFiltro);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }

        /// <summary>
        /// Atualiza Valor Unitário
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [AcceptVerbsAttribute("POST")]
        [Route("AtualizaValorUnitario")]
        [ProducesResponseType(typeof(decimal), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult AtualizaValorUnitario(AtualizaValorUnitarioRequestModel pFiltro)
        {
            try
            {
                // The documented 200 body is a bare decimal, the value computed by the module's
                // AtualizaValorUnitario. It is serialized as a plain JSON number with no wrapping
                // object.
                var response = ofiPecaDefeituosaApplicationModulo.AtualizaValorUnitario(pFiltro);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode((retorno.StatusCode != null ? retorno.StatusCode.Value : 500), retorno.Value);
            }
        }
    }
}
