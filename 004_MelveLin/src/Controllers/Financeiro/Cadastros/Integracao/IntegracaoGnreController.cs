/*
 * Exposes HTTP endpoints that forward route values or request bodies to module classes and wrap
 * each result in a response, covering GNRE parameters, the tax-per-UF table, revenue updates, lot
 * submission and result queries, and two record-selection lookups. Most actions share the modulo
 * field, which is created once per controller instance, so they all use the same
 * IntegracaoGnreModulo object. The two selection actions build a new module object on each call
 * instead. Each action catches any exception and passes it to
 * ExceptionManager.RetornaMensagemDeErro. The status code and body of the ObjectResult it returns
 * become the HTTP response.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.GNRE;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Financeiro.Cadastros.Integracao
{
	/// <summary>
	/// Classe Controladora de Integração GNRE
	/// </summary>
	[Route("[controller]")]
	[ApiController]
	public class IntegracaoGnreController : ControllerBase
	{

		#region Modulos

		/// <summary>
		/// Variavel para chamar a Classe Modulo IntegracaoGnreModulo.cs
		/// </summary>
		private readonly IntegracaoGnreModulo modulo = new IntegracaoGnreModulo();

		#endregion Modulos

		#region ParametrosGnre

		/// <summary>
		/// Obter os parametros da Gnre
		/// </summary>
		[Route("ObterParametrosGnre/{empresa}/{revenda}")]
		[ProducesResponseType(200, Type = typeof(FinGnreParametrosModel))]
		[ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		[AcceptVerbs("GET")]
		public ActionResult<FinGnreParametrosModel> ObterParametrosGnre(int empresa, int revenda)
		{
			// The empresa and revenda route segments must parse as integers. If they don't, model
			// binding fails before this body runs.
			try
			{
				// The module's result is returned as the 200 body exactly as it comes back, with
				// no checks here.
				return Ok(modulo.ObterParametrosGnre(empresa, revenda));
			}
			catch (Exception e)
			{
				// The ObjectResult's StatusCode is nullable. When it is null the response falls
				// back to 500, so a mapped error always carries a status.
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
			}
		}

		/// <summary>
		/// Cadastrar parametros da Gnre
		/// </summary>
		[Route("CadastrarParametrosGnre")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		[AcceptVerbs("POST")]
		public ActionResult<string> CadastrarParametrosGnre([FromBody] FinGnreParametrosModel model)
		{
			try
			{
				// The body is passed to the module unchanged. The success text below is only
				// returned if this call does not throw.
				modulo.CadastrarParametrosGnre(model);
				return Ok("Parâmetros GNRE cadastrados com sucesso!");
			}
			catch (Exception e)
			{
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				// This uses the same error mapping and 500 fallback as the other handlers, so a
				// module failure never leaves the action unhandled.
				return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
			}
		}

		#endregion ParametrosGnre

		#region GnreUFImposto

		/// <summary>
		/// Obter lista de FIN_GNRE_UF_IMPOSTO
		/// </summary>
		[Route("ObterListaFinGnreUFImposto/{empresa}/{revenda}")]
		[ProducesResponseType(200, Type = typeof(List<FinGnreUFImpostoModel>))]
		[ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		[AcceptVerbs("GET")]
		public ActionResult<List<FinGnreUFImpostoModel>> ObterListaFinGnreUFImposto(int empresa, int revenda)
		{
			// The list comes from the module for the given empresa and revenda pair and is
			// returned as the 200 body.
			try
			{
				return Ok(modulo.ObterListaFinGnreUFImposto(empresa, revenda));
			}
			catch (Exception e)
			{
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
			}
		}
		
		/// <summary>
		/// Cadastrar GNRE UF IMPOSTO
		/// </summary>
		[Route("CadastrarFinGnreUFImposto")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		[AcceptVerbs("PUT")]
		public ActionResult<string> CadastrarFinGnreUFImposto([FromBody] FinGnreUFImpostoModel model)
		{
			try
			{
				// This action is bound to PUT, while the update below is bound to POST. Callers
				// must use these exact verbs.
				modulo.CadastrarFinGnreUFImposto(model);
				return Ok("Imposto cadastrado com sucesso!");
			}
			catch (Exception e)
			{
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
			}
		}

		/// <summary>
		/// Atualizar FIN_GNRE_UF_IMPOSTO
		/// </summary>
		[Route("AtualizarFinGnreUFImposto/{tipoImposto}/{uf}")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		[AcceptVerbs("POST")]
		public ActionResult<string> AtualizarFinGnreUFImposto(char tipoImposto, string uf, [FromBody] FinGnreUFImpostoModel model)
		{
			try
			{
				// The tipoImposto and uf route values are passed alongside the body. With a char
				// parameter, the route segment must be a single character, so "IC" fails binding
				// while "I" works.
				modulo.AtualizarFinGnreUFImposto(tipoImposto, uf, model);
				return Ok("Imposto atualizado com sucesso!");
			}
			catch (Exception e)
			{
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
			}
		}

		/// <summary>
		/// Deletar FIN_GNRE_UF_IMPOSTO
		/// </summary>
		[Route("DeletarFinGnreUFImposto/{empresa}/{revenda}/{tipoImposto}/{uf}")]
		[ProducesResponseType(200, Type = typeof(string))]
		[ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
		[ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		[AcceptVerbs("DELETE")]
		public ActionResult<string> DeletarFinGnreUFImposto(int empresa, int revenda, char tipoImposto, string uf)
		{
		    try
		    {
		        // The record is identified only by the four route values. No body is read for this
		        // delete.
		        modulo.DeletarFinGnreUFImposto(empresa, revenda, tipoImposto, uf);
				return Ok("Imposto deletado com sucesso!");
		    }
		    catch (Exception e)
		    {
		        ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
		        // Errors map to a status and body in the same way as in the other handlers.
		        return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
		    }
		}

		#endregion

		#region Atualizar Receitas Gnre

		/// <summary>
		/// Atualizar GNRE das receitas
		/// </summary>
		[Route("AtualizarReceitas")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<string> AtualizarReceitas(AtualizarReceitasModel model)
        {
			// The model parameter has no [FromBody]. Under [ApiController], a complex-type
			// parameter is still bound from the request body by inference.
			try
			{
			    modulo.AtualizarReceitas(model);
				// The fixed message is returned only after the module call completes without
				// throwing.
				return Ok("Receitas atualizadas com sucesso!");
			}
			catch (Exception e)
			{
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
			}
        } 
		#endregion

		#region Integração Gnre

		/// <summary>
		/// Consultar configuração da UF - Integração Gnre
		/// </summary>
		[Route("GnreConfigUf")]
        [ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.Financeiro.Integracao.Gnre.GnreConfigUfResponse))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<MelveLin.DTO.Models.Financeiro.Integracao.Gnre.GnreConfigUfResponse> GnreConfigUf(MelveLin.DTO.Models.Financeiro.GnreConfigUFModel model)
        {
			// The body binds to GnreConfigUFModel, and the module returns a GnreConfigUfResponse,
			// which becomes the 200 body.
			try
			{
                return Ok(modulo.GnreConfigUF(model));
            }
			catch (Exception e)
			{
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
			}
        }

		/// <summary>
		/// Recepção de Lotes da Gnre - Integração Gnre
		/// </summary>
		[Route("GnreRecepcaoLote")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<string> GnreRecepcaoLote(MelveLin.DTO.Models.Financeiro.GnreRecepcaoLoteModel request)
        {
			try
			{
                // The string the module returns for the submitted lot is sent back directly as the
                // 200 body.
                return Ok(modulo.GnreRecepcaoLote(request));
            }
			catch (Exception e)
			{
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				// Here the status code is read straight from the ObjectResult's StatusCode.Value,
				// with no 500 default as in the other handlers.
				return StatusCode(objectResult.StatusCode.Value, objectResult.Value);
			}
        }

		/// <summary>
		/// Consulta do resultado do lote - Integração Gnre
		/// </summary>
		[Route("GnreResultadoLoteConsulta")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<string> GnreResultadoLoteConsulta(MelveLin.DTO.Models.Financeiro.GnreResultadoLoteModel request)
        {
			try
			{
                // The request is passed to GnreResultadoLote, and its string result becomes the
                // response body.
                return Ok(modulo.GnreResultadoLote(request));
            }
			catch (Exception e)
			{
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				// Errors map to a status and body in the same way as in the other handlers.
				return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
			}
        }

		#endregion

		#region Selegir/Consulta Registro

		/// <summary>
		/// Selegir e consultar o registro das receitas marcadas para enviar para a GNRE - Integração Gnre
		/// </summary>
		[Route("SelRegistroReceita")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroReceita([FromBody] SelRegistroGnreReceitaModulo filtro)
        {
			// The filter body is bound as a SelRegistroGnreReceitaModulo object. Its type is the
			// same module class that is instantiated below.
			try
			{
				// A new SelRegistroGnreReceitaModulo is created for this call instead of reusing
				// the modulo field. Its SelRegistro result converts implicitly to
				// ActionResult<SelRegistro>, which yields a 200.
				return new SelRegistroGnreReceitaModulo().SelRegistroGnreReceita(filtro);
            }
			catch (Exception e)
			{
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				// The attributes on this action declare 412 with a String body rather than
				// BeltaroExceptionModel. The response body is still whatever RetornaMensagemDeErro
				// puts in the ObjectResult.
				return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
			}
        }

		/// <summary>
		/// Selegir e consultar o registro das contas correntes para delegentes serem adicionadas na remessa - Integração Gnre
		/// </summary>
		[Route("SelRegistroBancoRemessa/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroBancoRemessa(int empresa, int revenda)
        {
			// This action uses POST but reads only empresa and revenda from the route. No body is
			// bound.
			try
			{
				// A new FinBancoModulo is created for each call, and the constant 1 is passed as
				// its third argument together with the route values.
				return new MelveLin.Financeiro.Compartilhado.Modulo.FinBancoModulo().SelRegistrosFinBanco(empresa, revenda, 1);
            }
			catch (Exception e)
			{
				ObjectResult objectResult = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
				// Errors map to a status and body here too, with 500 as the fallback when the
				// ObjectResult has no status code.
				return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
			}
        }

		#endregion
    }
}
