/*
 * An ASP.NET Core API controller for the RENNOTIA StarClass after-sales screens. Each action
 * delegates to a module class: it can read the next file name, download the StarClass file as a
 * zip, feed the lookup selectors for dealer, group, department, service type and transaction type,
 * or render a checklist report as PDF. Every action wraps its module call in the same try/catch,
 * which turns any exception into a status code and body through
 * ExceptionManager.RetornaMensagemDeErro. Most modules are created fresh per call; the report
 * module is held in a field created with the controller instance.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net.Mime;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
	[Route(rota)]
	[ApiController]
	public class RennotiaMontaStarClassController : ControllerBase
	{
		/// <summary>
		/// Used by the class-level Route attribute, so every action's route template is appended to
		/// this prefix.
		/// </summary>
		const string rota = "Fabrica/RENNOTIA/PosVendas/MontaStarClass";

		[HttpGet("ObterNomeArquivoAtual/{empresa}/{revenda}")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> ObterNomeArquivoAtual(int empresa, int revenda)
		{
			try
			{
				// Passes false for both flags, while the download action passes true for the first
				// one with the same empresa and revenda.
				return Ok(new RENNOTIAParametroModulo().ProximoNomeArquivo(empresa, revenda, false, false));
			}
			catch (Exception ex)
			{
				var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// When the mapped error carries no status code, the response falls back to 500.
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}

		[HttpPost("ObterRelatorioArquivoStarClass/{usuario}")]
		[ProducesResponseType(200, Type = typeof(byte[]))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<byte[]> ObterRelatorioArquivoStarClass(RennotiaMontaStarClassParametrosModel parametros, int usuario)
		{
			try
			{
				// The name is produced before the content is built, so the module receives the
				// same name that labels the downloaded file.
				string name = new RENNOTIAParametroModulo().ProximoNomeArquivo(parametros.Empresa, parametros.Revenda, true, false);

				var conteudo = new RennotiaMontaStarClassModulo().ObterRelatorioArquivoStarClass(parametros, usuario, name);

				// Passing a download name makes File send an attachment disposition, so the client
				// saves the bytes as name plus ".zip".
				return File(conteudo, "application/octet-stream", name + ".zip");
			}
			catch (Exception ex)
			{
				var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// Same error mapping as the other actions: a null StatusCode becomes 500.
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}

		[HttpPost("SelRegistroRevenda")]
		[ProducesResponseType(200, Type = typeof(SelRegistro))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroRevenda(SelRegistroGerRevendaModel pFiltro)
		{
			try
			{
				return Ok(new GerRevendaModulo().SelRegistroRevenda(pFiltro, 0, true));
			}
			catch (Exception ex)
			{
				var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}

		[HttpPost("SelRegistroGrupo")]
		[ProducesResponseType(200, Type = typeof(SelRegistro))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroGrupo(BuscaSelRegistro pFiltro)
		{
			try
			{
				return Ok(new PecGrupoModulo().SelPecGruposMarca(pFiltro, true, ".", ",", "Marca;Grupo"));
			}
			catch (Exception ex)
			{
				var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}

		[HttpPost("SelRegistroGerDepartamento")]
		[ProducesResponseType(200, Type = typeof(SelRegistro))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroGerDepartamento(GerDepartamentoModuloSelRegistro pFiltro)
		{
			try
			{
				return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 9, true));
			}
			catch (Exception ex)
			{
				var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}

		[HttpPost("SelRegistroOfiTipoServico")]
		[ProducesResponseType(200, Type = typeof(SelRegistro))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroOfiTipoServico(OfiTipoServicoClienteSelRegistro filtro)
		{
			try
			{
				return Ok(MelveLin.Oficina.Modulo.OfiTipoServicoModulo.SelRegistroOfiTipoServico(filtro, true, 1));
			}
			catch (Exception ex)
			{
				var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}

		[HttpPost("SelRegistroTipoTransacao")]
		[ProducesResponseType(200, Type = typeof(SelRegistro))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroTipoTransacao(BuscaSelRegistro filtro)
		{
			try
			{
				return Ok(new MelveLin.Faturamento.Modulo.FatTipoTransacaoModulo().SelRegistroTipoTransacao(filtro, 7, true));
			}
			catch (Exception ex)
			{
				var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}

		/// <summary>
		/// Built once when the controller is constructed and shared by both report branches below.
		/// </summary>
		private readonly RelatorioRennotiaInfoCheckListStarClassModulo relRennotiaInfoCheckListStarClassModulo = new RelatorioRennotiaInfoCheckListStarClassModulo();

		[HttpPost, Route("RelatorioInfoCheckListStarClass")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(string))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult RelatorioInfoCheckListStarClass(InfoCheckListStarClassRequest request)
		{
			byte[] arquivo = null;
			ContentDisposition contentDisposition;
			string fileName = "";
			try
			{
				// Only Resumo and Analitico are handled. Each branch chooses the generator and the
				// base name used in the Content-Disposition header, and each gets its own new
				// OfiOrdemServicoModulo.
				switch (request.TipoRelatorio)
				{
					case EnumTipoRelatorio.Resumo:
						arquivo = relRennotiaInfoCheckListStarClassModulo.GeraRelatorioResumo(request, new MelveLin.Oficina.Modulo.OfiOrdemServicoModulo());
						fileName = "RENNOTIAInfoCheckListStarClassResumo";
						break;
					case EnumTipoRelatorio.Analitico:
						arquivo = relRennotiaInfoCheckListStarClassModulo.GeraRelatorioAnalitico(request, new MelveLin.Oficina.Modulo.OfiOrdemServicoModulo());
						fileName = "RENNOTIAInfoCheckListStarClassAnalitico";
						break;
				}

				// Inline = true makes ToString produce an inline disposition, for example "inline;
				// filename=RENNOTIAInfoCheckListStarClassResumo", so browsers show the PDF instead
				// of saving it.
				contentDisposition = new System.Net.Mime.ContentDisposition
				{
					FileName = fileName, Inline = true
				};
				// The header is written by hand because giving File a download name would send an
				// attachment disposition, not an inline one.
				Response.Headers.Add("Content-Disposition", contentDisposition.ToString());
				// Tells browsers to trust the declared application/pdf type rather than sniff the
				// content.
				Response.Headers.Add("X-Content-Type-Options", "nosniff");

				// File is called without a download name, so it adds no disposition of its own and
				// the inline header above stays in effect.
				return File(arquivo, "application/pdf");
			}
			catch (Exception ex)
			{
				var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				// Exceptions from either generator are mapped the same way as in the other
				// actions.
				return StatusCode(erro.StatusCode ?? 500, erro.Value);
			}
		}
	}
}
