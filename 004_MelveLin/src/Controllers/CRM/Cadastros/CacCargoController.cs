/*
 * Serves Cargo records over HTTP: lists by company, reads one record by identifier, creates,
 * alters and deletes records, and returns a level list and a CacCargoInicializa payload. Each
 * action passes its route or body values to one CacCargoModulo and wraps the result in 200 OK. Any
 * exception goes through ExceptionManager.RetornaMensagemDeErro, whose ObjectResult supplies both
 * the status code and the body of the error response.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// The constant rota prefixes every action route, so Lista/{Empresa} answers at
    /// CRMPlus/Cadastro/Cargo/Lista/{Empresa}.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class CacCargoController : ControllerBase
    {
        private const string rota = "CRMPlus/Cadastro/Cargo";
        /// <summary>
        /// The module is built with the controller and kept readonly, so every action in one
        /// request shares this instance.
        /// </summary>
        readonly CacCargoModulo modulo = new CacCargoModulo();

        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<CacCargoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacCargoModel>> ListaRegistrosCacCargo(int Empresa)
        {
            try
            {
                // The module's second argument is null here, as in every module call in this
                // controller that takes that extra argument.
                return Ok(modulo.ObterListaCacCargo(Empresa, null));
            }
            catch (Exception Erro)
            {
                // ExceptionManager must be written twice. Inside MelveLin.Controllers, the bare
                // name resolves to the MelveLin.ExceptionManager namespace, not to the class
                // inside it.
                ObjectResult RetornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Erro);
                // If the returned ObjectResult has no status code, the response falls back to 500
                // and still carries the result's value as its body.
                return StatusCode(RetornoErro.StatusCode ?? 500, RetornoErro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ListaCargoSubstituto/{Empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<CacCargoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacCargoModel>> ListaRegistrosCargoSubstituto(int Empresa)
        {
            try
            {
                // The substitute list comes from ObterListaCacCargo, called with the company and a
                // null second argument.
                return Ok(modulo.ObterListaCacCargo(Empresa, null));
            }
            catch (Exception Erro)
            {
                ObjectResult RetornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Erro);
                return StatusCode(RetornoErro.StatusCode ?? 500, RetornoErro.Value);
            }
        }

        /// <summary>
        /// The CacCargoBaseModel identifier is read from the request body, so this lookup is a POST
        /// and not a route-parameter GET.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(CacCargoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CacCargoModel> ObtemRegistroCacCargo(CacCargoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroCacCargo(Identificador, null));
            }
            catch (Exception Erro)
            {
                ObjectResult RetornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Erro);
                return StatusCode(RetornoErro.StatusCode ?? 500, RetornoErro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroCacCargo(CacCargoModel Registro)
        {
            try
            {
                // The string that CriaRegistroCacCargo returns is sent back unchanged as the 200
                // body.
                return Ok(modulo.CriaRegistroCacCargo(Registro, null));
            }
            catch (Exception Erro)
            {
                ObjectResult RetornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Erro);
                return StatusCode(RetornoErro.StatusCode ?? 500, RetornoErro.Value);
            }
            
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroCacCargo(CacCargoEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body has two parts: NovosDadosRegistro holds the new values and
                // IdentificadorRegistro names the record to change. They are passed to the module
                // in that order.
                return Ok(modulo.AlteraRegistroCacCargo(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));
            }
            catch (Exception Erro)
            {
                ObjectResult RetornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Erro);
                return StatusCode(RetornoErro.StatusCode ?? 500, RetornoErro.Value);
            }

        }

        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Cargo}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroCacCargo(int Empresa, int Revenda, int Cargo)
        {
            try
            {
                // For DELETE ExcluiRegistro/1/2/30, the module receives Empresa 1, Revenda 2,
                // Cargo 30 and a null fourth argument.
                return Ok(modulo.ExcluiRegistroCacCargo(Empresa, Revenda, Cargo, null));
            }
            catch (Exception Erro)
            {
                ObjectResult RetornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Erro);
                return StatusCode(RetornoErro.StatusCode ?? 500, RetornoErro.Value);  
            }
        }

        [AcceptVerbs("GET")]
        [Route("ListaNivel/{Empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<CacCargoNivel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacCargoNivel>> ListaNivel(int Empresa)
        {
            try
            {
                // ObterListaNivel takes only the company and no extra null argument.
                return Ok(modulo.ObterListaNivel(Empresa));
            }
            catch (Exception Erro)
            {
                ObjectResult RetornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Erro);
                return StatusCode(RetornoErro.StatusCode ?? 500, RetornoErro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("InicializaControles/{Empresa}/{Revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(CacCargoInicializa))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CacCargoInicializa> InicializaControles(int Empresa, int Revenda)
        {
            try
            {
                // The module builds the CacCargoInicializa payload from the company and Revenda,
                // and it goes out unchanged in a 200.
                return Ok(modulo.InicializaControles(Empresa, Revenda));
            }
            catch (Exception Erro)
            {
                ObjectResult RetornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Erro);
                return StatusCode(RetornoErro.StatusCode ?? 500, RetornoErro.Value);
            }
        }
    }
}
