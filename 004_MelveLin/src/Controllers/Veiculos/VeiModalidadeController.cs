/*
 * Exposes HTTP endpoints for vehicle modalities keyed by company and code, plus two POST lookups
 * that fill selection lists of payment conditions and financial accounts. Every action wraps its
 * work in the same catch, which passes the exception to ExceptionManager.RetornaMensagemDeErro and
 * answers with the status it returns, or 500 when that status is null. Put and Delete first call
 * VerificaBanco and throw a BeltaroException carrying 412 when the record is absent, so a missing
 * record goes through the same error mapping as any other failure. Successful writes answer with a
 * fixed Portuguese confirmation string instead of the record.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/Cadastros/Modalidade")]
    [ApiController]
    public class VeiModalidadeController : ControllerBase
    {
        /// <summary>
        /// The CRUD actions share this module, while the two lookup actions each create their own
        /// module object.
        /// </summary>
        private VeiModalidadeModulo modulo = new VeiModalidadeModulo();

        [AcceptVerbs("GET")]
        [Route("GetVeiModalidade/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiModalidadeModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiModalidadeModel>> Get(int empresa)
        {
            try
            {
                return Ok(modulo.Get(empresa));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapped status wins when present; a null StatusCode falls back to 500, and
                // Value becomes the response body.
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("PostVeiModalidade")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Post(VeiModalidadeModel model)
        {
            try
            {
                modulo.Post(model);

                // The name is filled into the template, giving "Modalidade inserido(a) com
                // sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Modalidade"));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("PutVeiModalidade/{empresa}/{codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Put(VeiModalidadeModel model, int empresa, int codigo)
        {
            try
            {
                // Checks by the route's empresa and codigo, not by values inside the body, and Put
                // receives both so the route keys pick the row.
                if (!modulo.VerificaBanco(empresa, codigo))
                {
                    // Thrown inside the try on purpose, so the catch below maps this 412 like any
                    // other exception.
                    throw new BeltaroException("Não há modalidade cadastrada com o código informado.", null, 412);
                }

                modulo.Put(model, empresa, codigo);

                return Ok(string.Format("{0} alterado com sucesso!", "Modalidade"));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteVeiModalidade/{empresa}/{codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Delete(int empresa, int codigo)
        {
            try
            {
                if (!modulo.VerificaBanco(empresa, codigo))
                {
                    // Same guard as Put, so deleting a code that is absent or already removed ends
                    // in the 412 path rather than reaching Delete.
                    throw new BeltaroException("A modalidade informada não existe ou já foi excluída.", null, 412);
                }

                modulo.Delete(empresa, codigo);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Modalidade"));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaCondicoesPagamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelModalidadeCondicoesPagamento(FatCondicoesPagamentoModulo pFiltro)
        {
            try
            {
                // This local variable hides the controller's modulo field for the rest of the
                // action, so the call below runs on the payment-conditions module.
                FatCondicoesPagamentoModulo modulo = new FatCondicoesPagamentoModulo();

                // The filter object from the request body is passed back into a method of a fresh
                // instance of the same type, with false as the second argument.
                return Ok(modulo.SelCondicoesPagamentos(pFiltro, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelecionaContaFI")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelModalidadeContaFI(VeiContasReceitasDespesaFIModulo pFiltro)
        {
            try
            {
                // Same pattern as the payment-conditions lookup: a fresh module object receives
                // the bound filter, and false is passed as the flag.
                VeiContasReceitasDespesaFIModulo modulo = new VeiContasReceitasDespesaFIModulo();

                return Ok(modulo.SelVeiContasReceitasDespesaFI(pFiltro, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
    }
}
