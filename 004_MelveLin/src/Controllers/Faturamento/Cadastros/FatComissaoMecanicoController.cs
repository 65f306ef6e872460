/*
 * Exposes the mechanic commission records as HTTP endpoints: lookup lists, data for the selection
 * modals, a query, and duplicate, insert, update and delete operations. Every action hands its
 * route values or request body to the one module instance held in a field and returns what it
 * produces, or a fixed success message for writes. Every action wraps that call in the same
 * try/catch, which turns any exception into the status code and body built by
 * RetornaMensagemDeErro. The module field is the only state the class holds.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    /// <summary>
    /// <para> Name: Controlador de Fat Comissao Mecanico</para>
    ///</summary>
    [Route("Faturamento/Cadastros/Vendedores/FatComissaoMecanico")]
    [ApiController]
    public class FatComissaoMecanicoController : ControllerBase
    {
        /// <summary>
        /// The module is created with new in the field initializer. Under default ASP.NET Core
        /// activation, a controller instance is built for each request, so each request gets its
        /// own module.
        /// </summary>
        private readonly MelveLin.Faturamento.Modulo.FatComissaoMecanicoModulo Modulo = new MelveLin.Faturamento.Modulo.FatComissaoMecanicoModulo();

        /// <summary>
        /// Both keys come from the path in the order revenda, then empresa. For example, GET
        /// .../GetCategoriaOs/5/1 binds revenda=5 and empresa=1.
        /// </summary>
        [HttpGet("GetCategoriaOs/{revenda}/{empresa}")]
        [ProducesResponseType(typeof(DTO.Models.Faturamento.FatComissaoMecanicoCategoriaOsModel), 200)]
		[ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<List<DTO.Models.Faturamento.FatComissaoMecanicoCategoriaOsModel>> GetCategoriaOs(int revenda, int empresa)
        {
            try
            {
                // Ok wraps whatever list the module returns. With MVC's default formatters, a null
                // value is sent as 204 No Content rather than 200 with a body.
                return Ok(Modulo.GetCategoriaOs(revenda, empresa));
            }
            catch (Exception ex)
            {
                // Any exception from the module lands here, whatever its type, and is mapped to an
                // ObjectResult.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode on the ObjectResult is nullable. A mapped result with 412 is sent as
                // 412 with its Value. A result with no code set falls back to 500.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// This lookup is keyed by empresa alone, so its route has one segment, unlike the other
        /// lookups, which also take revenda.
        /// </summary>
        [HttpGet("GetCategoriaServicio/{empresa}")]
        [ProducesResponseType(typeof(DTO.Models.Faturamento.FatComissaoMecanicoCategoriaServicioModel), 200)]
		[ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<List<DTO.Models.Faturamento.FatComissaoMecanicoCategoriaServicioModel>> GetCategoriaServicio(int empresa)
        {
            try
            {
                // Passes only empresa to the module, so the returned categories are not narrowed
                // by revenda here.
                return Ok(Modulo.GetCategoriaServicio(empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Same revenda/empresa path order as GetCategoriaOs.
        /// </summary>
        [HttpGet("GetMecanico/{revenda}/{empresa}")]
        [ProducesResponseType(typeof(DTO.Models.Faturamento.FatComissaoMecanicoMecanicoModel), 200)]
		[ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<List<DTO.Models.Faturamento.FatComissaoMecanicoMecanicoModel>> GetMecanico(int revenda, int empresa)
        {
            try
            {
                // The list is returned as the module builds it. No filtering or paging happens in
                // the controller.
                return Ok(Modulo.GetMecanico(revenda, empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Same revenda/empresa path order as the other per-revenda lookups.
        /// </summary>
        [HttpGet("GetFormula/{revenda}/{empresa}")]
        [ProducesResponseType(typeof(DTO.Models.Faturamento.FatComissaoMecanicoFormulaModel), 200)]
		[ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<List<DTO.Models.Faturamento.FatComissaoMecanicoFormulaModel>> GetFormula(int revenda, int empresa)
        {
            try
            {
                // The module alone decides which formulas belong to this revenda and empresa.
                return Ok(Modulo.GetFormula(revenda, empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Same revenda/empresa path order as the other per-revenda lookups.
        /// </summary>
        [HttpGet("GetCodComissao/{revenda}/{empresa}")]
        [ProducesResponseType(typeof(DTO.Models.Faturamento.FatComissaoMecanicoCodComissaoModel), 200)]
		[ProducesResponseType(typeof(ExceptionManager.BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<List<DTO.Models.Faturamento.FatComissaoMecanicoCodComissaoModel>> GetCodComissao(int revenda, int empresa)
        {
            try
            {
                // The list is returned unchanged to the caller.
                return Ok(Modulo.GetCodComissao(revenda, empresa));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// [ApiController] infers [FromBody] for the complex parameter, so the data for the
        /// duplication arrives as the JSON body.
        /// </summary>
        [HttpPost("DuplicaComissaoMecanico")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<string> DuplicaComissaoMecanico(DTO.Models.Faturamento.FatComissaoMecanicoDuplicaComissaoMecanico dadosOrigem)
        {
            try
            {
                // The module call returns nothing that is used here. Success is signalled only by
                // the call finishing without throwing.
                this.Modulo.DuplicaComissaoMecanico(dadosOrigem);

                // The message is fixed, so it says nothing about how many records the module
                // copied.
                return Ok("Referência duplicada com sucesso");
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }



        #region ModalSelRegistro

		// Retorna o SelRegistro para o Modal de Consulta/Seleção
		[HttpPost("SelRegistroTipoOs")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
		public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroTipoOs()
		{
			try
			{
				// The action takes no input. The module receives only the literal true, so what
				// the modal lists is decided entirely inside the module.
				return Ok(Modulo.SelRegistroTipoOs(true));
			}
			catch (Exception ex)	
			{
				// Same exception mapping as the lookup actions.
				var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(result.StatusCode ?? 500, result.Value);
			}
		}

		// Retorna o SelRegistro para o Modal de Consulta/Seleção
		[HttpPost("SelRegistroCategoriaOs/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
		public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCategoriaOs(MelveLin.Faturamento.Modulo.FatComissaoMecanicoModulo dadosOrigem, int empresa, int revenda)
		{
			// The body is bound to a FatComissaoMecanicoModulo instance, the same type as the
			// Modulo field, and passed to the field's method. The path order here is empresa, then
			// revenda, which is the reverse of GetCategoriaOs. For example,
			// .../SelRegistroCategoriaOs/1/5 binds empresa=1 and revenda=5.
			try
			{
				// The literal true is passed in the same position as in the other SelRegistro
				// calls.
				return Ok(Modulo.SelRegistroCategoriaOs(dadosOrigem, true, empresa, revenda));
			}
			catch (Exception ex)	
			{
				var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(result.StatusCode ?? 500, result.Value);
			}
		}

		// Retorna o SelRegistro para o Modal de Consulta/Seleção
		[HttpPost("SelRegistroCategoriaServico/{empresa}")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
		public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroCategoriaServico(MelveLin.Faturamento.Modulo.FatComissaoMecanicoModulo dadosOrigem, int empresa)
		{
			// Like SelRegistroCategoriaOs, but only empresa comes from the path.
			try
			{
				// The body object, the literal true and empresa are forwarded in that order.
				return Ok(Modulo.SelRegistroCategoriaServico(dadosOrigem, true, empresa));
			}
			catch (Exception ex)	
			{
				var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(result.StatusCode ?? 500, result.Value);
			}
		}

		// Retorna o SelRegistro para o Modal de Consulta/Seleção
		[HttpPost("SelRegistroMecanico/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
		public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroMecanico(MelveLin.Faturamento.Modulo.FatComissaoMecanicoModulo dadosOrigem, int empresa, int revenda)
		{
			// Path order is empresa, then revenda, matching SelRegistroCategoriaOs and not
			// GetMecanico.
			try
			{
				// The argument order matches SelRegistroCategoriaOs: body object, true, empresa,
				// revenda.
				return Ok(Modulo.SelRegistroMecanico(dadosOrigem, true, empresa, revenda));
			}
			catch (Exception ex)	
			{
				var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
				return StatusCode(result.StatusCode ?? 500, result.Value);
			}
		}

        #endregion

		/// <summary>
        /// <para> Name: Consulta na Comissao Mecanico</para>
        ///</summary>
        [HttpPost("ConsultaComissaoMecanico")]
        [ProducesResponseType(typeof(DTO.Models.Faturamento.FatComissaoMecanicoModel), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<List<DTO.Models.Faturamento.FatComissaoMecanicoModel>> ConsultaComissaoMecanico(DTO.Models.Faturamento.ConsultaComissaoMecanico dadosOrigem)
        {
            // The query is a POST so that its filter object can travel in the request body.
            try
            {
                // GetConsulta receives the body as is. Any checking of empty or missing filter
                // fields happens in the module.
                return Ok(this.Modulo.GetConsulta(dadosOrigem));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// <para> Name: Insert na Comissao Mecanico</para>
        ///</summary>
        [HttpPost("InserirComissaoMecanico")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<List<string>> InserirComissaoMecanico(DTO.Models.Faturamento.FatComissaoMecanicoModel dadosOrigem)
        {
            // The body holds the whole record to insert, bound by [ApiController] from JSON.
            try
            {
                // Whether duplicates or invalid values are rejected depends on the module. A
                // rejection arrives here as an exception and goes through the mapping below.
                this.Modulo.PostFatComissaoMecanico(dadosOrigem);
                
                // The interpolation inserts a constant, so the message is always the same text.
                return Ok($"{"Comissao Mecanico"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                // The explicit ObjectResult type shows what RetornaMensagemDeErro returns in every
                // action.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// <para> Name: Update na Comissao Mecanico</para>
        ///</summary>
        [HttpPut("AlterarComissaoMecanico/{tipoOs}/{categoriaOs}/{categoriaServico}/{mecanico}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<List<string>> AlterarComissaoMecanico(DTO.Models.Faturamento.FatComissaoMecanicoModel dadosOrigem, int tipoOs, int categoriaOs, int categoriaServico, int mecanico)
        {
            // The four route segments identify the record being changed, and the body carries its
            // new values. For example, PUT .../AlterarComissaoMecanico/1/2/3/4 binds tipoOs=1,
            // categoriaOs=2, categoriaServico=3 and mecanico=4.
            try
            {
                // The route keys are passed separately from the body. The module receives both the
                // identifying key and the new data, so the key fields inside the body may differ
                // from the path values.
                this.Modulo.PutFatComissaoMecanico(dadosOrigem, tipoOs, categoriaOs, categoriaServico, mecanico);

                // Returned only when the module call completes without an exception.
                return Ok($"{"Comissao Mecanico"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// <para> Name: Delete na Comissao Mecanico</para>
        ///</summary>
        [HttpDelete("DeletarComissaoMecanico")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 503)]
        public ActionResult<List<string>> DeletarComissaoMecanico(DTO.Models.Faturamento.FatComissaoMecanicoBaseModel dadosOrigem)
        {
            // DELETE carries its key in the body here. [ApiController] binds the complex parameter
            // from the body even on a DELETE request.
            try
            {
                // The base model is passed straight to the module, which decides which rows match
                // and are removed.
                this.Modulo.DeleteFatComissaoMecanico(dadosOrigem);

                // The message says excluído(s) without a count, so it reads the same whether one
                // row or several were removed.
                return Ok($"{"Comissao Mecanico"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                // The mapping is the same as for insert and update, so a failed delete reports the
                // status code chosen by RetornaMensagemDeErro, or 500 when none is set.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
