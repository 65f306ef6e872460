/*
 * Exposes an HTTP API for VeiFormulaCusteio formulas, their lines (RequestFormula) and per-line
 * entries (VeiFormulaLinhaPer), plus bonus-menu rows and the lookup lists and selection grids used
 * with them, all under one route prefix. Every action follows one pattern: it creates a fresh
 * VeiFormulaCusteioModulo, calls the module method of the same name with the bound arguments, and
 * wraps the result in a 200 response. The controller has no fields and each call builds its own
 * module, so this class carries nothing from one request to the next. Any exception thrown while
 * building or calling the module goes to ExceptionManager.RetornaMensagemDeErro, whose status code
 * and value become the error response.
 */
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.Veiculos.Modulos;

namespace MelveLin.Controllers.Veiculos.Cadastros.Financeiro
{
    /// <summary>
    /// The class prefix combines with each action's Route template, so GetVeiFormulaCusteio answers
    /// at Veiculos/Cadastros/Financeiro/FormulaCusteio/GetVeiFormulaCusteio/{empresa}. Under
    /// [ApiController], complex parameters such as RequestFormulaCusteio bind from the JSON body.
    /// Parameters named in a route template bind from the path, and other simple parameters come
    /// from the query string. A body or route value that fails to bind is answered with 400 before
    /// the action runs, so it never reaches the catch blocks below.
    /// </summary>
    [Route("Veiculos/Cadastros/Financeiro/FormulaCusteio")]
    [ApiController]

    public class VeiManutencaoFormulaCusteioController : Controller
    {
        /// <summary>
        /// ProducesResponseType only describes the 200 and 500 shapes for API documentation. It
        /// does not limit what the action returns, and the catch block can emit whatever status
        /// RetornaMensagemDeErro assigns.
        /// </summary>
        [HttpGet]
        [Route("GetVeiFormulaCusteio/{empresa}")]

        [ProducesResponseType(200, Type = typeof(List<RetornoFormulaCusteio>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornoFormulaCusteio>> GetVeiFormulaCusteio(int empresa)
        {

            // The try begins before the module is constructed, so a failure in
            // VeiFormulaCusteioModulo's constructor takes the same error path as a failure inside
            // the called method.
            try
            {


                // A new module per request; no instance is reused between actions or between
                // requests.
                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                // Ok wraps the returned list as it is. If the module returns null, ASP.NET Core's
                // default output formatters answer 204 No Content instead of 200 with a body.
                return Ok(modulo.GetVeiFormulaCusteio(empresa));
            }
            catch (Exception e)
            {
                // The fully qualified name is required here: inside namespace
                // MelveLin.Controllers, a bare ExceptionManager resolves to the namespace
                // MelveLin.ExceptionManager, not to the class of that name within it. The result
                // exposes a nullable StatusCode and a Value that are used below.
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                // ex.StatusCode can be null, so the response falls back to 500; the status code
                // and body come from RetornaMensagemDeErro, so a failure of any kind is returned
                // in the BeltaroExceptionModel shape declared for 500 rather than as an unhandled
                // exception.
                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Creates a formula from a RequestFormulaCusteio read from the JSON body. The 200 body is
        /// whatever string the module returns.
        /// </summary>
        [HttpPost]
        [Route("InsertVeiFormulaCusteio")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InsertVeiFormulaCusteio(RequestFormulaCusteio request)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.InsertVeiFormulaCusteio(request));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// The {originalFormula} path segment and the body are handed to the module separately, so
        /// the URL value and the formula inside request may differ. How the two are used to locate
        /// and change the stored row is decided by the module's UpdateVeiFormulaCusteio.
        /// </summary>
        [HttpPut]
        [Route("UpdateVeiFormulaCusteio/{originalFormula}")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateVeiFormulaCusteio(string originalFormula, RequestFormulaCusteio request)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.UpdateVeiFormulaCusteio(originalFormula, request));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// This removal action is mapped to PUT and takes an ObjetoDeleteCusteio from the request
        /// body. Clients must therefore send PUT with a JSON body; a DELETE request to this path
        /// finds no matching action.
        /// </summary>
        [HttpPut]
        [Route("DeleteVeiFormulaCusteio")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteVeiFormulaCusteio(ObjetoDeleteCusteio request)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.DeleteVeiFormulaCusteio(request));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// tipoDropDown arrives as a free string from the path and is passed to the module
        /// unchanged. Which values yield which list, and what happens for an unknown one, is
        /// decided there.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaDropDowns/{tipoDropDown}")]

        [ProducesResponseType(200, Type = typeof(List<RetornaDescricaoEValores>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornaDescricaoEValores>> RetornaListaDropDowns(string tipoDropDown)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.RetornaListaDropDowns(tipoDropDown));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Same empresa-in-the-path pattern as GetVeiFormulaCusteio, returning RetoraVeiTipoRetorno
        /// rows.
        /// </summary>
        [HttpGet]
        [Route("GetVeiTipoRetorno/{empresa}")]

        [ProducesResponseType(200, Type = typeof(List<RetoraVeiTipoRetorno>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetoraVeiTipoRetorno>> GetVeiTipoRetorno(int empresa)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.GetVeiTipoRetorno(empresa));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Neither parameter appears in the route template, so both are read from the query string,
        /// for example GetLinhasFormula?empresa=1&amp;formula=X. An omitted empresa binds as 0 and
        /// an omitted formula as null, and both reach the module without any check here.
        /// </summary>
        [HttpGet]
        [Route("GetLinhasFormula")]

        [ProducesResponseType(200, Type = typeof(List<RequestFormula>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RequestFormula>> GetLinhasFormula(int empresa, string formula)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.GetLinhasFormula(empresa, formula));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Adds a formula line from a RequestFormula body. GetLinhasFormula returns the same type,
        /// so a fetched line can be sent back in the same shape.
        /// </summary>
        [HttpPost]
        [Route("InserirVeiFormulaLinha")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirVeiFormulaLinha(RequestFormula request)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.InserirVeiFormulaLinha(request));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// originalFormula and originalLinha are not in the route template, so they come from the
        /// query string while request comes from the body. For example,
        /// UpdateVeiFormulaLinha?originalFormula=X&amp;originalLinha=2 carries the new line as
        /// JSON. Omitting originalLinha binds it as 0 rather than failing.
        /// </summary>
        [HttpPut]
        [Route("UpdateVeiFormulaLinha")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateVeiFormulaLinha(string originalFormula, int originalLinha, RequestFormula request)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.UpdateVeiFormulaLinha(originalFormula, originalLinha, request));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Line removal follows the same PUT-with-body convention as DeleteVeiFormulaCusteio,
        /// taking an ObjetoDeleteLinha.
        /// </summary>
        [HttpPut]
        [Route("DeleteVeiFormulaLinha")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteVeiFormulaLinha(ObjetoDeleteLinha request)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.DeleteVeiFormulaLinha(request));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Because this is POST with a complex parameter, the SelRegistroTransVendaInterna filter
        /// travels in the JSON body. The response is a SelRegistro from
        /// MelveLin.Utils.CNPComponentes, written with its full name because that namespace is not
        /// imported.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroTransVendaInterna")]

        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroTransVendaInterna(SelRegistroTransVendaInterna filtro)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.SelRegistroTransVendaInterna(filtro));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Same selection-grid pattern as SelRegistroTransVendaInterna, taking a
        /// SelRegistroGrupoBonus filter from the body.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroGrupoBonus")]

        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroGrupoBonus(SelRegistroGrupoBonus filtro)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.SelRegistroGrupoBonus(filtro));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Returns RetornaFinIndiceFinanceiro rows for the empresa given in the path.
        /// </summary>
        [HttpGet]
        [Route("GetFinIndiceFinanceiro/{empresa}")]

        [ProducesResponseType(200, Type = typeof(List<RetornaFinIndiceFinanceiro>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornaFinIndiceFinanceiro>> GetFinIndiceFinanceiro(int empresa)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.GetFinIndiceFinanceiro(empresa));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        [HttpGet]
        [Route("GetRevendaOrigem/{empresa}")]

        [ProducesResponseType(200, Type = typeof(List<RetornaRevendasOrigens>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornaRevendasOrigens>> GetRevendaOrigem(int empresa)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.GetRevendaOrigem(empresa));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Both path segments are part of the template, so a request that supplies only empresa
        /// matches no route here and never reaches the action.
        /// </summary>
        [HttpGet]
        [Route("GetFinOrigem/{empresa}/{revenda}")]

        [ProducesResponseType(200, Type = typeof(List<MelveLin.DTO.Models.Financeiro.FinOrigemModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MelveLin.DTO.Models.Financeiro.FinOrigemModel>> GetFinOrigem(int empresa, int revenda)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.GetFinOrigem(empresa, revenda));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// All three segments are required by the template. The int the module computes is
        /// serialized as a plain JSON number.
        /// </summary>
        [HttpGet]
        [Route("RetornaProximoContador/{empresa}/{formula}/{linhaFormula}")]

        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> RetornaProximoContador(int empresa, string formula, int linhaFormula)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.RetornaProximoContador(empresa, formula, linhaFormula));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// All three values come from the query string here. RetornaProximoContador takes the same
        /// three values in the path instead.
        /// </summary>
        [HttpGet]
        [Route("GetVeiFormulaLinhaPer")]

        [ProducesResponseType(200, Type = typeof(List<VeiFormulaLinhaPer>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiFormulaLinhaPer>> GetVeiFormulaLinhaPer(int empresa, string formula, int linhaFormula)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.GetVeiFormulaLinhaPer(empresa, formula, linhaFormula));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Inserts a VeiFormulaLinhaPer taken from the body; GetVeiFormulaLinhaPer returns the same
        /// type.
        /// </summary>
        [HttpPost]
        [Route("InsertVeiFormulaLinhaPer")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InsertVeiFormulaLinhaPer(VeiFormulaLinhaPer request)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.InsertVeiFormulaLinhaPer(request));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// The three original* values come from the path and the new data comes from the body.
        /// originalLinha and originalContador must parse as integers, or binding fails with 400
        /// before the module is called.
        /// </summary>
        [HttpPut]
        [Route("UpdateVeiFormulaLinhaPer/{originalFormula}/{originalLinha}/{originalContador}")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateVeiFormulaLinhaPer(string originalFormula, int originalLinha, int originalContador, VeiFormulaLinhaPer request)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.UpdateVeiFormulaLinhaPer(originalFormula, originalLinha, originalContador, request));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Removal by PUT with an ObjetoDeleteLinhaPer body, as for formulas and lines.
        /// </summary>
        [HttpPut]
        [Route("DeleteVeiFormulaLinhaPer")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteVeiFormulaLinhaPer(ObjetoDeleteLinhaPer request)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.DeleteVeiFormulaLinhaPer(request));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Although this action is POST, it has no complex parameter, so empresa is read from the
        /// query string and any request body is not bound.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroIndice")]

        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroIndice(int empresa)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.SelRegistroIndice(empresa));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Same query-string binding as SelRegistroIndice: empresa comes from ?empresa=, not from a
        /// body.
        /// </summary>
        [HttpPost]
        [Route("RetornaMenuBonus")]

        [ProducesResponseType(200, Type = typeof(List<TabelaBonus>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TabelaBonus>> RetornaMenuBonus(int empresa)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.RetornaMenuBonus(empresa));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Inserts a TabelaBonus from the body. The same type is used for reading, updating and
        /// deleting bonus rows.
        /// </summary>
        [HttpPost]
        [Route("InsereMenuBonus")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InsereMenuBonus(TabelaBonus dados)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.InsereMenuBonus(dados));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Bonus-row updates are mapped to POST, unlike the formula updates, which use PUT. Clients
        /// post the whole TabelaBonus to this path, and there is no separate original key.
        /// </summary>
        [HttpPost]
        [Route("UpdateMenuBonus")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateMenuBonus(TabelaBonus dados)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.UpdateMenuBonus(dados));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// Deletion takes a full TabelaBonus body rather than a dedicated delete object, so the
        /// module decides which of its fields select the row to remove.
        /// </summary>
        [HttpPut]
        [Route("DeleteMenuBonus")]

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteMenuBonus(TabelaBonus dados)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.DeleteMenuBonus(dados));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

        /// <summary>
        /// empresa and revenda both come from the query string despite the POST verb, and an
        /// omitted revenda binds as 0.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroOrigemBonus")]

        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroOrigemBonus(int empresa, int revenda)
        {

            try
            {


                VeiFormulaCusteioModulo modulo = new VeiFormulaCusteioModulo();

                return Ok(modulo.SelRegistroOrigemBonus(empresa, revenda));
            }
            catch (Exception e)
            {
                var ex = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(ex.StatusCode ?? 500, ex.Value);
            }
        }

    }
}
