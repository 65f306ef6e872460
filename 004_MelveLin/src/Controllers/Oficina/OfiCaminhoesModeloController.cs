/*
 * Exposes list, delete, create and update HTTP endpoints for truck model records, delegating each
 * one to the module in the `modulo` field. Each action makes one module call inside try/catch. A
 * thrown exception is mapped by `ExceptionManager.RetornaMensagemDeErro` into a status code and
 * body, with 500 used when none is set. Successful writes answer 200 with a fixed Portuguese
 * confirmation string, and the list answers 200 with the module's records.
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
    public class OfiCaminhoesModeloController : ControllerBase
    {
        /// <summary>
        /// Prefix for every action route in this controller, for example
        /// "Oficina/Cadastros/Caminhoes/OfiCaminhoesModelo/CriaRegistro" for creation.
        /// </summary>
        private const string rota = "Oficina/Cadastros/Caminhoes/OfiCaminhoesModelo";

        /// <summary>
        /// A single module instance created with the controller and reused by each action of that
        /// instance.
        /// </summary>
        private readonly OfiCaminhoesModeloModulo modulo = new OfiCaminhoesModeloModulo();

        /// <summary>
        /// Lista de OfiCaminhoesModelo
        /// </summary>        
        /// <returns>Lista de OfiCaminhoesModelo</returns>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<OfiCaminhoesModeloModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiCaminhoesModeloModel>> ListaRegistrosOfiCaminhoesModelo()
        {
            try
            {
                // The module's list is returned as the 200 body exactly as produced.
                return Ok(modulo.GetOfiCaminhoesModelo());
            }
            catch (Exception ex)
            {
                // Centralized mapping from exception to ObjectResult, so validation failures
                // raised by the module can surface with their own status and message.
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode becomes 500, and any other code, such as 412, is passed
                // through together with the mapped value.
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }

        /// <summary>
        /// Deleta OfiCaminhoesModelo
        /// </summary>
        /// <param name="identificadorRegistro"></param>
        /// <returns>200 - OK | 500 - Erro | 412 - Em falta</returns>
        [AcceptVerbs("DELETE")]
        [Route("DeletaRegistro")]
        [ProducesResponseType(typeof(OfiCaminhoesModeloModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<OfiCaminhoesModeloModel> DeleteOfiCaminhoesModelo(int identificadorRegistro)
        {
            try
            {
                // With no route placeholder, `identificadorRegistro` is bound from the query
                // string; any exception from the module skips the success message below.
                modulo.DeleteOfiCaminhoesModelo(identificadorRegistro);
                // The declared result type is the model, but the body actually sent on success is
                // this confirmation string.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Modelo de caminhão"));
            }
            catch (Exception ex)
            {
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }

        /// <summary>
        /// Cria um novo OfiCaminhoesModelo
        /// </summary>
        /// <param name="Registro">OfiCaminhoesModeloModel</param>
        /// <returns>200 - OK</returns>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroOfiCaminhoesModelo(OfiCaminhoesModeloModel? Registro)
        {
            try
            {
                // `Registro` is read from the request body and may be null, and the module
                // receives it without a null check here.
                modulo.PostOfiCaminhoesModelo(Registro);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Modelo de caminhão"));
            }
            catch (Exception ex)
            {
                ObjectResult objErrorReturn = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objErrorReturn.StatusCode ?? 500, objErrorReturn.Value);
            }
        }

        /// <summary>
        /// Atualiza um OfiCaminhoesModelo existente
        /// </summary>
        /// <param name="Registro">OfiCaminhoesModeloModel</param>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroOfiCaminhoesModelo(OfiCaminhoesModeloModel? Registro, int identificadorRegistro)
        {
            try
            {
                // The body supplies the new values, and the query-string `identificadorRegistro`
                // tells the module which existing row to change.
                modulo.PutOfiCaminhoesModelo(Registro, identificadorRegistro);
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
