/*
 * Handles test-drive scheduling for vehicles: searching and saving the agenda, altering or
 * deleting an FAA test-drive record, and listing sellers. ObterAgenda and GravarAgenda go through
 * the controller's shared AgendaTestDriveModulo field. The FAA actions build a new TestDriveModulo
 * on each call from the request body. Failures get the status chosen by the error handler, or 500
 * if it chose none, except in ObterAgenda, which returns 400, and SelRegistroVendedoresFAA, which
 * catches nothing.
 */
using System;
using System.Collections.Generic;
using MelveLin.Faturamento.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Results.Veiculo;

namespace MelveLin.Controllers.Veiculos
{
	[Route("Veiculos/TestDrive/[controller]")]
	[ApiController]
	public class AgendaTestDriveController : ControllerBase
	{
		/// <summary>
		/// Created along with the controller, so it lives as long as that instance and serves both
		/// ObterAgenda and GravarAgenda.
		/// </summary>
		private readonly AgendaTestDriveModulo modulo = new AgendaTestDriveModulo();

		[MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
		[HttpPost("ObterAgenda")]

		[ProducesResponseType(200, Type = typeof(IList<ProcurarAgendaResult>))]
		[ProducesResponseType(400, Type = typeof(string))]
		public IActionResult ObterAgenda([FromBody] ProcurarAgendaRequest request)
		{
			try
			{
				return Ok(modulo.ProcurarAgenda(request));
			}
			catch (Exception ex)
			{
				return BadRequest(Conexao.GetInstance()
										 .RetornaMensagemUsuario(ex));
			}
		}

		[HttpPost("GravarAgenda")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public IActionResult GravarAgenda([FromBody] GravarAgendaRequest request)
		{
			try
			{
				modulo.GravarAgenda(request);
				// The fixed success text is returned only after GravarAgenda finishes without
				// throwing.
				return Ok("Agendamento realizado com sucesso!");
			}
			catch (Exception ex)
			{
				ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}


		[AcceptVerbs("PUT")]
		[Route("PutAgendaTestDriveFAA")]

		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> PutAgendaTestDriveFAA(VeiAgendaTestDriveFAA identificador)
		{
			try
			{
				// The same identificador is given both to the constructor and to the method call.
				new TestDriveModulo(identificador).PutTestDriveFAA(identificador);
				// Formats to "Registro alterado com sucesso!".
				return Ok(string.Format("{0} alterado com sucesso!", "Registro"));
			}
			catch (Exception ex)
			{
				ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}

		[AcceptVerbs("POST")]
		[Route("DeleteAgendaTestDriveFAA")]

		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> DeleteAgendaTestDriveFAA(VeiAgendaTestDriveFAA identificador)
		{
			try
			{
				new TestDriveModulo(identificador).DeleteTestDriveFAA(identificador);
				// Formats to "O TestDrive agendado foi excluído(s) com sucesso!".
				return Ok(string.Format("{0} excluído(s) com sucesso!", "O TestDrive agendado foi"));
			}
			catch (Exception ex)
			{
				ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}
		/// <summary>
		/// There is no try/catch here, so exceptions leave the action unconverted; the bound
		/// pFiltro is passed to a newly created FatVendedorModulo.
		/// </summary>
		[AcceptVerbs("POST")]
		[Route("SelRegistroVendedoresFAA")]
		public MelveLin.Utils.CNPComponentes.SelRegistro SelRegistroVendedoresFAA(FatVendedorModulo pFiltro)
		{
			return new FatVendedorModulo().SelRegistroVendedorFAA(pFiltro);
		}
	}
}
