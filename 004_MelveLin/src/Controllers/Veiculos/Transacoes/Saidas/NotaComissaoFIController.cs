/*
 * Exposes the HTTP endpoints behind the FI commission invoice screen, routed under
 * "Veiculos/Transacoes/Saidas/NotaComissaoFI". Each action does no business logic of its own and
 * passes its bound request straight to a module: one of the five module fields, a module created
 * inline for that call, or a static module method. Many actions wrap that call in the same
 * try/catch, which turns any exception into a status code and body through ExceptionManager. The
 * other actions have no local catch, so their exceptions leave the action unconverted. Actions
 * share no mutable state and need no particular call order.
 */
using MelveLin.Application.Faturamento.Modulo;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.Application.Veiculos;
using MelveLin.Data;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculo.Transacoes.Saidas;
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Seguranca;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculo.Modulo.Transacoes.Saidas;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos.Transacoes.Saidas
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// Attribute routing puts every action's route segment after this prefix, e.g. POST
    /// Veiculos/Transacoes/Saidas/NotaComissaoFI/ValidaSerie. Under [ApiController], complex
    /// parameters bind from the request body, simple ones bind from the route or query string, and
    /// invalid models are rejected with an automatic 400 before the action runs.
    /// </summary>
    [Route("Veiculos/Transacoes/Saidas/NotaComissaoFI")]
    [ApiController]
    public class NotaComissaoFIController : ControllerBase
    {

        #region PÚBLICOS
        /// <summary>
        /// Each module field is created along with the controller instance. ASP.NET Core builds a
        /// new controller for each request by default, so these instances are not shared between
        /// requests. This module serves most actions below.
        /// </summary>
        private readonly NotaComissaoFIModulo notaComissaoFIModulo = new NotaComissaoFIModulo();
        private readonly OrdemServicoModulo ordemServicoModulo = new OrdemServicoModulo();
        /// <summary>
        /// Built with a null constructor argument, like FatViaTransporteModulo further down. It is
        /// used only for the invoice list search.
        /// </summary>
        private readonly FatApplicationMovimentoCapaModulo fatApplicationMovimentoCapaModulo = new FatApplicationMovimentoCapaModulo(null);
        /// <summary>
        /// Used for the operations that total an invoice and check whether it already exists.
        /// </summary>
        private readonly NotaComissaoFIApplicationModulo notaComissaoFIApplicationModulo = new NotaComissaoFIApplicationModulo();
        /// <summary>
        /// Used only to list return records for FI commission.
        /// </summary>
        private readonly VeiRetornoModulo veiRetornoModulo = new VeiRetornoModulo();

        /// <summary>
        /// Operação responsável por obter as permissões gerais.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterPermissoesGerais")]
        [ProducesResponseType(200, Type = typeof(ObterPermissoesGeraisResponseModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterPermissoesGerais(ObterPermissoesGeraisRequestModel pFiltro)
        {
            try
            {
                // The filter is passed through unchanged, and the module's result is serialized as
                // the 200 body.
                return Ok(notaComissaoFIModulo.ObterPermissoesGerais(pFiltro));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to an object with a nullable StatusCode
                // and a Value. Every wrapped action in this controller repeats the same two steps.
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500. For example, a result with StatusCode 412
                // and a message string produces a 412 response carrying that string. A result with
                // no status produces 500 with Value as its body.
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Operação responsável por buscar as Notas Fiscais de Comissão de FI.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("BuscaNotasFiscaisComissaoFI")]
        [ProducesResponseType(200, Type = typeof(List<FatMovimentoCapaDadosModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult BuscaNotasFiscaisComissaoFI(BuscaNotasFiscaisComissaoFIRequestModel pFiltro)
        {
            try
            {
                // The invoice list comes from the movement header module, not from
                // notaComissaoFIModulo. The response type is therefore the shared
                // FatMovimentoCapaDadosModel list.
                return Ok(fatApplicationMovimentoCapaModulo.BuscaNotasFiscaisComissaoFI(pFiltro));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Operação responsável por detalhar a Notas Fiscais de Comissão de FI.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("DetalheNotasFiscaisComissaoFI")]
        [ProducesResponseType(200, Type = typeof(FatMovimentoCapaDadosModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult DetalheNotasFiscaisComissaoFI(DetalheNotasFiscaisComissaoFIRequestModel pFiltro)
        {
            try
            {
                // A single invoice's detail is resolved by notaComissaoFIModulo, even though it
                // has the same model type as the list search above.
                return Ok(notaComissaoFIModulo.DetalheNotasFiscaisComissaoFI(pFiltro));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Operação responsável por validar e descrever a Via de Transporte em campos de pesquisa de comboBox na tela.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroViaTransporte")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroViaTransporte(FatViaTransporteSelRegistro request)
        {
            try
            {
                // A new module instance is created for each call with a null constructor argument,
                // and the lookup receives 0 as its second argument.
                return Ok(new MelveLin.Faturamento.Modulo.FatViaTransporteModulo(null).ObterSelRegistro(request, 0));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Operação responsável por validar e descrever os Departamentos em campos de pesquisa de comboBox na tela.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(DepartamentoSelRegistroRequest pFiltro)
        {
            try
            {
                // Static lookup on GerDepartamento with the flag set to false. No instance or
                // company context is built here, unlike ObterListaDepartamentoInventario.
                return Ok(GerDepartamento.SelRegistroGerDepartamentoCampanha(pFiltro, false));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Operação responsável por obter a Lista de modalidade.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaModalidade")]
        [ProducesResponseType(200, Type = typeof(List<ObterListaModalidadeResponseModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaModalidade(int Empresa, int Revenda)
        {
            try
            {               
                // GET endpoint. The module call takes no arguments, so the list it returns is
                // produced without any request data.
                return Ok(notaComissaoFIModulo.ObterListaModalidade());
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Operação responsável por obter a Lista de modelos de NF por uso fiscal.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaModeloNfUsofiscal")]
        [ProducesResponseType(200, Type = typeof(List<FatModeloNfUsofiscalResponseModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaModeloNfUsofiscal(int Empresa, int Revenda)
        {
            try
            {
                // Same shape as ObterListaModalidade: a GET whose module call receives no
                // arguments.
                return Ok(notaComissaoFIModulo.ObterListaModeloNfUsofiscal());
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Retorna um registro de formulário de notas.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroFormularioNF")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroFormularioNF(SelRegistroFormularioNFRequestModel pFiltro)
        {
            // There is no local try/catch here. An exception from the module is not translated by
            // ExceptionManager and propagates to the framework pipeline instead.
            return Ok(notaComissaoFIModulo.SelRegistroFormularioNF(pFiltro, false));
        }

        /// <summary>
        /// Retorna o um registro do SelRegistro de Origem .
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroOrigem")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroOrigem(SelRegistroOrigemRequestModel pFiltro)
        {
            // Like SelRegistroFormularioNF, this action passes false as the second argument and
            // has no local exception handling.
            return Ok(notaComissaoFIModulo.SelRegistroOrigem(pFiltro, false));
        }

        /// <summary>
        /// Operação responsável por obter a lista de Motivos.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterListaMotivo")]
        [ProducesResponseType(200, Type = typeof(List<ComboGerMotivo>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaMotivo(ObterListaMotivoRequestModel pFiltro)
        {
            // Only Empresa and Revenda are taken from the request model and passed as separate
            // arguments; the rest of the model is not forwarded.
            return Ok(notaComissaoFIModulo.ObterListaMotivo(pFiltro.Empresa, pFiltro.Revenda));
        }

        /// <summary>
        /// Operação responsável por obter a lista dos itens na nota fiscal.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterListaItensNaNotaFiscal")]
        [ProducesResponseType(200, Type = typeof(List<FatMovimentoDescLivreModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaItensNaNotaFiscal(FatMovimentoDescLivreBaseModel pFiltro)
        {
            // Returns the invoice's item list. The module method is named
            // ObterListaItensNanotaFiscal and is called as it stands. There is no local exception
            // handling.
            return Ok(notaComissaoFIModulo.ObterListaItensNanotaFiscal(pFiltro));
        }

        /// <summary>
        /// Operação responsável por validar e descrever o CFOP em campos de pesquisa de comboBox na tela.
        /// </summary>
        [HttpPost("SelRegistroCodfiscalOperacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodfiscalOperacao(SelRegistroCodfiscalOperacaoRequest pFiltro)
        {
            try
            {
                // HttpPost sets the verb and route segment in one attribute. A new CFOP module is
                // created for each call and receives false and 1 after the filter.
                return Ok(new FatCodfiscalOperacaoModulo().SelRegistroCodfiscalOperacao(pFiltro, false, 1));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Retorna o um registro do SelRegistro de Código pagto reinf irrpc (S/N).
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroCodigoPagtoReinfIRPCC")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroCodigoPagtoReinfIRPCC(SelRegistroCodigoPagtoReinfIRPCCRequestModel pFiltro)
        {
            // Another unwrapped lookup that passes false after the filter, following the same
            // pattern as the other SelRegistro actions on notaComissaoFIModulo.
            return Ok(notaComissaoFIModulo.SelRegistroCodigoPagtoReinfIRPCC(pFiltro, false));
        }

        /// <summary>
        /// Retorna o um registro do Vendedor
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroVendedor(FatVendedorSelRegistro pFiltro)
        {
            // Seller lookup. It uses the same false second argument and the same lack of local
            // exception handling as the lookups above.
            return Ok(notaComissaoFIModulo.SelRegistroVendedor(pFiltro, false));
        }
        
        /// <summary>
        /// Operação responsável por buscar as Comissões FI da Modal Comissão FI.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("BuscaComissaoFIModal")]
        [ProducesResponseType(200, Type = typeof(List<BuscaComissaoFIModalResponseModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult BuscaComissaoFIModal(BuscaComissaoFIModalRequestModel pFiltro)
        {
            // Feeds the FI commission modal. The request is passed whole to notaComissaoFIModulo.
            return Ok(notaComissaoFIModulo.BuscaComissaoFIModal(pFiltro));
        }
        /// <summary>
        /// Operação responsável por buscar as Comissões FI da Modal Ferramentas.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("BuscaFerramentaComissaoFI")]
        [ProducesResponseType(200, Type = typeof(List<BuscaFerramentaComissaoFIModalResponseModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult BuscaFerramentaComissaoFI(BuscaFerramentaComissaoFIRequestModel pFiltro)
        {
            // The tools modal search is served by the service order module rather than the FI
            // commission module.
            return Ok(ordemServicoModulo.BuscaFerramentaComissaoFI(pFiltro));
        }

        /// <summary>
        /// Operação responsável por obter o SelRegistro de Tipo Retorno.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoRetorno")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroTipoRetorno(VeiTipoRetornoModulo pFiltro)
        {
            // The bound request type is VeiTipoRetornoModulo itself. The static factory receives
            // it with 1 and true and returns an object that must be executed before it is
            // returned.
            var selRegistroGeral = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(pFiltro, 1, true);
            // execute() runs on the returned object before it is handed to Ok, so the response
            // serializes that object as it stands after the call.
            selRegistroGeral.execute();
            return Ok(selRegistroGeral);
        }

        /// <summary>
        /// Operação responsável por obter a lista de Vendedor Nota Fiscal.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("BuscaVendedorNotaFiscal")]
        [ProducesResponseType(200, Type = typeof(List<BuscaVendedorNotaFiscalResponseModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult BuscaVendedorNotaFiscal(BuscaVendedorNotaFiscalRequestModel pFiltro)
        {            
            // Seller list for the invoice. It is an unwrapped pass-through to
            // notaComissaoFIModulo.
            return Ok(notaComissaoFIModulo.BuscaVendedorNotaFiscal(pFiltro));
        }

        /// <summary>
        /// Operação responsável por totalizar a Nota de Comissão FI.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("TotalizaNotaComissaoFI")]
        [ProducesResponseType(200, Type = typeof(TotalizaNotaComissaoFIResponseModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult TotalizaNotaComissaoFI(TotalizaNotaComissaoFIRequestModel pFiltro)
        {
            // Totaling goes through the application module field rather than notaComissaoFIModulo.
            // The request model is passed whole.
            return Ok(notaComissaoFIApplicationModulo.TotalizaNotaComissaoFI(pFiltro));
        }

        /// <summary>
        /// Operação responsável por verifica se a nota passada nos parâmetos já existe.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("VerificaNFComissaoFI")]
        [ProducesResponseType(200, Type = typeof(VerificaNFResponseModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult VerificaNFComissaoFI(VerificaNFRequestModel pFiltro)
        {
            // The second argument is passed as null. The action returns whatever result the
            // existence check produces, under 200.
            return Ok(notaComissaoFIApplicationModulo.VerificaNF(pFiltro, null));
        }

        /// <summary>
        /// Obter lista de retorno para Comissão FI.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterListaVeiRetornoComissaoFI")]
        [ProducesResponseType(200, Type = typeof(List<VeiRetornoComissaoFIModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiRetornoComissaoFIModel>> ObterListaVeiRetornoComissaoFI(VeiRetornoComissaoFIParametrosModel parametros)
        {
            try
            {
                // Return records for FI commission come only from veiRetornoModulo, which is
                // wrapped in the standard error handling.
                return Ok(veiRetornoModulo.ObterListaVeiRetornoComissaoFI(parametros));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Obtém a lista de Tipo de Transação para o Inventário Físico.
        /// </summary>
        [HttpGet("ObterListaFatTipoTransacaoInventario/{usuario}")]
        [ProducesResponseType(200, Type = typeof(List<ComboFatTipoTransacaoFI>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFatTipoTransacaoFI>> ObterListaFatTipoTransacaoInventario(int usuario)
        {
            try
            {
                // usuario comes from the route segment. The remaining arguments are fixed at 'E',
                // 'A', 'S', null and false, so this list differs from ObterListaFatTipoTransacao
                // only through those constants.
                return Ok(new FatTipoTransacaoModulo().ObterListaFatTipoTransacaoNotaEntradaInventario(usuario, 'E', 'A', 'S', null, false));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Obtém a lista de Departamento para o Inventário Físico.
        /// </summary>
        [HttpGet("ObterListaDepartamentoInventario/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerDepartamentoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerDepartamentoModel>> ObterListaDepartamentoInventario(int empresa, int revenda)
        {
            try
            {
                // The department module is constructed with empresa and revenda taken from the
                // route, so the lookup is scoped by both values.
                var modulo = new GerDepartamento(empresa, revenda);
                // GetGerDepartamento is called with 1, and its list becomes the 200 body.
                return Ok(modulo.GetGerDepartamento(1));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// valida Se o cliente existe.
        /// </summary>
        [HttpGet("ValidaClienteAjusteInventario/{cliente}")]
        [ProducesResponseType(200, Type = typeof(List<GerDepartamentoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerDepartamentoModel>> ValidaClienteAjusteInventario(int cliente)
        {
            try
            {
                // The validation returns nothing. A client learns the outcome only from the status
                // code: success is an empty 200, and any exception becomes the status chosen by
                // ExceptionManager.
                notaComissaoFIModulo.ValidaClienteAjusteInventario(cliente);
                // Ok() with no value, so a successful check sends no payload.
                return Ok();
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Operação responsável por validar e descrever a Fonte em campos de pesquisa de comboBox na tela.
        /// </summary>
        [HttpPost("SelRegistroFonte")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFonte(GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                // Static lookup on FatFonteModulo with 0 and false. Its request type is
                // GerDepartamentoModuloSelRegistro, the same type the department-style lookups
                // use.
                return Ok(FatFonteModulo.SelRegistroFonte(pFiltro, 0, false));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Obtém a lista de Tipo de Transação da tela Comissão FI.
        /// </summary>
        [HttpGet("ObterListaFatTipoTransacao/{usuario}")]
        [ProducesResponseType(200, Type = typeof(List<ComboFatTipoTransacaoFI>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFatTipoTransacaoFI>> ObterListaFatTipoTransacao(int usuario, char? tipo)
        {
            try
            {
                // Same module method as ObterListaFatTipoTransacaoInventario. Here tipo is an
                // optional nullable char bound from the query string, since the route only
                // contains usuario, and it fills the second position, followed by null, null, 'S'
                // and true. A request without tipo passes null.
                return Ok(new FatTipoTransacaoModulo().ObterListaFatTipoTransacaoNotaEntradaInventario(usuario, tipo, null, null, 'S', true));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Realiza a validação de caracteres da Serie digitada
        /// </summary>
        [HttpGet("SerieKeyPress/{caracteres}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> SerieKeyPress(string caracteres)
        {
            try
            {   
                // caracteres is bound from the route segment, and FuncoesGerais.SerieKeyPress
                // decides the bool that is returned. Any exception it throws is translated like in
                // the other wrapped actions.
                return Ok(FuncoesGerais.SerieKeyPress(caracteres));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// valida a Serie digitada
        /// </summary>
        [HttpPost("ValidaSerie")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ValidaSerie(ValidaSerieRequestModel pFiltro)
        {
            try
            {
                // Validation is expressed through exceptions: the call either returns normally or
                // throws.
                notaComissaoFIModulo.ValidaSerie(pFiltro);
                // This line is reached only when ValidaSerie did not throw, so this action answers
                // with 200 true or with an error status, never with false.
                return Ok(true);
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Valida a Chave digitada
        /// </summary>
        [HttpPost("ValidaChave")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ValidaChave(ValidaChaveRequestModel pFiltro)
        {
            try
            {
                // ValidaChave is called statically on the NotaComissaoFIModulo class rather than
                // through the notaComissaoFIModulo field. Like ValidaSerie, it signals failure
                // only by throwing.
                NotaComissaoFIModulo.ValidaChave(pFiltro);
                // Reached only when no exception was thrown, so a 200 response from this action
                // always carries true.
                return Ok(true);
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Obtém os campos dependentes do exit ao sair do campo Número NF
        /// </summary>
        [HttpPost("MarcaExit")]
        [ProducesResponseType(200, Type = typeof(MarcaExitResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult MarcaExit(MarcaExitRequestModel pFiltro)
        {
            try
            {
                // Returns the dependent field values computed after the invoice number field is
                // left. All of the logic stays in the module, and the result model is serialized
                // as it comes back.
                return Ok(notaComissaoFIModulo.MarcaExit(pFiltro));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Obtém os campos dependentes do change na tela Comissão FI
        /// </summary>
        [HttpPost("MarcaChange")]
        [ProducesResponseType(200, Type = typeof(MarcaChangeResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult MarcaChange(MarcaChangeRequestModel pFiltro)
        {
            try
            {
                // Same pass-through pattern for the screen's change event. The request model is
                // passed whole, and the module's response model is the body.
                return Ok(notaComissaoFIModulo.MarcaChange(pFiltro));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        /// <summary>
        /// Obtém os campos dependentes do click no campo Modalidade
        /// </summary>
        [HttpPost("ModalidadeClick")]
        [ProducesResponseType(200, Type = typeof(ModalidadeClickResponseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ModalidadeClick(ModalidadeClickRequestModel pFiltro)
        {
            try
            {
                // Returns the fields that depend on the Modalidade click. Errors go through the
                // same ExceptionManager translation as the other wrapped actions.
                return Ok(notaComissaoFIModulo.ModalidadeClick(pFiltro));
            }
            catch (Exception ex)
            {
                var erroTratado = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroTratado.StatusCode ?? 500, erroTratado.Value);
            }
        }

        #endregion Métodos Públicos
    }
}
