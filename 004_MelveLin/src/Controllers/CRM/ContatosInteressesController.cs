/*
 * Exposes CRM endpoints for contacts' interests and for the vehicle brand, family and model
 * pickers that feed them. Every action follows one pattern: call a business module inside a try,
 * return its result or a fixed success text with 200, and otherwise turn the exception into a
 * response through the shared exception manager. Most actions use the module held in the
 * controller's field, while the listing, the interest-record insert and update, and the vehicle
 * lookups build or call other modules. The vehicle lookups differ in that they first build a
 * lookup object and then execute it before returning it.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM
{
    [Route("CRM")]
    [ApiController]
    public class ContatosInteressesController : ControllerBase
    {
        /// <summary>
        /// Created with the controller, so each controller instance holds its own module, which the
        /// insert, update, delete, initialise and record-exclusion actions share.
        /// </summary>
        private readonly ContatosInteressesModulo contatosInteressesModulo = new ContatosInteressesModulo();

        /// <summary>
        /// The ProducesResponseType attributes only describe the possible responses for API
        /// descriptions such as Swagger; they do not change what the action returns.
        /// </summary>
        [HttpPost]
        [Route("RetornaRegistrosContatosInteresses")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<ConsultaContatosInteressesResult>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaContatosInteressesResult>> RetornaRegistrosContatosInteresses(ParametrosConsultaContatosInteressesModel parametros)
        {
            try
            {
                // Uses a new CacContatoModulo rather than the field, so this listing goes through
                // a different module than the rest of the controller.
                return Ok(new CacContatoModulo().RetornaRegistrosContatosInteresses(parametros));
            }
            catch (Exception e)
            {
                // The exception manager maps the caught exception to an ObjectResult whose status
                // code and body are copied into the real response.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // If the mapped result has no status code, 500 is used, so an unexpected exception
                // still produces an error response instead of a 200.
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpPut]
        [Route("CriaRegistroContatosInteresses")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RealizaInsertContatosInteresses(RealizaInsertContatosInteressesModel registro)
        {
            try
            {
                // The module's string result is returned as the 200 body unchanged.
                return Ok(contatosInteressesModulo.RealizaInsertContatosInteresses(registro));
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpPut]
        [Route("RealizaUpdateContatosInteresses")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RealizaUpdateContatosInteresses(RealizaUpdateContatosInteressesModel registro)
        {
            try
            {
                return Ok(contatosInteressesModulo.RealizaUpdateContatosInteresses(registro));
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// The three keys are not in the route template, so with ApiController these simple types
        /// are bound from the query string, for example ?empresa=1&amp;revenda=2&amp;contato=345.
        /// </summary>
        [HttpDelete]
        [Route("RealizaExclusaoContatosInteresses")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RealizaExclusaoContatosInteresses(int empresa, int revenda, long contato)
        {
            try
            {
                return Ok(contatosInteressesModulo.RealizaDeleteContatosInteresses(empresa, revenda, contato));
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// Empresa and revenda come from the URL path, so both segments must be present for this
        /// route to match.
        /// </summary>
        [HttpGet]
        [Route("InicializaInsertRegistroInteresse/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InicializaInsertRegistroInteresse(int empresa, int revenda)
        {
            try
            {
                // Passes null as the third argument, so the module receives no value for it when
                // preparing the brand and model data for a new interest record.
                return Ok(contatosInteressesModulo.RetornaMarcaModeloInteresse(empresa, revenda, null));
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }


        /// <summary>
        /// Deletion here is a POST with a request body, unlike the contact delete above, which
        /// takes its keys from the query string.
        /// </summary>
        [HttpPost]
        [Route("RealizaExclusaoRegistroInteresse")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RealizaExclusaoRegistroInteresseContatosInteresses(DeleteRegistroInteresseContatoRequest request)
        {
            try
            {
                return Ok(contatosInteressesModulo.RealizaExclusaoRegistroInteresseContatosInteresses(request));
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpPost]
        [Route("InsertRegistroInteresse")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        public ActionResult<string> InsertRegistroInteresse(VeiAtendimentoInteresseModel model)
        {
            try
            {
                // The insert returns nothing, so reaching the next line means it did not throw,
                // and the response is a fixed confirmation text.
                new VeiAtendimentoInteresseModulo().InsertRegistroInteresse(model);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Registro de interesse"));
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// The interest number comes from the URL path and the new data from the body, and both go
        /// to the update together.
        /// </summary>
        [HttpPut]
        [Route("UpdateRegistroInteresse/{interesse}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateRegistroInteresse(VeiAtendimentoInteresseModel model, int interesse)
        {
            try
            {
                // Like the insert, success is signalled only by the absence of an exception; the
                // message that follows is fixed text.
                new VeiAtendimentoInteresseModulo().UpdateRegistroInteresse(model, interesse);
                return Ok(string.Format("{0} alterado com sucesso!", "Registro de interesse"));
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpPost]
        [Route("SelecionaVeiculoMarca")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiculoMarca(VeiAtendiSelRegistroInteresseModulo veiculoMarca)
        {
            try
            {
                SelRegistro retorno = VeiAtendiSelRegistroInteresseModulo.SelRegistroVeiculoMarca(veiculoMarca);
                // execute() runs the lookup configured by the static builder; returning before
                // this call would send back the lookup object as built, not after it has run.
                retorno.execute();

                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpPost]
        [Route("SelecionaVeiculoFamilia/{marca}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiculoFamilia(VeiAtendiSelRegistroInteresseModulo veiculoFamilia, string marca = "")
        {
            try
            {
                SelRegistro retorno = VeiAtendiSelRegistroInteresseModulo.SelRegistroVeiculoFamilia(veiculoFamilia, marca);
                retorno.execute();

                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpPost]
        [Route("SelecionaVeiculoModelo/{marca}/{familia}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiculoModelo(VeiAtendiSelRegistroInteresseModulo veiculoModelo, string marca = "", int familia = 0)
        {
            try
            {
                SelRegistro retorno = VeiAtendiSelRegistroInteresseModulo.SelRegistroVeiculoModelo(veiculoModelo, marca, familia);
                retorno.execute();

                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
