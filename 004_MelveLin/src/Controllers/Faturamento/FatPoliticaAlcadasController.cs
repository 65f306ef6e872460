/*
 * ASP.NET Core API controller that lists, reads, creates, updates and deletes FatPoliticaAlcadas
 * records by handing each call to one FatPoliticaAlcadasModulo instance. Each action returns the
 * module's result wrapped in a 200 response. Any exception is turned into a response through
 * ExceptionManager.RetornaMensagemDeErro, whose status code is used, or 500 when it carries none.
 * The controller holds no logic of its own beyond this routing and error mapping.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Faturamento
{
    [Route("Faturamento/Cadastros/FatPoliticaAlcadas")]
    [ApiController]
    public class FatPoliticaAlcadasController : ControllerBase
    {
        private const string rota = "Faturamento/Cadastros/FatPoliticaAlcadas";
        /// <summary>
        /// ASP.NET Core builds a new controller for each request by default, so this module
        /// instance lives only for one request.
        /// </summary>
        readonly FatPoliticaAlcadasModulo modulo = new FatPoliticaAlcadasModulo();

        // GET
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<FatPoliticaAlcadasModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FatPoliticaAlcadasModel>> ListaRegistrosFatPoliticaAlcadas(int Empresa, int Revenda)
        {
            try
            {
                // The path values Empresa and Revenda are passed straight through as the list
                // filter.
                return Ok(modulo.ObterListaFatPoliticaAlcadas(Empresa, Revenda));
            }
            catch (Exception e)
            {
                // The error helper returns a result with a nullable StatusCode and a Value, which
                // is sent as the response body.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // If the mapped result has no status code, GetValueOrDefault gives 500, so an
                // unrecognised exception still returns a server error.
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        /// <summary>
        /// A POST reads a single record because the lookup key is a whole FatPoliticaAlcadasModel,
        /// which [ApiController] binds from the request body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(FatPoliticaAlcadasModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FatPoliticaAlcadasModel> ObtemRegistroFatPoliticaAlcadas(FatPoliticaAlcadasModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroFatPoliticaAlcadas(Identificador));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        // POST
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroFatPoliticaAlcadas(FatPoliticaAlcadasModel Registro)
        {
            try
            {
                // The 200 body is the string the module returns for the insert.
                return Ok(modulo.CriaRegistroFatPoliticaAlcadas(Registro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }

        // PUT
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroFatPoliticaAlcadas(FatPoliticaAlcadasEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries the new values and the key of the row to change, passed
                // to the module in that order: new data first, identifier second.
                return Ok(modulo.AlteraRegistroFatPoliticaAlcadas(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
        // DELETE
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{CentroCusto}/{Alcada}/{Cargo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<string> ExcluiRegistroFatPoliticaAlcadas(int Empresa, int Revenda, int CentroCusto, char Alcada, int Cargo)
        {
            try
            {
                // The row is identified by five path values. Alcada binds to a char, so its
                // segment must be a single character.
                return Ok(modulo.ExcluiRegistroFatPoliticaAlcadas(Empresa, Revenda, CentroCusto, Alcada, Cargo));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
