/*
 * Exposes the direct factory sale screen of the vehicle exit transactions as HTTP endpoints, each
 * of which forwards its bound input to a module or lookup class and returns that result as the
 * response body. No action holds logic of its own beyond this hand-off. Every action shares one
 * error path: any exception is handed to ExceptionManager.RetornaMensagemDeErro, and its status
 * code and value become the response. Besides the emission action, the endpoints are lookups and
 * descriptions that fill the screen, such as sellers, models, fuel, suppliers, fiscal codes,
 * visible inputs and standard descriptions.
 */
using MelveLin.Application.Veiculo.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculos.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/Transacoes/Saida/VendaDireta")]
    [ApiController]
    public partial class VendaDiretasFabricaController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance rather than injected, and reused by the list,
        /// detail, visible inputs and description actions; the other actions create their module at
        /// the point of use.
        /// </summary>
        private readonly VendaDiretasFabricaModulo Modulo = new VendaDiretasFabricaModulo();
        /// <summary>
        /// Used only by SelregistroModeloNfUsoFiscal at the end of the controller.
        /// </summary>
        private readonly FatModeloNfUsofiscalModulo modeloNFLivroFiscalModulo = new FatModeloNfUsofiscalModulo();

        /// <summary>
        /// Runs the emission and, on success, answers 200 with a fixed confirmation text rather
        /// than data from the emission.
        /// </summary>
        [HttpPost("RealizaEmissao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RealizaEmissao(RealizarEmissaoModel Model)
        {
            // This catch pattern repeats in every action: if RetornaMensagemDeErro yields a status
            // code, say 412, the response is 412 with its Value as body; if it yields none, the
            // fallback ?? 500 makes it 500.
            try
            {
                // A fresh application module is built for each call, and the second argument is
                // passed as null; nothing from the call is returned, so success is known only by
                // the absence of an exception.
                new VendaDiretasFabricaApplicationModulo().RealizaEmissao(Model, null);
                return Ok("Transação efetuada com sucesso.");
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the grid rows for the screen, filtered by the posted RequestVendaDiretasFabrica
        /// body, as the module builds them.
        /// </summary>
        [HttpPost("GetDynamicTableVendaDiretasFabrica")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<GetDynamicTableVendaDiretasFabricaModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetDynamicTableVendaDiretasFabricaModel>> GetDynamicTableVendaDiretasFabrica(RequestVendaDiretasFabrica Model)
        {
            try
            {
                return Ok(Modulo.GetDynamicTableVendaDiretasFabrica(Model));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Although this is a POST, under ApiController the three simple parameters bind from the
        /// query string, not the body, so a client must send empresa, revenda and proposta as query
        /// values.
        /// </summary>
        [HttpPost("GetVendaDiretasFabrica")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(VendaDiretaFabricaResponse))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VendaDiretaFabricaResponse> GetVendaDiretasFabrica(int empresa, int revenda, long proposta)
        {
            try
            {
                return Ok(Modulo.GetVendaDiretasFabrica(empresa, revenda, proposta));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Seller lookup for the screen, filtered by the posted FatVendedorSelRegistro.
        /// </summary>
        [HttpPost("SelRegVendedor")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegVendedor(FatVendedorSelRegistro filtros)
        {
            try
            {
                // The static call only prepares the lookup; execute must run before the object is
                // returned, otherwise the response would carry the prepared object without the
                // results of running it.
                var Busca = FatVendedorModulo.SelRegistroBuscaVendedor(filtros);
                Busca.execute();
                return Ok(Busca);
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Model and model year lookup; unlike most actions here, only 200 and 500 are declared as
        /// response types, though the shared catch can still return whatever status the exception
        /// manager gives.
        /// </summary>
        [HttpPost("SelRegistroModelo")]
		[ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
		[ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroModeloAnoModeloRequest pFiltro){
			try{
				// A new VeiModeloModulo is built per request and its lookup result is returned
				// unchanged.
				var listaBusca = new VeiModeloModulo().SelRegistroModeloAnoModelo(pFiltro);
				return Ok(listaBusca);
			}
			catch (System.Exception ex){
				var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The posted body binds to a VeiCombustivelModulo object, which is then passed as the
        /// filter to a separate, newly built instance of the same type.
        /// </summary>
        [HttpPost("SelRegistroVeiCombustivel")]
		[ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
		[ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroVeiCombustivel(VeiCombustivelModulo pFiltro){
			try{
				var listaBusca = new VeiCombustivelModulo().SelRegistroVeiCombustivel(pFiltro);
				return Ok(listaBusca);
			}
			catch (System.Exception ex){
				var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
			}
		}

		/// <summary>
		/// Supplier lookup that takes no input from the request.
		/// </summary>
		[HttpPost("SelRegistroFornecedor")]
		[ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
		[ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroFornecedor(){
			try{
                // Called through a static member with a fixed argument, so every request receives
                // the same query.
                var listaBusca = FatClienteSelRegistroModulo.SelRegistroFornecedor("");
                return Ok(listaBusca);
			}
			catch (System.Exception ex){
				var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
			}
		}

		/// <summary>
		/// Fiscal operation code lookup, filtered by the posted
		/// SelRegistroCodfiscalOperacaoRequest; like the model lookup it declares only 200 and 500.
		/// </summary>
		[HttpPost("SelRegistroCFO")]
		[ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
		[ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroCFO(SelRegistroCodfiscalOperacaoRequest pFiltro){
			try{
				var SelregistroCFO = new FatCodfiscalOperacaoModulo().SelRegistroCodfiscalOperacao(pFiltro);
				return Ok(SelregistroCFO);
			}
			catch (System.Exception ex){
				var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
			}
		}

        /// <summary>
        /// GET endpoint keyed by the user id in the route; the module decides which screen inputs
        /// that user sees.
        /// </summary>
        [HttpGet("ObterInputsVisiveis/{Usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(InputsVisiveisModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InputsVisiveisModel> ObterInputsVisiveis(int Usuario)
        {
            try
            {
                return Ok(Modulo.ObterInputsVisiveis(Usuario));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Reads sale control data through VeiPropostaModulo, not the controller's own module;
        /// Proposta is an int here, while GetVendaDiretasFabrica takes it as long.
        /// </summary>
        [HttpGet("GetControleVendaDireta/{Empresa}/{Revenda}/{Proposta}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ControleVendaDiretaModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ControleVendaDiretaModel> GetControleVendaDireta(int Empresa, int Revenda, int Proposta)
        {
			// The proposal module is constructed before the try block, so only the call below runs
			// under the shared exception handling.
			var propostaModulo = new VeiPropostaModulo();
            try
            {
                return Ok(propostaModulo.GetControleVendaDireta(Empresa, Revenda, Proposta));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Lists the standard descriptions for the company given in the route, through a new
        /// VeiDescricaoPadraoModulo per request.
        /// </summary>
        [HttpGet("GetDescricaoPadrao/{Empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<DescricaoPadraoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DescricaoPadraoModel>> GetDescricaoPadrao(int Empresa)
        {
            try
            {
                return Ok(new VeiDescricaoPadraoModulo().GetDescricaoPadrao(Empresa));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Asks the controller's module to compose a standard vehicle description from the posted
        /// request and returns the composed text as a plain string.
        /// </summary>
        [HttpPost("MontaDescricaoPadrao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> MontaDescricaoPadrao(RequestDescricaoPadraoVeiculoModel request)
        {
            try
            {
                return Ok(Modulo.MontaDescricaoPadrao(request));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

		/// <summary>
		/// The route name SelRegistroModeloNf differs from the method name
		/// SelregistroModeloNfUsoFiscal, so clients must call the route name.
		/// </summary>
		[HttpPost("SelRegistroModeloNf")]
		[ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
		[ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelregistroModeloNfUsoFiscal(SelregistroModeloNfFiscal pFiltro){
			try{
				// Uses the field created with the controller instead of a per-call instance, and
				// returns its result unchanged.
				var SelregistroModeloNfUsoFiscal = modeloNFLivroFiscalModulo.SelregistroModeloNfUsoFiscal(pFiltro);
				return Ok(SelregistroModeloNfUsoFiscal);
			}
			catch (System.Exception ex){
				var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
			}
		}
	}
}
