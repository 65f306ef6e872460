/*
 * Exposes HTTP endpoints that maintain checklist processes, their opportunity entries and their
 * questions, plus record-selection queries over processes and opportunities. Each action passes
 * its route and body values to one of three module objects held in fields, and every read and
 * selection call also passes a fixed 'V' character. Successful writes return a fixed Portuguese
 * confirmation string, while reads and selections return the module's data with 200. Every action
 * shares the same catch block: ExceptionManager turns any exception into a status code and a body,
 * and the code falls back to 500 when no status code comes back.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// The class route is a prefix for every action route, so GET
    /// FluxoAtendimento/Configuracoes/ChecklistProcessos/GetProcesso/1/3 reaches GetProcessos with
    /// empresa 1 and revenda 3. ApiController makes complex parameters such as the models bind from
    /// the request body, and it answers 400 on invalid model state before the action runs.
    /// </summary>
    [ApiController, Route("FluxoAtendimento/Configuracoes/ChecklistProcessos")]
    public class ChecklistProcessosController : ControllerBase
    {
        #region [PROCESSO]
        /// <summary>
		/// Esse método traz os processos
		/// </summary>
		[HttpGet, Route("GetProcesso/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<CacProcessoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacProcessoModel>> GetProcessos(int empresa, int revenda)
        {
            // The try block can only produce a 200 response, so the 412 and 503 codes declared on
            // the write actions can only come out of the catch path below.
            try
            {
                // The module's list is returned as-is with 200; empresa and revenda come from the
                // route, and the literal 'V' is passed through unchanged, as in every other read
                // and selection in this controller.
                return Ok(moduloProcesso.GetProcessos(empresa, revenda, 'V'));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the caught exception to an object whose StatusCode
                // may be null and whose Value becomes the response body; this same two-step
                // mapping is repeated in every action.
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // The null-coalescing fallback sends 500 when the mapped object carries no status
                // code. For example, a mapping with StatusCode 412 yields 412 with exc.Value as
                // the body, while a mapping with null yields 500.
                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }

        /// <summary>
		/// Esse método insere os processos
		/// </summary>
		[HttpPost, Route("PostProcesso")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostProcesso(CacProcessoModel model)
        {
            try
            {
                // The module receives the whole body model. The success message is reached only if
                // PostProcesso returns normally; any exception it throws skips straight to the
                // catch block.
                moduloProcesso.PostProcesso(model);

                // string.Format fills {0} with the literal, which gives the fixed text "Processo
                // inserido(a) com sucesso!". Nothing from the saved record, such as a generated
                // code, is echoed back.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Processo"));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }

        /// <summary>
		/// Esse método Altera um processo
		/// </summary>
		[HttpPut, Route("PutProcesso/{empresa}/{revenda}/{codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<string> PutProcesso(CacProcessoModel model, int empresa, int revenda, int codigo)
        {
            try
            {
                // The route values empresa, revenda and codigo are passed separately from the body
                // model; the module decides how they relate to any keys inside the model.
                moduloProcesso.PutProcesso(model, empresa, revenda, codigo);

                return Ok(string.Format("{0} alterado com sucesso!", "Processo"));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }

        /// <summary>
        /// Esse método deleta um processo
        /// </summary>
        [HttpDelete, Route("DeleteProcesso/{empresa}/{revenda}/{codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<string> DeleteProcesso(int empresa, int revenda, int codigo)
        {
            try
            {
                // Deletion is addressed only by the three route keys, and the action takes no
                // body.
                moduloProcesso.DeleteProcesso(empresa, revenda, codigo);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Processo"));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }
        #endregion
        #region [OPORTUNIDADE]
        /// <summary>
		/// Esse método traz os processos opotunidades
		/// </summary>
		[HttpGet, Route("GetOportunidade/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<CacProcessoOportunidadeModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacProcessoOportunidadeModel>> GetOportunidade(int empresa, int revenda)
        {
            try
            {
                // This follows the same pattern as GetProcessos, but the read goes to the
                // opportunity module and returns CacProcessoOportunidadeModel items.
                return Ok(moduloOportunidade.GetOportunidade(empresa, revenda, 'V'));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }

        /// <summary>
		/// Esse método insere os processos oportunidades
		/// </summary>
		[HttpPost, Route("PostOportunidade")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostOportunidade(CacProcessoOportunidadeModel model)
        {
            try
            {
                // The opportunity body model is handed whole to the opportunity module; a thrown
                // exception skips the confirmation below.
                moduloOportunidade.PostOportunidade(model);

                // The confirmation text names "Processo" here too, so an opportunity insert
                // returns the same string as a process insert.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Processo"));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }

        /// <summary>
		/// Esse método Altera um processo oportunidade
		/// </summary>
		[HttpPut, Route("PutOportunidade/{empresa}/{revenda}/{codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<string> PutOportunidade(CacProcessoOportunidadeModel model, int empresa, int revenda, int codigo)
        {
            try
            {
                // As with PutProcesso, the three route keys travel alongside the body model, and
                // the module decides how they are applied.
                moduloOportunidade.PutOportunidade(model, empresa, revenda, codigo);

                return Ok(string.Format("{0} alterado com sucesso!", "Processo"));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }

        /// <summary>
        /// Esse método deleta um processo oportunidade
        /// </summary>
        [HttpDelete, Route("DeleteOportunidade/{empresa}/{revenda}/{codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<string> DeleteOportunidade(int empresa, int revenda, int codigo)
        {
            try
            {
                moduloOportunidade.DeleteOportunidade(empresa, revenda, codigo);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Processo"));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }
        #endregion
        #region [PERGUNTA]
        /// <summary>
		/// Esse método traz os processos perguntas
		/// </summary>
		[HttpGet, Route("GetPergunta/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<CacProcessoPerguntasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacProcessoPerguntasModel>> GetPerguntas(int empresa, int revenda)
        {
            try
            {
                // Questions are read per empresa and revenda only; the process code is not part of
                // this route, so the list is not narrowed to one process here.
                return Ok(moduloPergunta.GetPerguntas(empresa, revenda, 'V'));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }

        /// <summary>
		/// Esse método insere as perguntas
		/// </summary>
		[HttpPost, Route("PostPergunta")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostPergunta(CacProcessoPerguntasModel model)
        {
            try
            {
                // The action is named PostPergunta but calls the module's PostPerguntas, so a
                // rename on either side must keep this pair aligned.
                moduloPergunta.PostPerguntas(model);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Pergunta"));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }

        /// <summary>
		/// Esse método Altera uma pergunta
		/// </summary>
		[HttpPut, Route("PutPergunta/{empresa}/{revenda}/{codigoProcesso}/{codigoPergunta}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<string> PutPergunta(CacProcessoPerguntasModel model, int empresa, int revenda, int codigoProcesso, int codigoPergunta)
        {
            try
            {
                // Questions are keyed by four values: empresa, revenda, the parent process code
                // and the question code. All four come from the route, and the body model is
                // passed alongside them.
                moduloPergunta.PutPerguntas(model, empresa, revenda, codigoProcesso, codigoPergunta);

                return Ok(string.Format("{0} alterado com sucesso!", "Pergunta"));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }

        /// <summary>
        /// Esse método deleta uma pergunta
        /// </summary>
        [HttpDelete, Route("DeletePergunta/{empresa}/{revenda}/{codigoProcesso}/{codigoPergunta}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<string> DeletePerguntas(int empresa, int revenda, int codigoProcesso, int codigoPergunta)
        {
            try
            {
                // Every key comes from the route. For example, deleting question 2 of process 5
                // under empresa 1 and revenda 3 is a DELETE to DeletePergunta/1/3/5/2.
                moduloPergunta.DeletePerguntas(empresa, revenda, codigoProcesso, codigoPergunta);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Pergunta"));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }

        }
        #endregion
        #region [SELREGISTRO]
		/// <summary>
		/// POST is used so that the SelRegistroProcessoModel filter is bound from the request body
		/// instead of the URL.
		/// </summary>
		[HttpPost, Route("SelRegistroProcessos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroProcessos(SelRegistroProcessoModel pFiltro)
        {
            try
            {
                // The module builds the SelRegistro from the filter and the 'V' character; at this
                // point the controller holds the built object but has not yet called execute on
                // it.
                SelRegistro sel = moduloProcesso.SelRegistroProcessos(pFiltro, 'V');
                // execute() runs on the built object before it is serialized, so the response
                // carries whatever state execute leaves in sel. The order build, then execute,
                // then return has to be kept.
                sel.execute();
                return Ok(sel);
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }

        }

        /// <summary>
		/// Esse método retorna o SelRegistro inativos
		/// </summary>
		[HttpPost, Route("SelRegistroProcessosInativos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroProcessosInativo(SelRegistroProcessoModel pFiltro)
        {
            try
            {
                // Unlike SelRegistroProcessos and SelRegistroOportunidades, this action does not
                // call execute() on the returned SelRegistro; it serializes the module's object
                // exactly as returned.
                return Ok(moduloProcesso.SelRegistroProcessosInativo(pFiltro, 'V'));
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }
        }


        /// <summary>
		/// Esse método retorna o SelRegistro oportunidades
        /// </summary>
        [HttpPost, Route("SelRegistroOportunidades")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOportunidades(SelRegistroOportunidadeModel pFiltro)
        {
            try
            {
                // The opportunity module builds the selection from its own filter model and the
                // same 'V' character.
                SelRegistro sel = moduloOportunidade.SelRegistroOportunidades(pFiltro, 'V');
                // This uses the same build-then-execute order as SelRegistroProcessos, so sel is
                // serialized only after execute has run.
                sel.execute();
                return Ok(sel);
            }
            catch (Exception ex)
            {
                var exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(exc.StatusCode ?? (int)HttpStatusCode.InternalServerError, exc.Value);
            }

        }
        #endregion

        /// <summary>
        /// The three modules are created together with the controller instance. ASP.NET Core
        /// creates controllers per request by default, so these fields are not shared between
        /// requests.
        /// </summary>
        private CacProcessoModulo moduloProcesso = new CacProcessoModulo();
        /// <summary>
        /// This module backs the opportunity reads, writes and the SelRegistroOportunidades
        /// selection.
        /// </summary>
        private CacProcessoOportunidadeModulo moduloOportunidade = new CacProcessoOportunidadeModulo();
        /// <summary>
        /// This module backs every question endpoint, including the four-key update and delete.
        /// </summary>
        private CacProcessoPerguntasModulo moduloPergunta = new CacProcessoPerguntasModulo();
    }
}
