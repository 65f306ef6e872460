/*
 * Exposes HTTP endpoints for maintaining financing rate tables: header records, the return tables
 * under a header, the term entries under a return table, and the lists of dealers and vehicle
 * models linked to a header. A selection list of financial institutions is also served. Each
 * action hands its route or body values to one module field, wraps the result in Ok, and turns any
 * exception into a response through ExceptionManager.RetornaMensagemDeErro. Keys nest by level:
 * Empresa and Codigo identify a header, TabelaRetorno adds a return table, and Prazo adds a term.
 * Callers therefore build lower-level records against keys that already exist above them.
 */
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculos.Modulos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;

namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// The route prefix comes from the constant rota. [ApiController] makes complex parameters bind
    /// from the JSON body and route-named parameters bind from the path. It also answers 400 before
    /// the action runs when binding fails, for example a non-numeric Empresa segment.
    /// </summary>
    [Route(rota)]
    [ApiController]
    
    public class VeiTaxasDeFinanciamentoController : ControllerBase
    {
        /// <summary>
        /// This must be a compile-time constant because it is used as an attribute argument. Each
        /// action's route is appended to it, so a header list call goes to
        /// Veiculos/VeiTaxaFinanciamento/RetornaListaTaxaCapa/5.
        /// </summary>
        private const string rota = "Veiculos/VeiTaxaFinanciamento";
        /// <summary>
        /// Serves the header (capa) endpoints. Like the other module fields, it is created with the
        /// controller instance, and ASP.NET Core creates a controller for each request by default.
        /// </summary>
        private readonly VeiTaxaCapaModulo moduloTaxaCapa = new VeiTaxaCapaModulo();
        /// <summary>
        /// Serves the return-table endpoints, keyed by Empresa and Codigo plus TabelaRetorno.
        /// </summary>
        private readonly VeiTaxaRetornoModulo moduloTaxaRetorno = new VeiTaxaRetornoModulo();
        /// <summary>
        /// Serves the term (prazo) endpoints, despite the generic field name.
        /// </summary>
        private readonly VeiTaxaPrazoModulo modulo = new VeiTaxaPrazoModulo();
        private readonly GerRevendaModulo moduloRevenda = new GerRevendaModulo();
        private readonly VeiModeloModulo veiModeloModulo = new VeiModeloModulo();
        /// <summary>
        /// Used only by SelRegistroFinanceira.
        /// </summary>
        private readonly FatFinanceiraModulo fatFinanceiraModulo = new FatFinanceiraModulo(null);
        /// <summary>
        /// Serves the vehicle-model selection, listing and update endpoints.
        /// </summary>
        private readonly VeiTaxaModeloModulo veiTaxaModeloModulo = new VeiTaxaModeloModulo();
        /// <summary>
        /// Serves the dealer selection, listing and update endpoints.
        /// </summary>
        private readonly VeiTaxaRevendaModulo veiTaxaRevendaModulo = new VeiTaxaRevendaModulo();

        /// <summary>
        /// POST with no parameters, so every call gets the same result.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroFinanceira")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroFinanceira()
        {
            try
            {
                // The argument is fixed at 1 here and nothing from the request reaches the module.
                SelRegistro registrosEncontrados = fatFinanceiraModulo.SelRegistroFinanceira(1);
                return Ok(registrosEncontrados);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to a status code and a body. A null
                // code falls back to 500, so an unmapped exception still yields a 500 carrying
                // m.Value. Every action in this controller repeats this catch.
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        #region VeiTaxaCapa
        /// <summary>
        /// Lists every header for the company given in the path.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaTaxaCapa/{Empresa}")]
        [ProducesResponseType(typeof(List<VeiTaxaCapaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiTaxaCapaModel>> ListaRegistrosVeiTaxaCapa(int Empresa)
        {
            try
            {
                // Only the company number is supplied; the second argument is passed as null.
                List<VeiTaxaCapaModel> registrosEncontrados = moduloTaxaCapa.ObterListaVeiTaxaCapa(Empresa, null);

                return Ok(registrosEncontrados);
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// A read that uses POST so the identifying fields come in the body as a
        /// VeiTaxaCapaBaseModel rather than in the path.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistroTaxaCapa")]
        [ProducesResponseType(typeof(VeiTaxaCapaModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<VeiTaxaCapaModel> ObtemRegistroVeiTaxaCapa(VeiTaxaCapaBaseModel Identificador)
        {
            try
            {
                // A module exception, including one raised when no record matches, goes through
                // the catch below instead of producing an empty 200.
                VeiTaxaCapaModel registrosEncontrados = moduloTaxaCapa.ObterRegistroVeiTaxaCapa(Identificador, null);

                return Ok(registrosEncontrados);
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// The whole header record arrives in the body, and the module's string result becomes the
        /// 200 body unchanged.
        /// </summary>
        [HttpPost]
        [Route("CriaRegistroTaxaCapa")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroVeiTaxaCapa(VeiTaxaCapaModel Registro)
        {
            try
            {
                return Ok(moduloTaxaCapa.CriaRegistroVeiTaxaCapa(Registro));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// The body wraps two parts: the new field values and the identifier of the row to change.
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistroTaxaCapa")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroVeiTaxaCapa(VeiTaxaCapaEstruturaUpdateModel Registro)
        {
            try
            {
                // New data is passed first and the identifier second, matching the module's
                // parameter order. Swapping them would target the wrong record.
                return Ok(moduloTaxaCapa.AlteraRegistroVeiTaxaCapa(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// Deletes the header identified by both path segments. Child return tables and terms are
        /// not touched by this controller.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistroTaxaCapa/{Empresa}/{Codigo}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroVeiTaxaCapa(int Empresa, int Codigo)
        {
            try
            {
                return Ok(moduloTaxaCapa.ExcluiRegistroVeiTaxaCapa(Empresa, Codigo));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }
        #endregion

        #region VeiTaxaRetorno
        /// <summary>
        /// The path begins with RetornoListaTaxaRetorno, not RetornaLista like the sibling routes,
        /// and clients must use it exactly.
        /// </summary>
        [HttpGet]
        [Route("RetornoListaTaxaRetorno/{Empresa}/{Codigo}")]
        [ProducesResponseType(typeof(List<VeiTaxaRetornoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiTaxaRetornoModel>> ListaRegistrosVeiTaxaRetorno(int Empresa, int Codigo)
        {
            try
            {
                // Lists the return tables belonging to the header Empresa/Codigo; the last
                // argument is passed as null.
                List<VeiTaxaRetornoModel> registrosEncontrados = moduloTaxaRetorno.ObterListaVeiTaxaRetorno(Empresa, Codigo, null);

                return Ok(registrosEncontrados);
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// Creates one return table. The record in the body must carry the header keys it belongs
        /// to.
        /// </summary>
        [HttpPost]
        [Route("CriaRegistroTaxaRetorno")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroVeiTaxaRetorno(VeiTaxaRetornoModel Registro)
        {
            try
            {
                return Ok(moduloTaxaRetorno.CriaRegistroVeiTaxaRetorno(Registro));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistroTaxaRetorno")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroVeiTaxaRetorno(VeiTaxaRetornoEstruturaUpdateModel Registro)
        {
            try
            {
                // Same split as the header update: new values first, then the identifier of the
                // existing return table.
                return Ok(moduloTaxaRetorno.AlteraRegistroVeiTaxaRetorno(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// TabelaRetorno is a string path segment, so a value holding a slash would break the route
        /// match.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistroTaxaRetorno/{Empresa}/{Codigo}/{TabelaRetorno}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroVeiTaxaRetorno(int Empresa, int Codigo, string TabelaRetorno)
        {
            try
            {
                return Ok(moduloTaxaRetorno.ExcluiRegistroVeiTaxaRetorno(Empresa, Codigo, TabelaRetorno));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }
        #endregion

        #region VeiTaxaPrazo
        /// <summary>
        /// Lists the terms of one return table, addressed by the full three-part key.
        /// </summary>
        [HttpGet]
        [Route("RetornaListaTaxaPrazo/{Empresa}/{Codigo}/{TabelaRetorno}")]
        [ProducesResponseType(typeof(List<VeiTaxaPrazoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiTaxaPrazoModel>> ListaRegistrosVeiTaxaPrazo(int Empresa, int Codigo, string TabelaRetorno)
        {
            try
            {
                // Passes null as the fourth argument, as the other list calls do.
                List<VeiTaxaPrazoModel> registrosEncontrados = modulo.ObterListaVeiTaxaPrazo(Empresa, Codigo, TabelaRetorno, null);

                return Ok(registrosEncontrados);
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistroTaxaPrazo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroVeiTaxaPrazo(VeiTaxaPrazoModel Registro)
        {
            try
            {
                // The term record in the body carries its own Empresa, Codigo and TabelaRetorno
                // values.
                return Ok(modulo.CriaRegistroVeiTaxaPrazo(Registro));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistroTaxaPrazo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroVeiTaxaPrazo(VeiTaxaPrazoEstruturaUpdateModel Registro)
        {
            try
            {
                // Calls the module with new values first, then the identifier.
                return Ok(modulo.AlteraRegistroVeiTaxaPrazo(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// The delete needs all four key parts, down to the integer Prazo.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistroTaxaPrazo/{Empresa}/{Codigo}/{TabelaRetorno}/{Prazo}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroVeiTaxaPrazo(int Empresa, int Codigo, string TabelaRetorno, int Prazo)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroVeiTaxaPrazo(Empresa, Codigo, TabelaRetorno, Prazo));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }
        #endregion        
        
        #region VeiTaxaRevenda
        /// <summary>
        /// Returns a SelRegistro of dealers, filtered by the fields of the posted model.
        /// </summary>
        [HttpPost]
        [Route("SelRevendasEmTaxas")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRevendasEmTaxas(SelregistroVeiTaxaRevendaModel model)
        {
            try
            {
                // The second argument is fixed at true for this endpoint.
                SelRegistro revendas = veiTaxaRevendaModulo.SelRevendasEmTaxas(model, true);
                return Ok(revendas);
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// Lists the dealers linked to the header Empresa/Codigo together with their company names.
        /// </summary>
        [HttpGet]
        [Route("ObterListaVeiTaxaRevenda/{empresa}/{codigo}")]
        [ProducesResponseType(typeof(List<VeiTaxaRevendaRazaoSocial>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<VeiTaxaRevendaRazaoSocial>> ObterListaVeiTaxaRevenda(int empresa, int codigo)
        {
            try
            {
                return Ok(veiTaxaRevendaModulo.ObterListaVeiTaxaRevenda(empresa, codigo));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// A 412 is declared, but the try path only returns 200. A 412 can reach the client only as
        /// the status code the exception handler maps from a module exception.
        /// </summary>
        [HttpPost]
        [Route("AlterarRevendasEmTaxas")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarRevendasEmTaxas(SelregistroVeiTaxaRevendaModel model)
        {
            try
            {
                // The module call's outcome is not used; reaching the next line without an
                // exception is what counts as success.
                veiTaxaRevendaModulo.AlterarRevendasEmTaxas(model);
                // The success text is built here from fixed words, not taken from the module.
                return Ok(string.Format("{0} alterado com sucesso!", "Revendas Taxa Financiamento"));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }
        #endregion        
        
        #region VeiTaxaModelo
        /// <summary>
        /// Model-side counterpart of SelRevendasEmTaxas, with the same fixed true flag passed
        /// below.
        /// </summary>
        [HttpPost]
        [Route("SelModelosEmTaxas")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelModelosEmTaxas(SelVeiTaxaModeloModel model)
        {
            try
            {
                SelRegistro modelos = veiTaxaModeloModulo.SelModelosEmTaxas(model, true);
                return Ok(modelos);
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// Lists the vehicle models linked to the header Empresa/Codigo.
        /// </summary>
        [HttpGet]
        [Route("ObterModelosTaxas/{empresa}/{codigo}")]
        [ProducesResponseType(typeof(List<ObterModelosTaxasModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ObterModelosTaxasModel>> ObterModelosTaxas(int empresa, int codigo)
        {
            try
            {
                return Ok(veiTaxaModeloModulo.ObterModelosTaxas(empresa, codigo));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }

        /// <summary>
        /// The route is named AlterarModeloVeiculos, but the call goes to AlterarModeloTaxas. As
        /// with the dealer update, a 412 comes only from the exception mapping.
        /// </summary>
        [HttpPost]
        [Route("AlterarModeloVeiculos")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarModeloVeiculos(AlterarModeloTaxasModel model)
        {
            try
            {
                veiTaxaModeloModulo.AlterarModeloTaxas(model);
                // As with dealers, the confirmation text is fixed and only depends on the call
                // completing without an exception.
                return Ok(string.Format("{0} alterado com sucesso!", "Modelos Taxa Financiamento"));
            }
            catch (Exception ex)
            {
                var m = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(m.StatusCode ?? 500, m.Value);
            }
        }
        #endregion
    }
}
