/*
 * Exposes HTTP endpoints for region visit frequencies, each a thin wrapper that builds a new
 * module object per call and returns its result with status 200. Region lookups go to
 * FatRegiaoModulo, and reading, editing and copying frequencies go to
 * CacFrequenciaVisitaRegiaoModulo. No state is kept between requests. Every action sends any
 * exception through ExceptionManager.RetornaMensagemDeErro and replies with that result's status
 * code and body.
 */
namespace MelveLin.Controllers.CRM
{
    
    using System.Collections.Generic;
    using MelveLin.CRM.Modulo;
    using MelveLin.DTO.Models.CRM;
    using MelveLin.DTO.Models.Faturamento;
    using MelveLin.Faturamento.Modulo;
    using MelveLin.ExceptionManager;
    using MelveLin.Utils.CNPComponentes;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using System;

    /// <summary>
    /// Method routes are appended to this prefix, so the first action answers GET
    /// CRM/FrequenciaVisitaRegiao/ObterDadosRegiao. Under ApiController, int and string parameters
    /// bind from the query string, while list and model parameters bind from the body.
    /// </summary>
    [Route("CRM/FrequenciaVisitaRegiao")]
    [ApiController]
    public class CacFrequenciaVisitaRegiaoController : ControllerBase
    {
        [ProducesResponseType(200, Type = typeof(List<FatRegiaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet, Route("ObterDadosRegiao")]
		public ActionResult<List<FatRegiaoModel>> ObterDadosRegiao()
		{
            try
            {
                return Ok(new FatRegiaoModulo().GetFatRegiao());
            }
            catch (System.Exception ex)
            {
                ObjectResult vRetorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the error result carries no status code, 500 is used, so the reply never
                // goes out with a null status.
                return StatusCode(vRetorno.StatusCode ?? 500, vRetorno.Value);
            }
		}

        [ProducesResponseType(200, Type = typeof(List<FrequenciaVisitaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet, Route("InicializaRegistrosFrequencia")]
		public ActionResult<List<FrequenciaVisitaModel>> InicializaRegistrosFrequencia(int regiao)
		{
            try
            {
                return Ok(new CacFrequenciaVisitaRegiaoModulo().InicializaRegistrosFrequencia(regiao));
            }
            catch (System.Exception ex)
            {
                ObjectResult vRetorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(vRetorno.StatusCode ?? 500, vRetorno.Value);
            }
		}

        [ProducesResponseType(200, Type = typeof(void))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut, Route("AlteraFrequenciaRegiao")]
		public ActionResult AlteraFrequenciaRegiao(List<FrequenciaVisitaModel> dadosAlterar, int regiao)
		{
            try
            {
                new CacFrequenciaVisitaRegiaoModulo().AlteraFrequenciaRegiao(dadosAlterar, regiao);
                return Ok();
            }
            catch (System.Exception ex)
            {
                ObjectResult vRetorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(vRetorno.StatusCode ?? 500, vRetorno.Value);
            }
		}

        [HttpPost, Route("SelRegistroRegiao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<SelRegistro> SelRegistroRegiao(SelRegistroFatRegiaoModel pFiltro)
		{
			try
			{
                // The filter model is passed on with the fixed arguments true and 1 as they stand,
                // and the returned SelRegistro becomes the 200 body.
                return Ok(new FatRegiaoModulo().SelRegistroFatRegiao(pFiltro, true, 1));
            }
			catch (System.Exception ex)
			{
                ObjectResult vRetorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(vRetorno.StatusCode ?? 500, vRetorno.Value);
            }
		}

        [HttpPost, Route("DuplicaFrequencia")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
		public ActionResult<string> DuplicaFrequencia(string selecionados, List<FrequenciaVisitaModel> dadosAlterar)
		{
            try
            {
                return Ok(new CacFrequenciaVisitaRegiaoModulo().DuplicaFrequencia(selecionados, dadosAlterar));
            }
            catch (System.Exception ex)
            {
                ObjectResult vRetorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(vRetorno.StatusCode ?? 500, vRetorno.Value);
            }
		}
    }
}
