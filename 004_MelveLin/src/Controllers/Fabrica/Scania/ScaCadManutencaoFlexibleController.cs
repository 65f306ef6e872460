/*
 * Exposes the ScaCadManutencaoFlexible records over HTTP with the same CRUD shape as the other
 * Scania controllers, plus a selector lookup for the ErpSeletor component. The list, fetch, create
 * and update actions forward to one ScaCadManutencaoFlexibleService, passing null as the trailing
 * argument those service methods take. Each action returns the service result with 200. Failures
 * go through ExceptionManager, whose ObjectResult supplies the status and body, defaulting to 500.
 * Only creation rewrites a unique-key violation to 412.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaCadManutencaoFlexible")]
    [ApiController]
    public class ScaCadManutencaoFlexibleController : ControllerBase
    {
        /// <summary>
        /// The service is created inline for each controller instance, so all actions in one
        /// request use the same object and nothing is injected.
        /// </summary>
        private readonly ScaCadManutencaoFlexibleService modulo = new ScaCadManutencaoFlexibleService();
        private const string rota = "Fabrica/Scania/ScaCadManutencaoFlexible";

        /// <summary>
        /// Lista registros existentes na tabela ScaCadManutencaoFlexible
        /// </summary>
        /// <returns>Lista de objeto ScaCadManutencaoFlexibleModel</returns>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(System.Collections.Generic.List<ScaCadManutencaoFlexibleModel>))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<System.Collections.Generic.List<ScaCadManutencaoFlexibleModel>> ListaRegistrosScaCadManutencaoFlexible()
        {
            try
            {
                return Ok(modulo.ObterListaScaCadManutencaoFlexible(null));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }

        /// <summary>
        /// Retorno de um objeto ScaCadManutencaoFlexibleModel
        /// </summary>
        /// <param name="Identificador"> Parametros passados para retorno do objeto</param>
        /// <returns>Retorna objeto ScaCadManutencaoFlexibleModel</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCadManutencaoFlexibleModel))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCadManutencaoFlexibleModel> ObtemRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleBaseModel Identificador)
        {
            try
            {
                // The key model is bound from the request body. What happens when no row matches
                // is decided inside the service, and any exception it throws is handled by the
                // catch below.
                return Ok(modulo.ObterRegistroScaCadManutencaoFlexible(Identificador, null));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }

        /// <summary>
        /// Inserção de um registro do objeto ScaCadManutencaoFlexibleRequest
        /// </summary>
        /// <param name="Registro">Objeto a ser inserido</param>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleRequest Registro)
        {
            try
            {
                // GetRegistro maps the request DTO to the record to insert, so [ApiController] has
                // already validated the request before this mapping runs.
                return Ok(modulo.CriaRegistroScaCadManutencaoFlexible(Registro.GetRegistro(),null));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // This check runs after the manager has built its result, so the body stays the
                // manager's payload and only the status changes. A message containing the
                // unique-key violation text, such as a duplicate insert, yields 412 instead of the
                // manager's status. Any other message falls through to the manager's status or
                // 500.
                if (ex.Message.Contains("Violação da restrição UNIQUE KEY"))
                {
                    return StatusCode(412, Erro.Value);
                }
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }

        /// <summary>
        /// Alteração de um registro do objeto ScaCadManutencaoFlexibleUpdateRequest
        /// </summary>
        /// <param name="Registro">Objeto a ser alterado</param>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCadManutencaoFlexible(ScaCadManutencaoFlexibleUpdateRequest Registro)
        {
            try
            {
                // The new values come from GetRegistro, while the row to change is picked only by
                // IdManutencao, copied into a new base model.
                return Ok(modulo.AlteraRegistroScaCadManutencaoFlexible(Registro.GetRegistro(),
                            new ScaCadManutencaoFlexibleBaseModel() {IdManutencao = Registro.IdManutencao},null));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Unlike creation, the update path has no unique-key special case, so a duplicate
                // raised here returns the manager's status or 500.
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }
        
        /// <summary>
        /// Retornar registros para o componente ErpSeletor
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroManutencaoFlexible")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroManutencaoFlexible(ScaCadManutencaoFlexibleService filtro)
        {
            try
            {
                // The filter bound from the request body is handed unchanged to the service, which
                // builds the SelRegistro returned with 200.
                return Ok(modulo.SelRegistroManutencaoFlexible(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }
    }
}
