/*
 * Exposes defective-part shipment operations over HTTP: listing the parts selected in the SG,
 * loading combo data for the defective-part modal, initializing, altering and including a
 * defective part, validating and generating the shipment invoice, removing an item from the SG
 * list, and fetching a contact for an order. Each action passes its bound input to a module object
 * and wraps the result in Ok. Every action catches any exception and turns it, through
 * ExceptionManager.RetornaMensagemDeErro, into a status code and body, using 500 when no code is
 * given. Only the first action uses the shared module field; the rest create a new module per
 * call.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.Fabrica.RENNOTIA.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

#pragma warning disable
    /// <summary>
    /// [ApiController] makes complex parameters bind from the JSON body and simple ones from the
    /// route or query string, and it answers an invalid model with 400 before the action runs.
    /// </summary>
    [Route("Fabrica/RENNOTIA/RENNOTIARemessaPecasDefeituosas")]
    [ApiController]
    public class RennotiaRemessaPecasDefeituosasController : ControllerBase
    {
        /// <summary>
        /// Built together with the controller and used only by ObtemRegistroOfiPecaDefeituosa; the
        /// other actions create their own instances, including new instances of this same type.
        /// </summary>
        private readonly RennotiaRemessaPecasDefeituosasModulo modulo = new RennotiaRemessaPecasDefeituosasModulo();
        private const string rota = "Fabrica/RENNOTIA/RENNOTIARemessaPecasDefeituosas";

        /// <summary>
        /// Retorna lista de peças selecionadas no SG
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost, Route("RetornaRegistrosSGPecasDefeituosas")]
        [ProducesResponseType(200, Type = typeof(RetornaPecasDefeituosasSGResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaPecasDefeituosasSGResult> ObtemRegistroOfiPecaDefeituosa(ConsultaRemessaPecasDefeituosasModel request)
        {
            try
            {
                // The module's result is returned unchanged, so any shaping of the SG list happens
                // inside RetornaRegistrosSGPecasDefeituosas.
                return Ok(modulo.RetornaRegistrosSGPecasDefeituosas(request));
            }
            catch (Exception ex)
            {
                // The try block can only return Ok, so the 412 and 500 responses declared above
                // reach the client only through this catch, with the status chosen by the
                // exception manager.
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) covers an error with no status: a null StatusCode becomes
                // 500, while a value such as 412 is passed through unchanged.
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        /// Add nota fat remessa possui uma "peculiaridade" que guarda as peças selecionadas em um componente chamado SgDados
        /// Na parte do SG citado acima, eles vinham como string "..,..". Agora vai ser retornado como o SelRegistro abaixo
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost, Route("SelregistroNumeroSG")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRetornaPecasDefeituosasRENNOTIA(SelRegistroRetornaPecasDefeituosasRennotiaModel request)
        {
            try
            {
                // This local variable hides the field named modulo, so the action uses a fresh
                // OfiPecaDefeituosaModulo and never the controller's
                // RennotiaRemessaPecasDefeituosasModulo.
                OfiPecaDefeituosaModulo modulo = new OfiPecaDefeituosaModulo();
                return Ok(modulo.SelRegistroRetornaPecasDefeituosasRENNOTIA(request));
            }
            catch (Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        ///Carrega as combobox Tipo de garantia da modal peça defeituosa
        /// </summary>
        /// <param name="empresa"></param>
        /// <returns></returns>
        [HttpGet, Route("ComboBoxTipoGarantiaModalPecaDefeituosa")]
        [ProducesResponseType(200, Type = typeof(List<OfiTipoGarantiaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiTipoGarantiaModel>> GetOfiTipoGarantia(int empresa)
        {
            try
            {
                // empresa comes from the query string. If it is absent, it binds as 0 and is still
                // passed on to the module.
                return Ok(new OfiTipoGarantiaModulo().GetOfiTipoGarantia(empresa));
            }
            catch (Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        /// Carrega as combobox Defeito Constatado(origem) da modal peça defeituosa
        /// </summary>
        /// <param name="empresa"></param>
        /// <returns></returns>
        [HttpGet, Route("ComboBoxDefeitoModalPecaDefeituosa")]
        [ProducesResponseType(200, Type = typeof(List<OfiMntDefeitoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiMntDefeitoModel>> GetOfiMntDefeito(int empresa)
        {
            try
            {
                // Uses the same per-call pattern as the guarantee-type combo, here to load the
                // defect list for the given company.
                return Ok(new OfiMntDefeitoModulo().GetOfiMntDefeito(empresa));
            }
            catch (Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        /// Carrega as combobox Fornecedor da modal peça defeituosa
        /// </summary>
        /// <param name="empresa"></param>
        /// <returns></returns>
        [HttpGet, Route("ComboBoxFornecedorModalPecaDefeituosa")]
        [ProducesResponseType(200, Type = typeof(List<OfiFornecedorModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiFornecedorModel>> GetOfiFornecedor(int empresa)
        {
            try
            {
                // Loads the supplier list for the company in the same way.
                return Ok(new OfiFornecedorModulo().GetOfiFornecedor(empresa));
            }
            catch (Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        /// Inicializa informações na alteração da peça defeituosa
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost, Route("InicializaInformacoesAlteracaoPecaDefeituosa")]
        [ProducesResponseType(200, Type = typeof(InicializaTelaPecaDefeituosaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaTelaPecaDefeituosaResult> InicializaInformacoesAlteracaoPecaDefeituosa(InicializaTelaPecaDefeituosaRequest request)
        {
            try
            {
                // Initialization, alteration and inclusion each use their own new
                // IncluiPecaDefeituosaModulo. The controller keeps nothing loaded here for the
                // later alteration call.
                return Ok(new IncluiPecaDefeituosaModulo().InicializaInformacoesAlteracaoPecaDefeituosa(request));
            }
            catch (Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        /// Realiza a alteração da peça defeituosa
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("RealizaAlteracaoPecaDefeituosa")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RealizaAlteracaoPecaDefeituosa(RealizaAlteracaoPecaDefeituosaModel model)
        {
            try
            {
                // Returns the module's string as the 200 body. Failures surface through the catch
                // with whatever status the exception manager picks.
                return Ok(new IncluiPecaDefeituosaModulo().RealizaAlteracaoPecaDefeituosa(model));
            }
            catch (Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        /// Realiza a inclusão da peça defeituosa
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("RealizaInclusaoPecaDefeituosa")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RealizaInclusaoPecaDefeituosa(RealizaInclusaoPecaDefeituosaModel model)
        {
            try
            {
                return Ok(new IncluiPecaDefeituosaModulo().RealizaInclusaoPecaDefeituosa(model));
            }
            catch (Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        /// Empresa is taken from the route segment, so GetCondicaoPagamento/5 binds Empresa = 5,
        /// and a non-numeric segment fails binding before the action runs.
        /// </summary>
        [HttpGet, Route("GetCondicaoPagamento/{Empresa}")]
        [ProducesResponseType(200,Type = typeof(List<ComboFatCondicaoPagamentoModel>))]
        [ProducesResponseType(500,Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFatCondicaoPagamentoModel>> RetornaComboFatCondicaoPagamento( int Empresa) 
        {
            try 
            {
                // The constructor receives null and the combo call receives the fixed code "O", so
                // callers choose only the company.
                return Ok(new FatCondicaoPagamento( null).RetornaComboFatCondicaoPagamento( Empresa , "O" ));
            }
            catch(Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        /// Valida informações para gerar nota fiscal de remessa de peça defeituosa
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("ValidaGeraNotaFiscalRemessaPecaDefeituosa")]
        [ProducesResponseType(200, Type = typeof(InicializaModalGeracaoNotaFiscalPecasDefeituosas))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaModalGeracaoNotaFiscalPecasDefeituosas> ValidaGeraNotaFiscalRemessaPecaDefeituosa(ValidaGeraNotaFiscalRemessaPecaDefeituosaModel model)
        {
            try
            {
                // Validation runs on a new RennotiaRemessaPecasDefeituosasModulo rather than the
                // field, and it returns an InicializaModalGeracaoNotaFiscalPecasDefeituosas.
                return Ok(new RennotiaRemessaPecasDefeituosasModulo().ValidaGeraNotaFiscalRemessaPecaDefeituosa(model));
            }
            catch (Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        /// Gera nota fiscal de remessa as peças defeituosas
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("GeraNotaFiscalRemessaPecaDefeituosa")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraNotaFiscalRemessaPecaDefeituosa(GeraNotaFiscalRemessaPecaDefeituosaModel model)
        {
            try
            {
                // Generation is handled by RennotiaRemessaPecasDefeituosasApplicationModulo, not
                // by the module used for validation. This action does not call the validation step
                // itself, so it acts on whatever model it receives.
                return Ok(new RennotiaRemessaPecasDefeituosasApplicationModulo().GeraNotaFiscalRemessaPecaDefeituosa(model));
            }
            catch (Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }

        /// <summary>
        /// The whole current list arrives in the body and codItemASerExcluido arrives as a query
        /// value, and the module's resulting list is sent back. The server keeps no SG list between
        /// calls, so the client's copy changes only by taking this response.
        /// </summary>
        [HttpPost,Route("ExcluiRegistroSg")]
        [ProducesResponseType(200, Type = typeof(RetornaPecasDefeituosasSGResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaPecasDefeituosasSGResult> ExcluiRegistroSgPecasDefeituosas(RetornaPecasDefeituosasSGResult listaItens,string codItemASerExcluido)
        {
            try
            {
                return Ok( new RennotiaRemessaPecasDefeituosasModulo().ExcluiRegistroSgPecasDefeituosas(listaItens,codItemASerExcluido));
            }
            catch(Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500),errorMessage.Value);
            }
        }


        /// <summary>
        /// All three route segments must be integers. The contact is fetched through
        /// OfiOrdemServicoModulo.ObterContato with null as its fourth argument and is returned as a
        /// long.
        /// </summary>
        [HttpGet, Route("RetornaContatoParaInfoAdicional/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(200, Type = typeof(long))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<long> RetornaContatoParaInfoAdicional(int empresa, int revenda, int nroOs)
        {
            try
            {
                return Ok(new OfiOrdemServicoModulo().ObterContato(empresa, revenda, nroOs, null));
            }
            catch (Exception ex)
            {
                var errorMessage = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(errorMessage.StatusCode.GetValueOrDefault(500), errorMessage.Value);
            }
        }
    }
#pragma warning restore
}
