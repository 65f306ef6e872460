/*
 * Serves promotion data for the DRARORO factory through two actions that hand their inputs to one
 * shared module instance and return its result with 200. After a successful call each action logs
 * the request URL, its input and the serialized result. On any exception it asks ExceptionManager
 * for a formatted error, logs only the exception message, and answers with that error's status
 * code and value.
 */
using MelveLin.Fabrica.DRARORO.Modulos;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica.DRARORO;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using MelveLin.ExceptionManager;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.DRARORO
{
    [Route("Fabrica/DRARORO/Promocao")]
    [ApiController]
    public class DRAROROPromocaoController : ControllerBase
    {
        /// <summary>
        /// Built with the controller, so under ASP.NET Core's default per-request controller
        /// activation each request gets its own module.
        /// </summary>
        private readonly DRAROROPromocaoModulo modulo = new DRAROROPromocaoModulo();

        #region ObterLista
        /// <summary>
        /// Ação que retorna dados de promoções.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<DraroroPromocaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        [Route("Lista")]
        public ActionResult<List<DraroroPromocaoModel>> ObterLista(DraroroPromocaoFiltroModel filtro)
        {
            try
            {
                var retorno = this.modulo.ObterLista(filtro);

                // Logging comes after the module call, so a failed lookup never reaches this line
                // and its filter goes unlogged.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(filtro), JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception e)
            {
                var excecaoFormatada = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
                // When the formatted error carries no status code, the response falls back to 500,
                // the code declared for the error model.
                return StatusCode(excecaoFormatada.StatusCode ?? 500, excecaoFormatada.Value);
            }
        }
        #endregion

        #region ObterImagemPromocao
        /// <summary>
        /// Ação que retorna imagem da promocao draroro selecionado.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(DraroroPromocaoImagemModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("Imagem/{Empresa}/{CodPromocao}/{SequenciaDiv}/{Marca}/{LocalDMS}")]
        public ActionResult<DraroroPromocaoImagemModel> ObterImagem(int Empresa, string CodPromocao, int SequenciaDiv, string Marca, string LocalDMS)
        {
            try
            {
                var retorno = this.modulo.ObterImagem(Empresa, CodPromocao, SequenciaDiv, Marca, LocalDMS);

                // Route values have no single object to serialize, so they are logged as one
                // labeled text line.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / CodPromocao: {CodPromocao} / SequenciaDiv: {SequenciaDiv} / Marca: {Marca} / LocalDMS: {LocalDMS}", JsonConvert.SerializeObject(retorno));

                return Ok(retorno);
            }
            catch (Exception e)
            {
                var excecaoFormatada = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
                return StatusCode(excecaoFormatada.StatusCode ?? 500, excecaoFormatada.Value);
            }
        }
        #endregion
    }
}
