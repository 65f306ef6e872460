/*
 * Exposes HTTP endpoints under Fabrica/Scania/ScaCadGrupoDefeito that list, read, create, update
 * and filter ScaCadGrupoDefeito records, each delegating one call to the ScaCadGrupoDefeitoService
 * held in a field. Every action uses the same try/catch: on success it returns the service result
 * with 200, and on any exception ExceptionManager.RetornaMensagemDeErro supplies the status and
 * body, with 500 as the fallback. Creation adds one extra rule that maps a unique-key violation to
 * 412.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.Scania
{

    [Route(rota)]
    [ApiController]
    public class ScaCadGrupoDefeitoController : ControllerBase
    {
        /// <summary>
        /// Must be a compile-time constant so the Route attribute can use it; changing it moves
        /// every endpoint of this controller.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaCadGrupoDefeito";

        /// <summary>
        /// Built with each controller instance and used by all of its actions; the controller holds
        /// no other state.
        /// </summary>
        private readonly ScaCadGrupoDefeitoService modulo = new ScaCadGrupoDefeitoService();		

        /// <summary>
        /// Retorna lista de todos os registros da tabela ScaCadGrupoDefeito.
        /// </summary>
        /// <returns>Retorna lista de registros.</returns>
        [HttpGet("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaCadGrupoDefeitoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCadGrupoDefeitoModel>> ListaRegistrosScaCadGrupoDefeito()
        {
            try
            {
                return Ok(modulo.ObterListaScaCadGrupoDefeito());
            }
            catch (Exception ex)
            {
                // Maps the exception to an object with an optional StatusCode and a Value body; a
                // null StatusCode becomes 500 on the next line.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Uses POST so the identifier model can be bound from the JSON body rather than from the
        /// query string.
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCadGrupoDefeitoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCadGrupoDefeitoModel> ObtemRegistroScaCadGrupoDefeito(ScaCadGrupoDefeitoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCadGrupoDefeito(Identificador));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Insere um novo registro na tabela ScaCadGrupoDefeito.
        /// </summary>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCadGrupoDefeito(ScaCadGrupoDefeitoRequest Registro)
        {
            try
            {
                // GetRegistro turns the request into the record the service inserts, and the
                // service's string result becomes the 200 body.
                return Ok(modulo.CriaRegistroScaCadGrupoDefeito(Registro.GetRegistro()));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Only the top-level exception message is searched, so this text gives 412 even
                // when erro carries another status, while a wrapper that doesn't repeat the text
                // falls through to the generic mapping.
                if (ex.Message.Contains("Violação da restrição UNIQUE KEY"))
                {
                    return StatusCode(412, erro.Value);
                }
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Altera um registro na tabela ScaCadGrupoDefeito.
        /// </summary>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCadGrupoDefeito(ScaCadGrupoDefeitoUpdateRequest Registro)
        {
            try
            {
                // The cast makes GetRegistro be called through ScaCadGrupoDefeitoRequest to build
                // the new values, while the key is taken separately from IdGrupoDefeito; the
                // service receives data first and identifier second.
                return Ok(modulo.AlteraRegistroScaCadGrupoDefeito(((ScaCadGrupoDefeitoRequest)Registro).GetRegistro(), new ScaCadGrupoDefeitoBaseModel() { IdGrupoDefeito = Registro.IdGrupoDefeito }));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Passes the posted filter straight to the service and returns its SelRegistro unchanged.
        /// </summary>
        [HttpPost("SelRegistroScaGrupoDefeito")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroScaGrupoDefeito(ScaCadGrupoDefeitoService filtro)
        {
            try
            {
                return Ok(modulo.SelRegistroScaGrupoDefeito(filtro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
