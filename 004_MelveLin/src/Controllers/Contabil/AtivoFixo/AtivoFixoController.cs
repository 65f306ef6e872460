/*
 * Exposes fixed-asset lookup endpoints under the AtivoFixo route, and each action builds a fresh
 * module object per request and returns its result with 200. The GET actions take route or query
 * values and pass them to the modules' SelRegistro or integration methods together with fixed
 * arguments. The POST actions hand the request body straight to a module call. No action catches
 * exceptions itself: the DefaultExceptionHandler filter on the class deals with them, and the
 * declared 500 response type describes that error body.
 */
using MelveLin.Contabilidade;
using MelveLin.Contabilidade.Modulo;
using MelveLin.Contabilidade.Modulo.AtivoFixo;
using MelveLin.DTO.Models.Configuracao.Cadastro;
using MelveLin.DTO.Models.Contabilidade.AtivoFixo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Filters;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Contabil.AtivoFixo
{
	[Route(rota)]
	[ApiController]
	[TypeFilter(typeof(MelveLin.Filters.DefaultExceptionHandler))]
	public class AtivoFixoController : MelveLinControllerBase<AtivoFixoController>
	{
		/// <summary>
		/// This is a constant so it can be used inside the Route attribute on the class, and every
		/// action path is appended to it, for example AtivoFixo/SelRegistroBemAfx.
		/// </summary>
		private const string rota = "AtivoFixo";

		[HttpGet("SelRegistroTipoMovimentoAfx/{identificador}")]
		[ProducesResponseType(200, Type = typeof(SelRegistro))]
		[ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroTipoMovimentoAfx(string identificador)
		{
			// The identifier comes from the path segment, and the empty string and false are
			// passed as fixed arguments on every call.
			SelRegistro retorno = new AfxTipoMovimentoModulo().SelRegistro(identificador, string.Empty, false);
			return Ok(retorno);
		}

		[HttpGet("SelRegistroContaPatrimonialAfx/{empresa}/{revenda}")]
		[ProducesResponseType(200, Type = typeof(SelRegistro))]
		[ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroContaPatrimonialAfx(int empresa, int revenda)
		{
			SelRegistro retorno = new AfxContaPatrimonialModulo().SelRegistro(empresa, revenda, string.Empty, false);
			return Ok(retorno);
		}

		[HttpGet("SelRegistroBemAfx")]
		[ProducesResponseType(200, Type = typeof(SelRegistro))]
		[ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroBemAfx([FromQuery] RequestSelRegistroBemAfxModel model)
		{
			// Empresa, Revenda and BemTransferencia are read from query string parameters bound
			// into the model, and the same empty string and false follow them.
			SelRegistro retorno = new AfxBemModulo().SelRegistro(model.Empresa, model.Revenda, model.BemTransferencia, string.Empty, false);
			return Ok(retorno);
		}

		[HttpGet("ObterDadosAfxIntegracao")]
		[ProducesResponseType(200, Type = typeof(ResponseAfxIntegracaoModel))]
		[ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
		public ActionResult<ResponseAfxIntegracaoModel> ObterDadosAfxIntegracao([FromQuery] RequestObterAfxIntegracaoModel model)
		{
			// Only Empresa and Revenda come from the request, because the third and fourth
			// arguments are always 0L and 1.
			ResponseAfxIntegracaoModel retorno = new AfxIntegracaoModulo().ObterDadosAfxIntegracao(model.Empresa, model.Revenda, 0L, 1);
			return Ok(retorno);
		}

		[HttpPostBeltaro("ExibeTabControlePatrimonial")]
		public ActionResult<Boolean> ExibeTabControlePatrimonial(ExibeTabRequestModel request)
		{
			return Ok(new GerRevendaModulo().ExibeTabControlePatrimonial(request));
		}

		[HttpPostBeltaro("RevendaAquisicao")]
		public ActionResult<RevendaAquisicaoModel> RevendaAquisicao(RevendaAquisicaoRequest request)
		{
			return Ok(new GerRevendaModulo().RevendaAquisicao(request));
		}

		[HttpPostBeltaro("SelRegistroCentroCusto")]
		public ActionResult<bool> SelRegistroCentroCusto(CtbCentroCustoModulo request)
		{
			// The body binds directly to a CtbCentroCustoModulo instance, and the static
			// SelRegistroCentroCusto turns it into the object that is executed here before it is
			// written into the response.
			var selRegistro = CtbCentroCustoModulo.SelRegistroCentroCusto(request);
			selRegistro.execute();
			return Ok(selRegistro);
		}

		[HttpPostBeltaro("DadosBem")]
		public ActionResult<DadosBemModel> DadosBem(DadosBemRequest request)
		{
			return Ok(new AfxBemModulo().DadosBem(request));
		}
	}
}
