/*
 * Exposes HTTP endpoints for maintaining file import layouts and their columns. Each action
 * forwards its route or body values to a single ImportacaoArquivoModulo instance and returns
 * whatever that module yields with status 200. The read actions return one layout, layout
 * summaries filtered by processo, and a layout's column list. The write actions insert or update a
 * layout, insert columns one at a time or in a batch, update a column, and delete a column by
 * layout and position, and their success text is the module's own return value rather than a
 * message composed here. Every action turns any exception into the status and body chosen by the
 * shared error manager, defaulting to 500.
 */
using MelveLin.DTO.Models.ImportacaoArquivo;
using MelveLin.Modulos.ImportacaoArquivos;
using MelveLin.Utils;
using MelveLin.Utils.ImportacaoArquivos;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    [Route("ImportacaoArquivos")]
    [ApiController]
    public partial class ImportacaoArquivoController : ControllerBase
    {
        /// <summary>
        /// There is one module instance per controller, and with ASP.NET Core's default per-request
        /// controller activation it is not shared across requests.
        /// </summary>
        readonly ImportacaoArquivoModulo importacaoArquivoModulo = new ImportacaoArquivoModulo();
        private const string rota = "ImportacaoArquivos";

        #region Cadastro


        [AcceptVerbs("GET")]
        [Route("Cadastro/ObterListaLayoutResult/{processo}")]
        [ProducesResponseType(200, Type = typeof(List<LayoutArquivoResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<LayoutArquivoResult>> ObterListaLayoutResult(int? processo)
        {
            try
            {
                // processo is nullable and passed through unchanged, so whatever filtering it
                // drives is decided entirely by the module.
                return Ok(importacaoArquivoModulo.ObterListaLayoutResult(processo));
            }
            catch (Exception err)
            {
                // The error manager picks both the status code and the body, and a null StatusCode
                // means 500. The 412 declared above can only come from this path, since the try
                // block answers only 200.
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }
               

        [AcceptVerbs("GET")]
        [Route("Cadastro/ObterLayout/{layout}")]
        [ProducesResponseType(200, Type = typeof(LayoutArquivo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<LayoutArquivo> ObterLayout(int layout)
        {
            try
            {
                // A layout is fetched by the numeric id from the URL, and the module's result is
                // returned without any checks here.
                return Ok(importacaoArquivoModulo.ObterLayout(layout));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("Cadastro/ObterListaColunasLayout/{layout}")]
        [ProducesResponseType(200, Type = typeof(List<ColunaArquivo>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ColunaArquivo>> ObterListaColunasLayout(int layout)
        {
            try
            {
                // Columns are listed by their layout id, and an empty list still answers 200.
                return Ok(importacaoArquivoModulo.ObterListaColunasLayout(layout));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }



        [AcceptVerbs("POST")]
        [Route("Cadastro/InserirLayout")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirLayout(LayoutArquivo registro)
        {
            try
            {
                // The 200 body is the string the module returns from the insert, so the client
                // sees the module's message instead of a fixed one.
                return Ok(importacaoArquivoModulo.InserirLayout(registro));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("Cadastro/AtualizarLayout")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarLayout(LayoutArquivo registro)
        {
            try
            {
                // No id is taken from the URL, so the layout to update is whichever one the body
                // object identifies.
                return Ok(importacaoArquivoModulo.AtualizarLayout(registro));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }




        [AcceptVerbs("POST")]
        [Route("Cadastro/InserirLayoutColunas")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirLayoutColunas(IEnumerable<ColunaArquivo> colunas)
        {
            try
            {
                // This is the batch form of InserirLayoutColuna: the body is a JSON array bound to
                // IEnumerable<ColunaArquivo> and handed over in a single call, so an empty array
                // also reaches the module.
                return Ok(importacaoArquivoModulo.InserirLayoutColunas(colunas));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }



        [AcceptVerbs("POST")]
        [Route("Cadastro/InserirLayoutColuna")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirLayoutColuna(ColunaArquivo coluna)
        {
            try
            {
                // Inserts one column taken from the body; the batch endpoint above accepts several
                // at once.
                return Ok(importacaoArquivoModulo.InserirLayoutColuna(coluna));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("Cadastro/AtualizarLayoutColuna")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarLayoutColuna(ColunaArquivo coluna)
        {
            try
            {
                // Like AtualizarLayout, this update takes the whole column from the body with no
                // route keys.
                return Ok(importacaoArquivoModulo.AtualizarLayoutColuna(coluna));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("Cadastro/ExcluirLayoutColuna/{layout}/{posicao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirLayoutColuna(int layout, int posicao)
        {
            try
            {
                // A column is addressed by its layout id plus its posicao, both taken from the
                // URL, so both values are needed to pick out one column.
                return Ok(importacaoArquivoModulo.ExcluirLayoutColuna(layout, posicao));
            }
            catch (Exception err)
            {
                var returnBeltaro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(err);

                return StatusCode(returnBeltaro.StatusCode ?? 500, returnBeltaro.Value);
            }
        }


        


        #endregion




    }
}
