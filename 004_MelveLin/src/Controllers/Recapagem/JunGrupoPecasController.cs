/*
 * Exposes create, read, update and delete over records scoped by empresa and revenda, plus two
 * lookup endpoints that feed a record-selection component with marca and grupo data. Each action
 * hands its route or body values to JunGrupoPecasModulo and returns its result with status 200.
 * Any exception goes to ExceptionManager.RetornaMensagemDeErro, which turns it into an
 * ObjectResult whose status code and value become the response, with 500 used when it carries no
 * code. The two selection actions build their own module objects and do not use the shared field.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Recapagem.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Recapagem
{
    [ApiController()]
    [Route("Recapagem/JunGrupoPecas")]
    public class JunGrupoPecasController : ControllerBase
    {
        private const string rota = "Recapagem/JunGrupoPecas";

        /// <summary>
        /// ASP.NET Core activates controllers per request by default, so this module instance lives
        /// for one request and is not shared between calls.
        /// </summary>
        private readonly JunGrupoPecasModulo modulo = new();

        [AcceptVerbs("GET"), Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<JunGrupoPecasModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<JunGrupoPecasModel>> ListaRegistrosJunGrupoPecas([FromRoute] int Empresa, [FromRoute] int Revenda)
        {
            try
            {
                // Both route segments must parse as int; a non-numeric segment does not match this
                // route, so the module is never called with it.
                return Ok(modulo.ObterListaJunGrupoPecas(Empresa, Revenda));
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // The `?? 500` fallback covers an ObjectResult built without a status code, so
                // every failure still returns an error status instead of a default.
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }

        [AcceptVerbs("POST"), Route("ObtemRegistro")]
        [ProducesResponseType(typeof(JunGrupoPecasModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<JunGrupoPecasModel> ObtemRegistroJunGrupoPecas([FromBody] JunGrupoPecasBaseModel Identificador)
        {
            try
            {
                // The lookup key comes in the body as the base model rather than in the route,
                // which is why this read uses POST.
                return Ok(modulo.ObterRegistroJunGrupoPecas(Identificador));
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }

        [AcceptVerbs("POST"), Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroJunGrupoPecas([FromBody] JunGrupoPecasModel Registro)
        {
            try
            {
                // The module's string result is returned as the 200 body, so the caller sees
                // whatever message the module produces on success.
                return Ok(modulo.CriaRegistroJunGrupoPecas(Registro));
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }

        [AcceptVerbs("PUT"), Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroJunGrupoPecas([FromBody] JunGrupoPecasEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body wraps two parts; the module takes the new data first and the
                // identifier second, so swapping them would target the wrong record.
                return Ok(modulo.AlteraRegistroJunGrupoPecas(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }

        [AcceptVerbs("DELETE"), Route("DeletaRegistro/{empresa}/{revenda}/{sequencia}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> DeletaRegistroJunGrupoPecas([FromRoute] int empresa, [FromRoute] int revenda, [FromRoute] int sequencia)
        {
            try
            {
                // The record is addressed by three route values; the lowercase route names bind to
                // the parameters of the same names.
                return Ok(modulo.DeletaRegistroJunGrupoPecas(empresa, revenda, sequencia));
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }

        #region Métodos Componente SelRegistro

        [AcceptVerbs("POST"), Route("SelecionaMarca")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroMarca([FromBody] GerMarcaModulo pFiltro)
        {
            try
            {
                // The body is bound as a GerMarcaModulo and passed in as the filter, while a
                // separate fresh instance runs the query.
                GerMarcaModulo _ger_marca_modulo = new();
                // The two false flags are passed as fixed values, so callers cannot change them
                // through this endpoint.
                SelRegistro resultado = _ger_marca_modulo.SelRegistroMarca(pFiltro, false, false);
                return Ok(resultado);
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }

        [AcceptVerbs("POST"), Route("SelecionaGrupo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGrupo([FromBody] PecGruposItensModulo pFiltro)
        {
            try
            {
                PecGruposItensModulo _grupo_modulo = new();
                SelRegistro resultado = _grupo_modulo.SelRegistroGrupo(pFiltro);
                // The grupo result is executed here before it is serialized; the marca result
                // above is returned as SelRegistroMarca builds it.
                resultado.execute();
                return Ok(resultado);
            }
            catch (Exception erro)
            {
                ObjectResult objError = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objError.StatusCode ?? 500, objError.Value);
            }
        }


        #endregion
    }
}
