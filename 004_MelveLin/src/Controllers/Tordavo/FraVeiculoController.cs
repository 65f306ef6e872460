/*
 * Exposes vehicle lookup data for the Tordavo area as POST endpoints under the Tordavo/FraVeiculo
 * route: segments, manufacturers, models, years, versions and systems, plus a plate lookup and two
 * catalogue-link operations. Catalogue data comes from the data service in up to three shapes: a
 * plain response, a paged result, and a fixed selection list. The plate and catalogue-link calls
 * go to the vehicle service instead. Every action makes one service call, wraps its result in Ok
 * for a 200, and hands any exception to the shared exception manager, whose status code becomes
 * the response status, or 500 when it has none. The actions share no state besides the two service
 * fields and need no call order among themselves.
 */
using System;
using MelveLin.Application.Tordavo.Services;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.DTO.Responses.Tordavo;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Tordavo
{
	/// <summary>
	/// Utilizado para Funcionalidades relacionadas ao Veículo da Tordavo
	/// </summary>
	[Route("Tordavo/FraVeiculo")]
	[ApiController]
	public class FraVeiculoController : ControllerBase
	{
		/// <summary>
		/// Built by the field initializer rather than injected, so each controller instance creates
		/// its own service. With ASP.NET Core's default per-request controller activation, that
		/// means a fresh instance per request. It serves every Segmento, Montadora, VeiculoModelo,
		/// Ano, Versao and Sistema action.
		/// </summary>
		private readonly FraVeiculoDadosService fraVeiculoDados = new();

		/// <summary>
		/// Used only by the plate lookup and the two catalogue-link actions, and created the same
		/// way as the data service field above.
		/// </summary>
		private readonly FraVeiculoService fraVeiculoService = new();

		#region Segmento

		/// <summary>
		/// Retorna os dados Segmento da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("Segmento")]
		[ProducesResponseType(200, Type = typeof(FraSegmentoResponse))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FraSegmentoResponse> Segmento(FraMelveLinSegmentoRequest request)
		{
			// With [ApiController], a complex parameter such as this request binds from the JSON
			// body. An invalid model is answered with 400 before this method body runs, so that
			// case never reaches the catch below.
			try
			{
				// Ok wraps the result in a 200 object result. Serialization runs after the action
				// returns and outside this try, so a failure while writing the response is not
				// turned into an error payload here.
				return Ok(fraVeiculoDados.ObterSegmento(request));
			}
			catch (Exception ex)
			{
				// Catches every exception thrown synchronously by the service call. Inside this
				// namespace the bare name ExceptionManager resolves to the
				// MelveLin.ExceptionManager namespace, so the class must be written with the
				// repeated qualifier.
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// The status comes from the exception manager's result, with 500 used when its
				// StatusCode is null. The 412 listed in the attributes therefore appears only when
				// the manager returns it. Value is sent as the response body unchanged.
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os dados Segmento da Tordavo. com paginação
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("SegmentoPaginado")]
		[ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SegmentoCod>))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SQLPaginacaoResultado<SegmentoCod>> SegmentoPaginado(
			SQLPaginacaoRequest<FraMelveLinSegmentoFiltro, FraMelveLinSegmentoRequest> request)
		{
			try
			{
				// Same method name as in the Segmento action, but the paged request type makes the
				// compiler bind a different overload, which yields a SQLPaginacaoResultado of
				// SegmentoCod instead of the full response. Changing this parameter's type changes
				// which overload runs.
				return Ok(fraVeiculoDados.ObterSegmento(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os registros de segmento da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("SelRegistroSegmento")]
		[ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<SegmentoCod>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistroListaFixa<SegmentoCod>> SelRegistroSegmento(
			FraMelveLinSegmentoRequest request)
		{
			try
			{
				// Takes the same unpaged request type as the Segmento action but returns the rows
				// wrapped as SelRegistroListaFixa, the selection-list shape the other SelRegistro
				// actions also return.
				return Ok(fraVeiculoDados.SelRegistroSegmento(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		#endregion Segmento

		#region VeiculoPorPlaca

		/// <summary>
		/// Recupera veículos na Tordavo por placa.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("VeiculoPorPlaca")]
		[ProducesResponseType(200, Type = typeof(FraVeiculoPlacaResponse))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FraVeiculoPlacaResponse> VeiculoCategoriaPorPlaca(int empresa, int revenda, string placa)
		{
			// Unlike the other actions, these three simple-typed parameters are inferred by
			// [ApiController] to bind from the query string. Callers send empresa, revenda and
			// placa as query values even though the verb is POST. Clients reach this action
			// through the VeiculoPorPlaca route, not the method name.
			try
			{
				// Goes to the vehicle service rather than the data service and passes the three
				// values through unchanged.
				return Ok(fraVeiculoService.ObterVeiculoPorPlaca(empresa, revenda, placa));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		#endregion VeiculoPorPlaca

		#region Montadora

		/// <summary>
		/// Retorna os dados Montadora da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("Montadora")]
		[ProducesResponseType(200, Type = typeof(FraMontadoraResponse))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FraMontadoraResponse> Montadora(FraMelveLinMontadoraRequest request)
		{
			try
			{
				// Follows the Segmento overload pattern: this unpaged request selects the
				// ObterMontadora overload returning FraMontadoraResponse, while MontadoraPaginado
				// below passes the paged wrapper.
				return Ok(fraVeiculoDados.ObterMontadora(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os dados Montadora da Tordavo. com paginação
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("MontadoraPaginado")]
		[ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<MontadoraCod>))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SQLPaginacaoResultado<MontadoraCod>> MontadoraPaginado(SQLPaginacaoRequest<FraMelveLinMontadoraFiltro,
			FraMelveLinMontadoraRequest> request)
		{
			try
			{
				// The two type arguments of SQLPaginacaoRequest decide which ObterMontadora
				// overload is bound. Here the result is a paged SQLPaginacaoResultado of
				// MontadoraCod.
				return Ok(fraVeiculoDados.ObterMontadora(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os registros de montadora da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("SelRegistroMontadora")]
		[ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<MontadoraCod>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistroListaFixa<MontadoraCod>> SelRegistroMontadora(
			FraMelveLinMontadoraRequest request)
		{
			try
			{
				// Reuses the unpaged manufacturer request and returns a SelRegistroListaFixa of
				// MontadoraCod rather than the response object.
				return Ok(fraVeiculoDados.SelRegistroMontadora(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		#endregion Montadora

		#region VeiculoModelo

		/// <summary>
		/// Retorna os dados VeiculoModelo da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("VeiculoModelo")]
		[ProducesResponseType(200, Type = typeof(FraVeiculoModeloResponse))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FraVeiculoModeloResponse> VeiculoModelo(FraMelveLinVeiculoModeloRequest request)
		{
			try
			{
				// The unpaged model query returns the whole response object. The paged and
				// selection-list variants below return DTO.Models.Tordavo.FraVeiculoModelo items
				// instead.
				return Ok(fraVeiculoDados.ObterVeiculoModelo(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os dados VeiculoModelo da Tordavo. com paginação
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("VeiculoModeloPaginado")]
		[ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<DTO.Models.Tordavo.FraVeiculoModelo>))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SQLPaginacaoResultado<DTO.Models.Tordavo.FraVeiculoModelo>> VeiculoModeloPaginado(
			SQLPaginacaoRequest<FraMelveLinVeiculoModeloFiltro, FraMelveLinVeiculoModeloRequest> request)
		{
			try
			{
				// The paged request selects the overload that returns FraVeiculoModelo items
				// inside a SQLPaginacaoResultado, matching the type named in the action signature.
				return Ok(fraVeiculoDados.ObterVeiculoModelo(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os registros de veiculoModelo da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("SelRegistroModelo")]
		[ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<DTO.Models.Tordavo.FraVeiculoModelo>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistroListaFixa<DTO.Models.Tordavo.FraVeiculoModelo>> SelRegistroModelo(
			FraMelveLinVeiculoModeloRequest request)
		{
			try
			{
				// Same request type as VeiculoModelo, but this call returns the model rows as a
				// fixed selection list.
				return Ok(fraVeiculoDados.SelRegistroModelo(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		#endregion VeiculoModelo

		#region Ano

		/// <summary>
		/// Retorna os dados de Ano da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("Ano")]
		[ProducesResponseType(200, Type = typeof(FraAnoResponse))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FraAnoResponse> Ano(FraMelveLinAnoRequest request)
		{
			try
			{
				// The unpaged year request selects the ObterAno overload that returns
				// FraAnoResponse.
				return Ok(fraVeiculoDados.ObterAno(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os dados de Ano da Tordavo. com paginação
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("AnoPaginado")]
		[ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<DTO.Models.Tordavo.FraAno>))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SQLPaginacaoResultado<DTO.Models.Tordavo.FraAno>> AnoPaginado(
			SQLPaginacaoRequest<FraMelveLinAnoFiltro, FraMelveLinAnoRequest> request)
		{
			try
			{
				// Passing the paged wrapper binds the ObterAno overload that returns a
				// SQLPaginacaoResultado of FraAno, so the same method name yields a different
				// shape than the Ano action.
				return Ok(fraVeiculoDados.ObterAno(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os registros de Ano da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("SelRegistroAno")]
		[ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<DTO.Models.Tordavo.FraAno>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistroListaFixa<DTO.Models.Tordavo.FraAno>> SelRegistroAno(
			FraMelveLinAnoRequest request)
		{
			try
			{
				// Returns the years as a SelRegistroListaFixa of FraAno built from the same
				// unpaged request the Ano action takes.
				return Ok(fraVeiculoDados.SelRegistroAno(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		#endregion Ano

		#region Versao

		/// <summary>
		/// Retorna os dados Versao da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("Versao")]
		[ProducesResponseType(200, Type = typeof(FraVersaoResponse))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FraVersaoResponse> Versao(FraMelveLinVersaoRequest request)
		{
			try
			{
				// The unpaged version request selects the ObterVersao overload that returns
				// FraVersaoResponse.
				return Ok(fraVeiculoDados.ObterVersao(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os dados Versao da Tordavo. com paginação
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("VersaoPaginado")]
		[ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<DTO.Models.Tordavo.FraVersao>))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SQLPaginacaoResultado<DTO.Models.Tordavo.FraVersao>> VersaoPaginado(
			SQLPaginacaoRequest<FraMelveLinVersaoFiltro, FraMelveLinVersaoRequest> request)
		{
			try
			{
				// The paged wrapper binds the ObterVersao overload returning a
				// SQLPaginacaoResultado of FraVersao.
				return Ok(fraVeiculoDados.ObterVersao(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os registros de Versao da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("SelRegistroVersao")]
		[ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<DTO.Models.Tordavo.FraVersao>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistroListaFixa<DTO.Models.Tordavo.FraVersao>> SelRegistroVersao(
			FraMelveLinVersaoRequest request)
		{
			try
			{
				// Selection-list form of the version data, taking the unpaged request type.
				return Ok(fraVeiculoDados.SelRegistroVersao(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		#endregion Versao

		#region Sistema

		/// <summary>
		/// Retorna os dados Sistema da Tordavo. com paginação
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("SistemaPaginado")]
		[ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<DTO.Models.Tordavo.FraSistema>))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SQLPaginacaoResultado<DTO.Models.Tordavo.FraSistema>> SistemaPaginado(
			SQLPaginacaoRequest<FraMelveLinSistemaFiltro, FraMelveLinSistemaRequest> request)
		{
			try
			{
				// In this controller, ObterSistema is reached only with the paged wrapper, and it
				// returns a SQLPaginacaoResultado of FraSistema.
				return Ok(fraVeiculoDados.ObterSistema(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		/// <summary>
		/// Retorna os registros de Sistema da Tordavo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("SelRegistroSistema")]
		[ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<DTO.Models.Tordavo.FraSistema>))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistroListaFixa<DTO.Models.Tordavo.FraSistema>> SelRegistroSistema(
			FraMelveLinSistemaRequest request)
		{
			try
			{
				// Takes the plain system request and returns the rows as a SelRegistroListaFixa of
				// FraSistema.
				return Ok(fraVeiculoDados.SelRegistroSistema(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}

		#endregion
		#region VW

		/// <summary>
		/// Retorna info se o veiculo esta vinculado e precorrencias do cat
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("ConsultaVeiculoVinculadoCatalogo")]
		[ProducesResponseType(200, Type = typeof(FraVeiculoVinculadoCatalogoResponse))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FraVeiculoVinculadoCatalogoResponse> ConsultaVeiculoVinculadoCatalogo(FraVeiculoRequest request)
		{
			try
			{
				// Uses the same FraVeiculoRequest and response type as VinculaVeiculoCatalogo
				// below, so a query and a link operation report the vehicle's catalogue link in
				// one shape.
				return Ok(fraVeiculoService.ConsultaVeiculoVinculadoCatalogo(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}
        /// <summary>
        /// Vincula o veiculo ao catalogo e retorna info do vinculo
        /// </summary>
        [AcceptVerbs("POST")]
		[Route("VinculaVeiculoCatalogo")]
		[ProducesResponseType(200, Type = typeof(FraVeiculoVinculadoCatalogoResponse))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<FraVeiculoVinculadoCatalogoResponse> VinculaVeiculoCatalogo(FraVeiculoRequest request)
		{
			try
			{
				// Delegates the linking to the vehicle service and returns its response. Any
				// failure is reported only through the status and body from the exception manager,
				// and this controller performs no cleanup of its own.
				return Ok(fraVeiculoService.VinculaVeiculoCatalogo(request));
			}
			catch (Exception ex)
			{
				var returnExcpetion = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(returnExcpetion.StatusCode ?? 500, returnExcpetion.Value);
			}
		}
        #endregion
    }
}
