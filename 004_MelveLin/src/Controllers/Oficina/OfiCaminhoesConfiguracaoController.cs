/*
 * Exposes list, delete, create and update HTTP endpoints for truck configuration records, each
 * handing its work to the module held in the `modulo` field. Every action wraps its single module
 * call in try/catch. Any exception goes to `ExceptionManager.RetornaMensagemDeErro`, and the
 * status code and body of its result are sent back, with 500 when it sets no status. On success
 * the list action returns the module's result with 200, and the write actions return a fixed
 * Portuguese confirmation text with 200.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Infra;

namespace MelveLin.Controllers.Oficina
{
    [Route(rota)]
    [ApiController]
    public class OfiCaminhoesConfiguracaoController : ControllerBase
    {
        /// <summary>
        /// The class-level Route attribute joins this prefix with each action's route, so listing
        /// is reached at "Oficina/Cadastros/Caminhoes/OfiCaminhoesConfiguracao/Lista".
        /// </summary>
        private const string rota = "Oficina/Cadastros/Caminhoes/OfiCaminhoesConfiguracao";

        /// <summary>
        /// Built together with the controller and shared by all of its actions, so the module lives
        /// only as long as that controller instance.
        /// </summary>
        private readonly OfiCaminhoesConfiguracaoModulo modulo = new OfiCaminhoesConfiguracaoModulo();

        /// <summary>
        /// Lista de OfiCaminhoesConfiguracao
        /// </summary>        
        /// <returns>Lista de OfiCaminhoesConfiguracao</returns>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<OfiCaminhoesConfiguracaoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiCaminhoesConfiguracaoModel>> ListaRegistrosOfiCaminhoesConfiguracao()
        {
            try
            {
                // Whatever `GetOfiCaminhoesConfiguracao` returns is serialized as the 200 body; no
                // filtering or paging happens here.
                return Ok(modulo.GetOfiCaminhoesConfiguracao());
            }
            catch (Exception ex)
            {
                // Turns the exception into an ObjectResult whose StatusCode and Value decide the
                // response, which lets module errors reach the client as 412 messages instead of
                // plain 500s.
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Example: a result with StatusCode 412 is sent as 412 with its message, while a
                // result with a null StatusCode falls back to 500.
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }

        /// <summary>
        /// Deleta OfiCaminhoesConfiguracao
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        /// <returns>200 - OK | 500 - Erro | 412 - Em falta</returns>
        [AcceptVerbs("DELETE")]
        [Route("DeletaRegistro")]
        [ProducesResponseType(typeof(OfiCaminhoesConfiguracaoModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> DeleteOfiCaminhoesConfiguracao(int identificadorRegistro)
        {
            try
            {
                // The route has no placeholder, so under ApiController binding rules this simple
                // int is read from the query string, as in
                // "DeletaRegistro?identificadorRegistro=5".
                modulo.DeleteOfiCaminhoesConfiguracao(identificadorRegistro);
                // Reached only when the delete did not throw; the text is fixed and does not
                // depend on how many rows were affected.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Modelo de caminhão"));
            }
            catch (Exception ex)
            {
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }

        /// <summary>
        /// Cria um novo OfiCaminhoesConfiguracao
        /// </summary>
        /// <param name="Registro">OfiCaminhoesConfiguracaoModel</param>
        /// <returns>200 - OK</returns>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroOfiCaminhoesConfiguracao(OfiCaminhoesConfiguracaoModel? Registro)
        {
            try
            {
                // The record is bound from the request body, and a null record is passed to the
                // module unchanged because this action does no check of its own.
                modulo.PostOfiCaminhoesConfiguracao(Registro);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Modelo de caminhão"));
            }
            catch (Exception ex)
            {
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }

        /// <summary>
        /// Atualiza um OfiCaminhoesConfiguracao existente
        /// </summary>
        /// <param name="Registro">OfiCaminhoesConfiguracaoModel</param>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroOfiCaminhoesConfiguracao(OfiCaminhoesConfiguracaoModel? Registro, int identificadorRegistro)
        {
            try
            {
                // The record comes from the body, while the key of the row to change comes from
                // the query string because "AlteraRegistro" declares no route parameter.
                modulo.PutOfiCaminhoesConfiguracao(Registro, identificadorRegistro);
                return Ok(string.Format("{0} alterado com sucesso!", "Modelo de caminhão"));
            }
            catch (Exception ex)
            {
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }
    }
}
