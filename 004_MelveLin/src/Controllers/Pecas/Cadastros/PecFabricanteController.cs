/*
 * Exposes HTTP endpoints for manufacturer records and their item-level settings. Each action hands
 * its bound request to one PecFabricanteModulo held by the controller and wraps the module's
 * return value in a 200 response. Only the update and item-list actions unpack fields from the
 * request before the call; the rest pass it through whole. Every action shares one failure path:
 * any exception is turned by ExceptionManager into an ObjectResult whose status code and body
 * become the response, so the module decides, through what it throws, which error the client sees.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.DTO.Results.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// The class route comes from the constant below, and each action route is appended to it, so
    /// the list action answers GET at Pecas/Cadastros/PecFabricante/Lista.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class PecFabricanteController : ControllerBase
    {
        private const string rota = "Pecas/Cadastros/PecFabricante";
        /// <summary>
        /// Created with the controller instance rather than injected, so every action uses a module
        /// built by its parameterless constructor.
        /// </summary>
        private readonly PecFabricanteModulo modulo = new PecFabricanteModulo();

        [Route("Lista"), AcceptVerbs("GET")]
        [ProducesResponseType(200, Type = typeof(List<PecFabricanteModel>)), ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecFabricanteModel>> ListaRegistrosPecFabricante()
        {
            // The try covers only the module call; whatever list it returns, including an empty
            // one, goes out as 200.
            try
            {
                return Ok(this.modulo.ObterListaPecFabricante());
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro picks the status and body for the exception; the
                // ProducesResponseType attributes document 412 with a string and 500 with
                // BeltaroExceptionModel as the expected outcomes.
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the returned ObjectResult carries no status code, GetValueOrDefault falls
                // back to 500 so the response always has one.
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Uses POST so the identifying model can arrive in the body, where ApiController binds
        /// complex parameters by default.
        /// </summary>
        [Route("ObtemRegistro"), AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(PecFabricanteModel)), ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecFabricanteModel> ObtemRegistroPecFabricante(PecFabricanteBaseModel Identificador)
        {
            try
            {
                return Ok(this.modulo.ObterRegistroPecFabricante(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        [Route("CriaRegistro"), AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string)), ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecFabricante(PecFabricanteModel Registro)
        {
            try
            {
                return Ok(this.modulo.CriaRegistroPecFabricante(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }
        [Route("AlteraRegistro"), AcceptVerbs("PUT")]
        [ProducesResponseType(200, Type = typeof(string)), ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecFabricante(PecFabricanteEstruturaUpdateModel Registro)
        {
            try
            {
                // The request wraps both the new data and the key of the record to change, passed
                // new data first and key second. If Registro were null, these property reads would
                // throw inside the try and take the error path.
                return Ok(this.modulo.AlteraRegistroPecFabricante(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// The code comes from the URL segment, e.g. DELETE .../ExcluiRegistroPecFabricante/12
        /// passes 12; a segment that is not an integer fails binding, which ApiController answers
        /// with 400 before the method runs.
        /// </summary>
        [Route("ExcluiRegistroPecFabricante/{CodigoFabricante}"), AcceptVerbs("DELETE")]
        [ProducesResponseType(200, Type = typeof(string)), ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroPecFabricante(int CodigoFabricante)
        {
            try
            {
                return Ok(this.modulo.ExcluiRegistroPecFabricante(CodigoFabricante));
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// This and the next action both return SelRegistro, differing only in request type and in
        /// which module method builds it.
        /// </summary>
        [Route("SelRegistroPecFabricante"), AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro)), ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroPecFabricante(PecFabricanteSelRegistro Request)
        {
            try
            {
                return Ok(this.modulo.SelRegistroPecFabricante(Request));
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// Served under the manufacturer route but delegates to the module's part-group selection,
        /// SelRegistroGrupoPeca.
        /// </summary>
        [Route("SelRegistroGrupoPecas"), AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro)), ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGrupoPecas(PecGrupoPecaSelRegistro request)
        {
            try
            {
                return Ok(this.modulo.SelRegistroGrupoPeca(request));
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        /// <summary>
        /// The whole import payload goes to the module in one call; the client gets only the
        /// module's string on success or the error result on any exception.
        /// </summary>
        [Route("ImportaPecFabricantes"), AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string)), ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaPecFabricantes(ImportaPecFabricantesModel dadosImportacao)
        {
            try
            {
                return Ok(this.modulo.ImportaPecFabricantes(dadosImportacao));
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        [Route("Item/Lista"), AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(List<PecFabricanteItemResult>)), ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecFabricanteItemResult>> ListaRegistrosPecFabricanteItem(PecFabricanteItemRequest request)
        {
            try
            {
                // Read with POST so the four filters travel in one body; they are passed as
                // Empresa, Fabricante, Marca and Grupo in that order.
                return Ok(this.modulo.ObterListaPecFabricanteItem(request.Empresa, request.Fabricante, request.Marca, request.Grupo));
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }

        [Route("Item/AlteraRegistros"), AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string)), ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistrosPecItemEstoqueFabricante(PecFabricanteItemAtualizaRequest Request)
        {
            try
            {
                // Unlike the single-record update, the whole request object goes to the module
                // unchanged.
                return Ok(this.modulo.AlteraRegistrosPecItemEstoqueFabricante(Request));
            }
            catch (Exception ex)
            {
                ObjectResult retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode.GetValueOrDefault(500), retornoErro.Value);
            }
        }
    }
}
