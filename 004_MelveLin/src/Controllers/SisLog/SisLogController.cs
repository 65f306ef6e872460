/*
 * Exposes the SisLog HTTP API: log queries and export, application log writes, log configuration
 * maintenance, and the selection lists that feed the search screen. Each action hands its
 * arguments to one of four module objects, to GerUsuario, or to the static SisLogSingleton, and
 * returns the result as 200. Every action wraps its call in the same try/catch, which sends any
 * exception through ExceptionManager.RetornaMensagemDeErro and uses the status code it reports,
 * falling back to 500. The three log-writing actions accept only logs whose Processo is
 * EnumListaProcessos.ConsoleApi and answer 412 for any other process.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.SisLog.Modulo;
using MelveLin.DTO.Results.SisLog;
using MelveLin.DTO.Requests.SisLog;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Geral.Compartilhado.Modulo;

namespace MelveLin.Controllers.SisLog
{
	/// <summary>
	/// Controler base para os métodos relativas ao módulo sisLog
	/// </summary>
	[Route("SisLog")]
	[ApiController]
	public class SisLogController : ControllerBase
	{
		/// <summary>
		/// The modules are created with the controller instance instead of being injected, so each
		/// controller instance has its own copies. None of these fields is ever reassigned.
		/// </summary>
		private readonly SisProcessoLogModulo sisProcessoModulo = new SisProcessoLogModulo();
		private readonly SisOperacaoLogModulo sisOperacaoModulo = new SisOperacaoLogModulo();
		private readonly SisLogConfigModulo sisConfiguracaoModulo = new SisLogConfigModulo();
		private readonly SisLogApoioModulo sisLogApoio = new SisLogApoioModulo();

		#region MÉTODOS GET
		/// <summary>
		/// The 412 entries in these ProducesResponseType attributes only document responses. The
		/// actual status of an error comes from whatever RetornaMensagemDeErro reports in the catch
		/// blocks.
		/// </summary>
		[ProducesResponseType(typeof(SisLogConfiguraTelaPesquisaResult), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpGet("ConfiguracaoTelaConsulta/{usuario}")]
		public ActionResult<SisLogConfiguraTelaPesquisaResult> BuscaServicos(int usuario, bool? pesquisa = null)
		{
			try
			{
				// A request that leaves out the pesquisa query value reaches the module with true,
				// so GET ConfiguracaoTelaConsulta/7 behaves like
				// ConfiguracaoTelaConsulta/7?pesquisa=true.
				var resultado = sisProcessoModulo.ObterConfiguracaoTelaConsulta(usuario, pesquisa ?? true);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				// RetornaMensagemDeErro turns the exception into a response whose StatusCode may
				// be null. In that case 500 is used, and the mapped Value becomes the body.
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(SelRegistro), 200)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpGet("SelRegistroEmpresas/{usuario}")]
		public ActionResult<SelRegistro> BuscaSelRegistroSisLogEmpresa(int usuario)
		{
			try
			{
				// The user id from the route is the only input, and the module's selection object
				// goes back unchanged.
				var resultado = sisLogApoio.SelRegistroSisLogEmpresa(usuario);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(SelRegistro), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpGet("SelRegistroRevendas/{empresas}")]
		public ActionResult<SelRegistro> BuscaSelRegistroSisLogRevenda(string empresas)
		{
			try
			{
				// The empresas route segment stays a string and is passed through unparsed, so any
				// format for several companies is up to SisLogApoioModulo.
				var resultado = sisLogApoio.SelRegistroSisLogRevenda(empresas);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(SelRegistro), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpPost("SelRegistroUsuarios")]
		public ActionResult<SelRegistro> BuscaSelRegistroSisLogUsuarios(SelRegistroPesquisaUsuarioRequest filtro)
		{
			try
			{
                // This is the only action that builds its collaborator per call instead of using a
                // field. It forwards the posted companies, resellers and user together with two
                // fixed true flags. A request without a body leaves filtro null, and the resulting
                // exception goes to the catch below.
                var resultado = new GerUsuario().SelecionarUsuarioEmpresas(filtro.Empresas, filtro.Revendas, filtro.Usuario, true, true);
                return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(SelRegistro), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpGet("SelRegistroSisLogOperacao/{processo}")]
		public ActionResult<SelRegistro> BuscaSelRegistroSisLogOperacao(int processo)
		{
			try
			{
				// The process id from the route selects the operations offered for that process.
				var resultado = sisOperacaoModulo.SelRegistroSisLogOperacao(processo);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}
		#endregion

		#region MÉTODOS POST
		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpPost("GravarLogAplicacao/{severidade}")]
		public ActionResult<string> GravarLogAplicacao(SisLogBaseModel logAplicacao, EnumListaSeveridades severidade)
		{
			try
			{
				// Only logs tagged with the ConsoleApi process may be written through this
				// endpoint. Logs from any other process are refused with 412 before anything is
				// written.
				if (logAplicacao.Processo == EnumListaProcessos.ConsoleApi)
				{
					var resultado = SisLogSingleton.GravarLog(logAplicacao, severidade);
					// An Id above zero counts as success. Zero or a negative Id means the write
					// did not happen, and the Descricao text is then returned with 412 instead of
					// 200.
					if (resultado.Id > 0)
					{
						return Ok(resultado.Descricao);
					}
					else
					{
						return StatusCode(412, resultado.Descricao);
					}
				}
				else
				{
					// The rejection message interpolates the enum value, so the client sees the
					// name of the only accepted process.
					return StatusCode(412, $"Este método somente pode ser usado para gravação de logs do processo de interface com o usuário {EnumListaProcessos.ConsoleApi}");
				}
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpPost("GravarLogAplicacaoAsync/{severidade}")]
		public ActionResult<string> GravarLogAplicacaoAsync(SisLogBaseModel logAplicacao, EnumListaSeveridades severidade)
		{
			try
			{
				if (logAplicacao.Processo == EnumListaProcessos.ConsoleApi)
				{
					// Nothing is done with a return value from GravarLogAsync, so the 200 below is
					// sent no matter how the write later turns out. A failure only reaches the
					// client if it is thrown before this call returns.
					SisLogSingleton.GravarLogAsync(logAplicacao, severidade);
					return Ok("Log gravado de forma assincrona");
				}
				else
				{
					return StatusCode(412, $"Este método somente pode ser usado para gravação de logs do processo de interface com o usuário {EnumListaProcessos.ConsoleApi}");
				}
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpPost("GravarLogExcecao/{severidade}/{tamanho}")]
		public ActionResult<string> GravarLogExcecao(SisLogBaseModel logAplicacao, EnumListaSeveridades severidade, int tamanho)
		{
			try
			{
				if (logAplicacao.Processo == EnumListaProcessos.ConsoleApi)
				{
					// A message of the requested size is generated and wrapped in a
					// BeltaroException. That exception is never thrown; it is built only so a
					// write can be exercised through the exception-log path.
					var texto = sisLogApoio.MontaMensagemTeste(tamanho);
					// Passing true to StackTrace captures file and line information from the
					// current call, so the logged exception carries this endpoint's stack.
					var e = new BeltaroException(texto, new StackTrace(true), null, "", null);
					// The single severity from the route becomes a severity mapping, because
					// GravarLogExcecaoAsync takes a mapping rather than one value.
					var severidades = SisLogApoioModulo.MontaMapeamentoSeveridadeUnica(severidade);
					SisLogSingleton.GravarLogExcecaoAsync(logAplicacao, e ,severidades);
					// The response asks the caller to check the log table later, because the write
					// is only started here and is not confirmed.
					return Ok("Log gravado de forma assincrona. Aguarde alguns segundos e consulte a tabela de logs para confirmar a gravação.");
				}
				else
				{
                    return StatusCode(412, $"Este método somente pode ser usado para gravação de logs do processo de interface com o usuário {EnumListaProcessos.ConsoleApi}");
				}
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(List<SisLogPesquisaResult>), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpPost("ObterLogs/{usuario}")]
		public ActionResult<List<SisLogPesquisaResult>> ObterLogs(SisLogPesquisaRequest filtro, int usuario)
		{
			try
			{
				// Filtering and any user-based scoping are done in SisLogSingleton.ObterLogs. The
				// list it returns is serialized as is.
				var resultado = SisLogSingleton.ObterLogs(filtro, usuario);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(SisLogConfigCompletaModel), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpGet("ObterConfiguracoes/{usuario}")]
		public ActionResult<SisLogConfigCompletaModel> ObterConfiguracoes(int usuario)
		{
			try
			{
				// The same ObterConfiguracaoCompleta call also supplies the configuration used by
				// the manual log deletion further down.
				var resultado = sisConfiguracaoModulo.ObterConfiguracaoCompleta(usuario);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpPost("GravarConfiguracaoFilial/{usuario}")]
		public ActionResult<string> GravarConfiguracaoFilial(SisLogConfigFilialModel configuracao, int usuario)
		{
			try
			{
				// On success the client gets a fixed confirmation text, since the module returns
				// nothing here. Validation failures can only surface as exceptions handled by the
				// catch.
				sisConfiguracaoModulo.GravarConfiguracaoFilial(configuracao, usuario);
				return Ok("Configuração gravada com sucesso.");
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpPost("GravarConfiguracaoProcesso/{usuario}")]
		public ActionResult<string> GravarConfiguracaoProcesso(SisProcessoLogModel configuracao, int usuario)
		{
			try
			{
				// Process-level settings follow the same pattern as the branch settings: a void
				// module call, then a fixed success message.
				sisConfiguracaoModulo.GravarConfiguracaoProcesso(configuracao, usuario);
				return Ok("Configuração gravada com sucesso.");
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpPost("GravarConfiguracaoEspecial/{usuario}")]
		public ActionResult<string> GravarConfiguracaoEspecial(SisLogConfigRetencaoEspecialModel configuracao, int usuario)
		{
			try
			{
				// Special retention settings are saved per user in the same way, and only
				// exceptions can turn the response into an error.
				sisConfiguracaoModulo.GravarConfiguracaoEspecial(configuracao, usuario);
				return Ok("Configuração gravada com sucesso.");
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpPost("GravarDetalhesConfiguracao/{usuario}")]
		public ActionResult<string> GravarDetalhesConfiguracao(SisLogConfigBaseModel configuracao, int usuario)
		{
			try
			{
				// Detail records use the base configuration model, so the module decides whether a
				// given record is inserted or updated.
				sisConfiguracaoModulo.GravarDetalhesConfiguracao(configuracao, usuario);
				return Ok("Configuração gravada com sucesso.");
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(List<SisLogListaBase>), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpGet("ObterListaEmpresas/{usuario}/{especial}")]
		public ActionResult<List<SisLogListaBase>> ObterListaEmpresas(int usuario, bool especial)
		{
			try
			{
				// The especial flag is forwarded as is and changes which companies the module
				// lists for the user.
				var resultado = sisConfiguracaoModulo.ObterListaEmpresas(usuario, especial);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(List<SisLogListaBase>), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpGet("ObterListaRevendas/{empresa}/{usuario}")]
		public ActionResult<List<SisLogListaBase>> ObterListaRevendas(int empresa, int usuario)
		{
			try
			{
				// Resellers are listed for one company id taken from the route, with the user
				// passed alongside it.
				var resultado = sisConfiguracaoModulo.ObterListaRevendas(empresa, usuario);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpDelete("ExcluirConfiguracaoFilial/{empresa}/{revenda}/{usuario}")]
		public ActionResult<string> ExcluirConfiguracaoFilial(int empresa, int revenda, int usuario)
		{
			try
			{
				// Unlike the save actions, the delete actions return the module's own result
				// string as the 200 body.
				var resultado = sisConfiguracaoModulo.ExcluirConfiguracaoFilial(empresa, revenda, usuario);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpDelete("ExcluirConfiguracaoProcesso/{processo}/{usuario}")]
		public ActionResult<string> ExcluirConfiguracaoProcesso(EnumListaProcessos processo, int usuario)
		{
			try
			{
				// The processo segment binds to EnumListaProcessos, so ASP.NET Core accepts either
				// the member name or its numeric value. A value it cannot convert reaches the
				// action as an invalid model state.
				var resultado = sisConfiguracaoModulo.ExcluirConfiguracaoProcesso(processo, usuario);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpDelete("ExcluirConfiguracaoEspecial/{empresa}/{revenda}/{processo}/{severidade}/{usuario}")]
		public ActionResult<string> ExcluirConfiguracaoEspecial(int empresa, int revenda, EnumListaProcessos processo, EnumListaSeveridades severidade, int usuario)
		{
			try
			{
				// A special configuration is identified by all four keys together (company,
				// reseller, process and severity), and all four are forwarded with the user.
				var resultado = sisConfiguracaoModulo.ExcluirConfiguracaoEspecial(empresa, revenda, processo, severidade, usuario);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpDelete("ExcluirConfiguracaoDetalhes/{id}/{usuario}")]
		public ActionResult<string> ExcluirConfiguracaoDetalhes(int id, int usuario)
		{
			try
			{
				// Detail records are deleted by their numeric id alone.
				var resultado = sisConfiguracaoModulo.ExcluirConfiguracaoDetalhes(id, usuario);
				return Ok(resultado);
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		[ProducesResponseType(typeof(string), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpDelete("TestaExclusao/{usuario}")]
		public ActionResult<string> ExclusaoManual(int usuario)
		{
			try
			{
				// Deletion runs with the user's full configuration loaded first, so retention
				// rules are read right before logs are removed. A false result still returns 200
				// and only changes the message.
				if (SisLogSingleton.ApagarLogs(sisConfiguracaoModulo.ObterConfiguracaoCompleta(usuario), usuario))
				{
					return Ok("Logs antigos foram excluidos.");
				}
				else
				{
					return Ok("Não haviam logs antigos para serem excluidos.");
				}
			}
			catch (Exception exception)
			{
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}

		/// <summary>
		/// The usuario parameter is not part of the route template, so it binds from the query
		/// string while filtro binds from the body. Without a query value usuario is 0.
		/// </summary>
		[ProducesResponseType(typeof(byte[]), 200)]
		[ProducesResponseType(typeof(string), 412)]
		[ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
		[HttpPost("ExportarLogs")]
		public ActionResult ExportarLogs(SisLogPesquisaRequest filtro, int usuario)
		{
			try
			{
				var resultado = SisLogSingleton.ExportarLogs(filtro, usuario);
				// The export bytes are returned as an octet-stream download under a fixed .xls
				// file name. The content type does not depend on how SisLogSingleton formats the
				// bytes.
				return File(resultado, "application/octet-stream", "ArquivoLogs.xls");
			}
			catch (Exception exception)
			{
				// Because the action returns a plain ActionResult, errors go back as a
				// status-coded body rather than as a file.
				var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
				return StatusCode(response.StatusCode ?? 500, response.Value);
			}
		}
		#endregion
	}
}
