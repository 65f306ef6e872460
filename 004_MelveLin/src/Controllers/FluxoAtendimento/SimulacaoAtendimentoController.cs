/*
 * Exposes HTTP endpoints under Geral/SimulacaoAtendimento that list, insert, update and delete
 * three kinds of records (processes, categories and questions) and run filtered SelRegistro
 * searches. Each action hands its work to one of three module objects held in fields, and the
 * controller itself holds no other state. Every action has the same shape: for some inserts and
 * updates it fills a blank Tipo, then it makes one module call and returns Ok with either the
 * module's data or a fixed success message. Any exception thrown inside an action is turned by
 * ExceptionManager.RetornaMensagemDeErro into a status code and body, with 500 as the fallback.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// With ApiController, complex parameters such as model and pFiltro are bound from the request
    /// body and the int parameters are bound by name from route segments. Each action route is
    /// appended to the class route, so for example GetProcessos for Empresa 1 and Revenda 2 is GET
    /// Geral/SimulacaoAtendimento/GetProcessos/1/2.
    /// </summary>
    [ApiController]
    [Route("Geral/SimulacaoAtendimento")]
    public class SimulacaoAtendimentoController : ControllerBase
    {
        /// <summary>
        /// The three modules are created with new rather than injected. Because ASP.NET Core
        /// creates a controller instance per request by default, each request gets its own module
        /// objects.
        /// </summary>
        private readonly MelveLin.CRM.Compartilhado.Modulo.CacProcessoModulo moduloProcesso = new CacProcessoModulo();
        private readonly MelveLin.CRM.Compartilhado.Modulo.CacProcessoOportunidadeModulo moduloCategoria = new CacProcessoOportunidadeModulo();
        private readonly MelveLin.CRM.Compartilhado.Modulo.CacProcessoPerguntasModulo moduloPergunta = new CacProcessoPerguntasModulo();

        #region PROCESSO

        /// <summary>
        /// Processos - listagem.
        /// </summary>
        [HttpGet]
        [Route(template: "GetProcessos/{Empresa}/{Revenda}")]
        [ProducesResponseType(type: typeof(List<CacProcessoModel>), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<List<CacProcessoModel>> GetProcessos(int Empresa, int Revenda)
        {
            try
            {
                return Ok(moduloProcesso.GetProcessos(Empresa, Revenda, '\u0053'));
            }
            catch (Exception ex)
            {
                // The conversion result carries a nullable StatusCode and a Value. When StatusCode
                // is null the response falls back to 500, and otherwise the module's chosen code,
                // such as 412, is passed through.
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }

        /// <summary>
        /// Inserção de Processos.
        /// </summary>
        [HttpPost]
        [Route(template: "InserirProcessos")]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<string> PostProcessos(CacProcessoModel model)
        {
            try
            {
                // A null or empty Tipo is replaced with "S" before the module sees it, so the
                // module always receives a non-empty value. A value the client did send, such as
                // "X", is left unchanged. If model itself were null, this dereference would throw
                // inside the try and take the same error path.
                if (string.IsNullOrEmpty(model.Tipo))
                {
                    model.Tipo = "S";
                }

                // The success message is built only after PostProcesso returns without throwing.
                // The module gives back no value, so the response body reports nothing about the
                // inserted record.
                moduloProcesso.PostProcesso(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Processos"));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }

        /// <summary>
        /// Alterar Processos/Avaliação.
        /// </summary>
        [HttpPut]
        [Route(template: "AlteraProcessos/{CodigoProcessoAux}")]
        [ProducesResponseType(type: typeof(List<CacProcessoModel>), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<List<CacProcessoModel>> PutProcessos(CacProcessoModel model, int CodigoProcessoAux)
        {
            // Tipo is defaulted to "S" here exactly as on insert, so an update sent with a blank
            // Tipo stores the same value a new record would get.
            try
            {
                if (string.IsNullOrEmpty(model.Tipo))
                {
                    model.Tipo = "S";
                }

                // The record key is mixed from two sources. CodigoProcessoAux comes from the URL,
                // while Empresa and Revenda are read from the body. For example, PUT
                // AlteraProcessos/7 with a body holding Empresa 1 and Revenda 2 passes (model, 1,
                // 2, 7) to PutProcesso.
                moduloProcesso.PutProcesso(model, model.Empresa, model.Revenda, CodigoProcessoAux);
                return Ok(string.Format("{0} alterado com sucesso!", "Processo"));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }

        /// <summary>
        /// Exlusão de Processo/Avaliação.
        /// </summary>
        [HttpDelete]
        [Route(template: "DeleteProcessos/{CodigoProcesso}/{Empresa}/{Revenda}")]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<string> DeleteProcessos(int CodigoProcesso, int Empresa, int Revenda)
        {
            try
            {
                // The three route values must appear in the URL in the template's order: code,
                // then Empresa, then Revenda. For example, DeleteProcessos/5/1/2 deletes process 5
                // of Empresa 1 and Revenda 2.
                moduloProcesso.DeleteProcesso(CodigoProcesso, Empresa, Revenda);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Processo"));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }
        #endregion

        #region CATEGORIA (OPORTUNIDADE)

        /// <summary>
        /// Listagem de Categoria.
        /// </summary>
        [HttpGet]
        [Route(template: "GetCategoria/{Empresa}/{Revenda}")]
        [ProducesResponseType(type: typeof(List<CacProcessoOportunidadeModel>), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<List<CacProcessoOportunidadeModel>> GetOportunidadeCategoria(int Empresa, int Revenda)
        {
            try
            {
                // Categories are listed through the opportunity module with the same 'S' character
                // that the process and question lists use.
                return Ok(moduloCategoria.GetOportunidade(Empresa, Revenda, '\u0053'));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }

        /// <summary>
        /// Inserção de Categoria.
        /// </summary>
        [HttpPost]
        [Route(template: "InserirCategoria")]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<string> PostOportunidadeCategoria(CacProcessoOportunidadeModel model)
        {
            try
            {
                // The category insert fills a blank Tipo with "S" in the same way as the process
                // actions, before the model reaches PostOportunidade.
                if (string.IsNullOrEmpty(model.Tipo))
                {
                    model.Tipo = "S";
                }

                moduloCategoria.PostOportunidade(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Categoria"));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }

        /// <summary>
        /// Alterar Categoria.
        /// </summary>
        [HttpPut]
        [Route(template: "AlteraCategoria/{CodigoOportunidadeAux}")]
        [ProducesResponseType(type: typeof(List<CacProcessoOportunidadeModel>), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<List<CacProcessoOportunidadeModel>> PutOportunidadeCategoria(CacProcessoOportunidadeModel model, int CodigoOportunidadeAux)
        {
            try
            {
                // The category update repeats the blank-Tipo rule so that insert and update store
                // the same value.
                if (string.IsNullOrEmpty(model.Tipo))
                {
                    model.Tipo = "S";
                }

                // The key is split as in the process update. The URL supplies
                // CodigoOportunidadeAux, and the body supplies Empresa and Revenda.
                moduloCategoria.PutOportunidade(model, model.Empresa, model.Revenda, CodigoOportunidadeAux);
                return Ok(string.Format("{0} alterado com sucesso!", "Categoria"));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }

        /// <summary>
        /// Exlusão da Categoria.
        /// </summary>
        [HttpDelete]
        [Route(template: "DeleteCategoria/{CodigoOportunidade}/{Empresa}/{Revenda}")]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<string> DeleteOportunidadeCategoria(int CodigoOportunidade, int Empresa, int Revenda)
        {
            try
            {
                // Deleting a category takes the same three route values, in the same order, as
                // deleting a process, and it goes through the opportunity module.
                moduloCategoria.DeleteOportunidade(CodigoOportunidade, Empresa, Revenda);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Categoria"));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }
        #endregion

        #region PERGUNTAS
        /// <summary>
        /// Perguntas - listagem.
        /// </summary>
        [HttpGet]
        [Route(template: "GetPerguntas/{Empresa}/{Revenda}")]
        [ProducesResponseType(type: typeof(List<CacProcessoPerguntasModel>), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<List<CacProcessoPerguntasModel>> GetPerguntas(int Empresa, int Revenda)
        {
            try
            {
                // The question list also passes the 'S' character to its module, so all three list
                // endpoints call their modules with the same argument pattern.
                return Ok(moduloPergunta.GetPerguntas(Empresa, Revenda, '\u0053'));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }

        /// <summary>
        /// Inserção de Perguntas.
        /// </summary>
        [HttpPost]
        [Route(template: "InserirPerguntas")]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<string> PostPerguntas(CacProcessoPerguntasModel model)
        {
            try
            {
                // Unlike processes and categories, questions get no Tipo defaulting here, and the
                // model goes to PostPerguntas exactly as it was received.
                moduloPergunta.PostPerguntas(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Pergunta"));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }

        /// <summary>
        /// Alterar Perguntas.
        /// </summary>
        [HttpPut]
        [Route(template: "AlteraPerguntas/{CodigoPergunta}")]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<string> PutPerguntas(CacProcessoPerguntasModel model, int CodigoPergunta)
        {
            try
            {
                // A question's key has four parts. CodigoPergunta comes from the URL, while
                // Empresa, Revenda and CodigoProcesso all come from the body, so the body must
                // carry the owning process code.
                moduloPergunta.PutPerguntas(model, model.Empresa, model.Revenda, model.CodigoProcesso, CodigoPergunta);
                return Ok(string.Format("{0} alterado com sucesso!", "Pergunta"));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }

        /// <summary>
        /// Exlusão de Perguntas.
        /// </summary>
        [HttpDelete]
        [Route(template: "DeletePergunta/{CodigoPergunta}/{CodigoProcesso}/{Empresa}/{Revenda}")]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status200OK)]
        [ProducesResponseType(type: typeof(string), statusCode: StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(type: typeof(BeltaroExceptionModel), statusCode: StatusCodes.Status500InternalServerError)]
        public ActionResult<string> DeletePergunta(int CodigoPergunta, int CodigoProcesso, int Empresa, int Revenda)
        {
            try
            {
                // Here all four key values come from the route, in the order code, process,
                // Empresa, Revenda. For example, DeletePergunta/3/7/1/2 removes question 3 of
                // process 7.
                moduloPergunta.DeletePerguntas(CodigoPergunta, CodigoProcesso, Empresa, Revenda);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Pergunta"));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }


        #endregion

        #region SELREGISTRO

        /// <summary>
        /// SelRegistro - Processos (Avaliação) com Opcionais
        /// </summary>
        /// <param name="pFiltro">Model para filtro</param>
        [HttpPost]
        [Route("SelRegistroProcessos")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<SelRegistro> SelRegistroProcessos(SelRegistroProcessoModel pFiltro)
        {
            try
            {
                // The module builds a SelRegistro from the filter and 'S', and execute runs it
                // before it is returned. The Ok response therefore serializes the object after
                // execute has run.
                var selRegistro = moduloProcesso.SelRegistroProcessos(pFiltro, 'S');
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }


        /// <summary>
        /// SelRegistro - Processos (Avaliação) INATIVOS.
        /// </summary>
        /// <param name="pFiltro">Model para filtro</param>
        [HttpPost]
        [Route("SelRegistroProcessosInativos")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<SelRegistro> SelRegistroProcessosInativo(SelRegistroProcessoModel pFiltro)
        {
            try
            {
                // The object that SelRegistroProcessosInativo returns is passed straight to Ok.
                // Unlike the other two SelRegistro actions, no execute call is made on it in this
                // controller.
                return Ok(moduloProcesso.SelRegistroProcessosInativo(pFiltro, 'S'));
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }


        /// <summary>
        /// SelRegistro - Oportunidades (Categoria) com Opcionais
        /// </summary>
        /// <param name="pFiltro">Model para filtro</param>
        [HttpPost]
        [Route("SelRegistroOportunidades")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
        public ActionResult<SelRegistro> SelRegistroOportunidades(SelRegistroOportunidadeModel pFiltro)
        {
            try
            {
                // The category search follows the same build-then-execute order as
                // SelRegistroProcessos. The module builds the SelRegistro from the filter and 'S',
                // and execute is called before Ok, so the response reflects the executed object.
                var selRegistro = moduloCategoria.SelRegistroOportunidades(pFiltro, 'S');
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (Exception ex)
            {
                var MensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(MensagemErro.StatusCode ?? 500, MensagemErro.Value);
            }
        }
        #endregion

    }
}
