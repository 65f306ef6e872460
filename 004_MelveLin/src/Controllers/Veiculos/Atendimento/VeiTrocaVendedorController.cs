/*
 * Exposes the seller-swap screen over HTTP under one base route: a POST hands the request body to
 * VeiTrocaVendedorModulo to perform the swap, and two GETs list sellers by department and
 * departments for an empresa/revenda pair. Every action has the same error path: any exception is
 * passed to ExceptionManager, whose status code is returned with its value, or 500 when it gives
 * none.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.Atendimento {
	[Route(rota)]
	[ApiController]
	public class VeiTrocaVendedorController : ControllerBase {
		private const string rota = "Veiculos/Atendimento/TrocaVendedor";
		/// <summary>
		/// Built once with the controller and used only by the POST action; the GET actions create
		/// their own helpers instead.
		/// </summary>
		readonly VeiTrocaVendedorModulo modulo = new();

		[AcceptVerbs("POST")]
		[Route("")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> TrocaVendedor(VeiParametrosTrocaVendedorModel parametros) {
			try {
				// If this throws, the success text below is never returned and the catch maps the
				// exception to an error response.
				modulo.TrocaVendedor(parametros);
				return Ok("Transação efetuada com sucesso.");
			} catch (Exception Ex) { var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex); return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value); }
		}

		[AcceptVerbs("GET")]
		[Route("Vendedor/{empresa}/{revenda}")]
		[ProducesResponseType(200, Type = typeof(List<FatVendedorDepartamento>))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<FatVendedorDepartamento>> ObterListaVendedor(int empresa, int revenda) {
			try {
				// A fresh module is created on each call, so no seller data is kept between
				// requests.
				FatVendedorModulo fatVend = new();

				return Ok(fatVend.ObterListaVendedorDepartamento(empresa, revenda));
			} catch (Exception Ex) { var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex); return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value); }
		}

		[AcceptVerbs("GET")]
		[Route("Departamento/{empresa}/{revenda}")]
		[ProducesResponseType(200, Type = typeof(List<GerDepartamentoModel>))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<List<GerDepartamentoModel>> ObterListaDepartamento(int empresa, int revenda) {
			try {
				// empresa and revenda go into the constructor, which is why SelecionaDepartamento
				// is called without arguments.
				GerDepartamento dep = new(empresa, revenda);

				return Ok(dep.SelecionaDepartamento());
			} catch (Exception Ex) { var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex); return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value); }
		}
	}
}
