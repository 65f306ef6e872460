using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using Microsoft.Extensions.Configuration.UserSecrets;
using System.Transactions;
using MelveLin.Geral.Compartilhado;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.CRM;
using static MelveLin.Fabrica.Ixrano.Modulos.ScaMaodeobraModulo;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Controlador de rotas das funcionalidades relacionadas às naturezas de campanha de garantia da fábrica Scania
    /// </summary>
    [Route("Fabrica/Scania/ScaNaturezaCampanhaGarantia")]
    [ApiController]
    public class ScaNaturezaCampanhaGarantiaController : ControllerBase
    {
        // Rota de controle de requisições HTTP deste controlador
        private const string rota = "Fabrica/Scania/ScaNaturezaCampanhaGarantia";

        /// <summary>
        /// This controller uses the application service layer instead of a module class. It is
        /// still created per request, like any controller field.
        /// </summary>
        private readonly ScaNaturezaCampanhaGarantiaService modulo = new ScaNaturezaCampanhaGarantiaService();

        /// <summary>
        /// Rota que obtém toda a listagem de registros da tabela ScaNaturezaCampanhaGarantia.
        /// </summary>
        /// <returns>Retorna uma lista de registros de modelo ScaNaturezaCampanhaGarantiaModel.</returns>
        [AcceptVerbs("GET")]
        [Route("Lista/")]
        [ProducesResponseType(200, Type = typeof(List<ScaNaturezaCampanhaGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaNaturezaCampanhaGarantiaModel>> ListaRegistrosScaNaturezaCampanhaGarantia()
        {
            // This unfiltered listing has no parameters, so it returns records for every company
            // and dealer that the service exposes.
            try
            {
                // Both listing actions share one method name but use different routes, "Lista/"
                // and "Lista/{Empresa}/{Revenda}". Routing picks the action by URL, so removing
                // either route attribute would make the two ambiguous.
                return Ok(this.modulo.ObterListaScaNaturezaCampanhaGarantia());
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Rota que obtém toda a listagem de registros da tabela ScaNaturezaCampanhaGarantia.
        /// </summary>
        /// <param name="Empresa">Identificador de filtro por empresa.</param>
        /// <param name="Revenda">Identificador de filtro por revenda.</param>
        /// <returns>Retorna uma lista de registros de modelo ScaNaturezaCampanhaGarantiaModel.</returns>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaNaturezaCampanhaGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaNaturezaCampanhaGarantiaModel>> ListaRegistrosScaNaturezaCampanhaGarantia(int Empresa, int Revenda)
        {
            // In this filtered variant, both segments must be integers. A value like "abc" fails
            // binding and is answered with 400 by [ApiController] before the try block.
            try
            {
                // Empresa and Revenda are passed in URL order. Swapping them here would silently
                // filter on the wrong columns, because both are int.
                return Ok(this.modulo.ObterListaScaNaturezaCampanhaGarantia(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // As in the other actions, any exception from the service is mapped to a status
                // code and body here rather than rethrown.
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status code from the mapper becomes 500. This keeps unexpected failures
                // distinct from the 412 business-rule responses.
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Rota que obtém um registro especifico da tabela ScaNaturezaCampanhaGarantia.
        /// </summary>
        /// <param name="Identificador">Modelo base de identificação do registro para consulta.</param>
        /// <returns>Retorna um modelo de registro ScaNaturezaCampanhaGarantiaModel.</returns>      
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaNaturezaCampanhaGarantiaModel))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaNaturezaCampanhaGarantiaModel> ObtemRegistroScaNaturezaCampanhaGarantia([FromBody] ScaNaturezaCampanhaGarantiaBaseModel Identificador)
        {
            try
            {
                // The identifier arrives in the POST body as a base model. Whether a missing
                // record gives null or an exception is left to the service, and either way it goes
                // through the same mapping.
                return Ok(this.modulo.ObterRegistroScaNaturezaCampanhaGarantia(Identificador));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
        /// <summary>
        /// Rota que cria um registro na tabela ScaNaturezaCampanhaGarantia.
        /// </summary>
        /// <param name="Registro">Modelo de registro para ser inserido.</param>
        /// <returns>Retorna uma mensagem textual do resultado da criação.</returns>          
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaNaturezaCampanhaGarantia([FromBody] ScaNaturezaCampanhaGarantiaModel Registro)
        {
            try
            {
                // On success, the service's text result is returned with 200. The client reads the
                // outcome from the message, not from a created resource.
                return Ok(this.modulo.CriaRegistroScaNaturezaCampanhaGarantia(Registro));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
        /// <summary>
        /// Rota que altera um registro na tabela ScaNaturezaCampanhaGarantia.
        /// </summary>
        /// <param name="Registro">Modelo de registro para ser alterado.</param>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaNaturezaCampanhaGarantia([FromBody] ScaNaturezaCampanhaGarantiaEstruturaUpdateModel Registro)
        {
            try
            {
                // The identifier and the new data are separate objects. Key values inside
                // NovosDadosRegistro do not by themselves select the row to update.
                return Ok(this.modulo.AlteraRegistroScaNaturezaCampanhaGarantia(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Rota que exclui um registro na tabela ScaNaturezaCampanhaGarantia.
        /// </summary>
        /// <param name="Empresa">Identificador de empresa.</param>
        /// <param name="Revenda">Identificador de revenda.</param>
        /// <param name="Natureza">Identificador de natureza.</param>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Natureza}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaNaturezaCampanhaGarantia(int Empresa, int Revenda, int Natureza)
        {
            try
            {
                // The delete key has three parts: company, dealer and campaign type. All three
                // must be integers, or binding rejects the request with 400.
                return Ok(this.modulo.ExcluiRegistroScaNaturezaCampanhaGarantia(Empresa, Revenda, Natureza));
            }
            catch (Exception ex)
            {
                // A failing delete, such as a rule blocking removal, is reported through the
                // mapper's status, typically 412 for business rules.
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
    }
}
