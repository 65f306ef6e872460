/*
 * Starts and follows payments through Payhub for counter sales and workshop service orders, and
 * sends payment links, including through a Mundipagg checkout on the Pagarme route. All actions go
 * through the shared moduloPayhub field. The counter and workshop entries both end in its
 * InicializaPayhub and differ in how the origin data is assembled, in the service-type string and
 * in the difference value. The Pagarme route builds the request, runs the checkout and then
 * records the outcome, recording failures as well.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Pecas.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.Financeiro.Modulos;
using MelveLin.DTO.Responses;
using MelveLin.DTO.Models.Geral;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;

namespace MelveLin.Controllers.Pecas
{
    public partial class PecInterfacePayhubController
    {
        [HttpPost]
        [Route("InicializaPayhubBalcao/{GeraNovoLink}")]
        [ProducesResponseType(200, Type = typeof(PecInterfacePayhubModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> InicializaPayhub([FromBody] DadosIdentificacaoAtendimentoModel dadosOrigem, [FromRoute] bool GeraNovoLink, DateTime? dataProcessamento)
        {
            try
            {
                // Only Contato, Empresa, Revenda, Usuario and CodigoOrigem are copied; every other
                // field of PecListaOsSelecionadas keeps its default value.
                PecListaOsSelecionadas dadosOrigemOs = new PecListaOsSelecionadas()
                {
                    Contato = dadosOrigem.Contato,
                    Empresa = dadosOrigem.Empresa,
                    Revenda = dadosOrigem.Revenda,
                    Usuario = dadosOrigem.Usuario,
                    CodigoOrigem = dadosOrigem.CodigoOrigem,
                };

                // The counter flow fixes the service type to "B" and passes no service-order
                // requests and a difference value of 0. The workshop action supplies all three
                // from its request.
                return Ok(moduloPayhub.InicializaPayhub(dadosOrigemOs, GeraNovoLink, dataProcessamento, "B", null, 0m));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("InicializaPayhubOficina/{TipoServico}")]
        [ProducesResponseType(200, Type = typeof(PecInterfacePayhubModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> InicializaPayhubOficina([FromBody] PecListaOsSelecionadas dadosOrigem, [FromRoute] string TipoServico, DateTime? dataProcessamento, [FromRoute] bool GeraNovoLink = false, [FromQuery] string solicitacoesOs = null)
        {
            try
            {
                // Stays 0 unless the origin is Enumeradores.Origem.CNP, so for any other origin
                // InicializaPayhub receives 0 as the difference.
                decimal valorDif = 0;
                if (dadosOrigem.CodigoOrigem == (int)Enumeradores.Origem.CNP)
                {
                    // A FormasPagamentoModulo with its own ProcessaFechamentoOsModulo is created
                    // on each CNP-origin call and used only to compute the difference.
                    FormasPagamentoModulo pagamentoModulo = new FormasPagamentoModulo(new ProcessaFechamentoOsModulo());
                    // Built from the request's Empresa, Revenda, NroOs, CodigoOrigem and
                    // TipoServicoOS, with Contato and Cliente set to 0 and
                    // ConsiderarCustoFinanceiro set to true.
                    var condicao = new MelveLin.DTO.Models.Pecas.Compartilhado.DadosCondicoesPagamentoModel { 
                        Empresa= dadosOrigem.Empresa, 
                        Revenda= dadosOrigem.Revenda,
                        NroOs = dadosOrigem.NroOs, 
                        Contato = 0, 
                        Cliente= 0, 
                        CodigoOrigem = dadosOrigem.CodigoOrigem, 
                        TipoServicoOS = dadosOrigem.TipoServicoOS, 
                        ConsiderarCustoFinanceiro = true 
                    };
                    valorDif = pagamentoModulo.ObterValorDiferenca(condicao);
                }

                // TipoServico from the route and solicitacoesOs from the query string are passed
                // on unchanged, together with the computed difference.
                return Ok(moduloPayhub.InicializaPayhub(dadosOrigem, GeraNovoLink, dataProcessamento, TipoServico, solicitacoesOs, valorDif));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("EnviaLinkPagamento")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(403, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EnviaLinkPagamento([FromBody] EnviaPagamentoPayhubModel dadosEnvio)
        {
            try
            {
                // Sends the link through moduloPayhub and returns its string result as the 200
                // body.
                return Ok(moduloPayhub.EnviaLinkPagamento(dadosEnvio));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        [HttpPost]
        [Route("Pagarme/EnviaLinkPagamento")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(403, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EnviaLinkPagamentoPagarme([FromBody] EnviaPagamentoPayhubModel dadosEnvio)
        {
            // Declared before the try so the catch can report whatever checkout response exists.
            // It is null when the failure happened while building the request or during the
            // checkout. It is non-null when only the final processing step failed.
            ResponseCheckoutMundipagg retorno = null;            
            try
            {
                MundipaggRequestModel requestModel = moduloPayhub.CriaObjetoMundipag(dadosEnvio);
                retorno = new MundiPaggModulo().PagamentoCheckoutMundipagg(requestModel);
                // On success the outcome is recorded with an empty error message, and the result
                // of that recording becomes the response body.
                return Ok(moduloPayhub.ProcessaEnvioMundipagg(dadosEnvio, retorno, ""));
            }
            catch (Exception ex)
            {
                // The failure is recorded with the exception message before the error response is
                // built, so a failed checkout still passes through ProcessaEnvioMundipagg.
                moduloPayhub.ProcessaEnvioMundipagg(dadosEnvio, retorno, ex.Message);
                var exRet = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exRet.StatusCode.GetValueOrDefault(500), exRet.Value);
            }
        }

        [HttpPost]
        [Route("ConsultaPagamentoPayhub")]
        [ProducesResponseType(200, Type = typeof(ConsultaPayhubPagamentoAprovadoModel))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaPayhubPagamentoAprovadoModel> ConsultaPagamentoPayhub([FromBody] ConsultaPayhubModel dadosOrigem)
        {
            try
            {
                // Returns whatever approval data the module finds for the given origin; the
                // controller adds no checks of its own.
                return Ok(moduloPayhub.ConsultaPagamentoPayhub(dadosOrigem));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
