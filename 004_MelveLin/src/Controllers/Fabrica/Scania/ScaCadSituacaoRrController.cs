/*
 * Exposes the ScaCadSituacaoRr records over HTTP as read-only endpoints: a GET list, a POST lookup
 * by key model, and a POST selector feed for the ErpSeletor component. Each action calls one
 * ScaCadSituacaoRrService method and returns its result with 200. Any exception is converted by
 * ExceptionManager into the status and body it chooses, or 500 when no status is set.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaCadSituacaoRr")]
    [ApiController]
    public class ScaCadSituacaoRrController : ControllerBase
    {
        /// <summary>
        /// The service is built per controller instance. The list and lookup actions both pass null
        /// as the service's trailing argument.
        /// </summary>
        private readonly ScaCadSituacaoRrService modulo = new ScaCadSituacaoRrService();
        private const string rota = "Fabrica/Scania/ScaCadSituacaoRr";

        /// <summary>
        /// Lista registros existentes na tabela ScaCadSituacaoRr
        /// </summary>
        /// <returns>Lista de objeto ScaCadSituacaoRrModel</returns>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(System.Collections.Generic.List<ScaCadSituacaoRrModel>))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<System.Collections.Generic.List<ScaCadSituacaoRrModel>> ListaRegistrosScaCadSituacaoRr()
        {
            try
            {
                return Ok(modulo.ObterListaScaCadSituacaoRr(null));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }

        /// <summary>
        /// Retorno de um objeto ScaCadSituacaoRrModel
        /// </summary>
        /// <param name="Identificador"> Parametros passados para retorno do objeto</param>
        /// <returns>Retorna objeto ScaCadSituacaoRrModel</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCadSituacaoRrModel))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCadSituacaoRrModel> ObtemRegistroScaCadSituacaoRr(ScaCadSituacaoRrBaseModel Identificador)
        {
            try
            {
                // Identificador comes from the JSON body under [ApiController], so a body that
                // fails model validation is rejected with 400 before this line runs.
                return Ok(modulo.ObterRegistroScaCadSituacaoRr(Identificador, null));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }
        
        /// <summary>
        /// Retornar registros para o componente ErpSeletor
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterSelRegistroScaCadSituacaoRR")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroScaCadSituacaoRR(SelRegistroFiltroRequest filtro)
        {
            try
            {
                // The filter is the SelRegistroFiltroRequest from the Geral request namespace, and
                // the service turns it into the SelRegistro shape. This endpoint declares no 412
                // response, so its only documented failures are the manager's status or 500.
                return Ok(modulo.SelRegistroScaCadSituacaoRr(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }
    }
}
