using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.ExceptionManager;
using Microsoft.Extensions.Configuration.UserSecrets;
using System.Transactions;
using MelveLin.Geral.Compartilhado;
using MelveLin.DTO.Models.CRM;
using static MelveLin.Fabrica.Ixrano.Modulos.ScaMaodeobraModulo;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Controlador de rotas das funcionalidades relacionadas à mão de obra da fábrica Scania
    /// </summary>
    [Route("Fabrica/Scania/ScaMaodeobra")]
    [ApiController]
    public class ScaMaodeobraController : ControllerBase
    {
        // Rota de controle de requisições HTTP deste controlador
        private const string rota = "Fabrica/Scania/ScaMaodeobra";

        /// <summary>
        /// ASP.NET Core creates a new controller for each request, so each request also gets a new
        /// module instance. No state in this field lasts between calls.
        /// </summary>
        private readonly ScaMaodeobraModulo modulo = new ScaMaodeobraModulo();

        /// <summary>
        /// Rota que obtém toda a listagem de registros da tabela ScaMaodeobra.
        /// </summary>
        /// <param name="Empresa">Identificador de empresa.</param>
        /// <returns>Retorna uma lista de registros de modelo ScaMaodeobraModel.</returns>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<ScaMaodeobraModel>))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaMaodeobraModel>> ListaRegistrosScaMaodeobra(int Empresa)
        {
            // Every failure inside the call is caught here and turned into a status response.
            // Exceptions never leave the action, so the framework's default error page is never
            // used for this route.
            try
            {
                // Empresa comes from the URL segment. A segment that is not an integer fails model
                // binding, and [ApiController] then answers 400 before this line runs.
                return Ok(this.modulo.ObterListaScaMaodeobra(Empresa));
            }
            catch (Exception ex)
            {
                // The exception manager maps the exception to a status code and a body.
                // Business-rule exceptions are expected to come back as 412, matching the
                // attribute above.
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapper gives no status code, the response falls back to 500. The body
                // is whatever the mapper produced, either a string or a BeltaroExceptionModel.
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Rota que obtém um registro especifico da tabela ScaMaodeobra.
        /// </summary>
        /// <param name="Identificador">Modelo base de identificação do registro para consulta.</param>
        /// <returns>Retorna um modelo de registro ScaMaodeobraModel.</returns>      
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaMaodeobraModel))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaMaodeobraModel> ObtemRegistroScaMaodeobra([FromBody] ScaMaodeobraBaseModel Identificador)
        {
            try
            {
                // The lookup uses POST with the key in the body instead of a GET route, so the
                // identifier can be a composite model rather than URL segments.
                return Ok(this.modulo.ObterRegistroScaMaodeobra(Identificador));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// This route creates a labour code record from the full model in the body. It returns the
        /// module's text message on success, and the mapped error status on failure.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaMaodeobra([FromBody] ScaMaodeobraModel Registro)
        {
            try
            {
                return Ok(this.modulo.CriaRegistroScaMaodeobra(Registro));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Altera os dados de um registro de mão de obra com base no identificador e nos novos dados passados como parâmetro.  
        /// </summary>
        /// <param name="Registro">Modelo de registro para ser alterado.</param>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaMaodeobra([FromBody] ScaMaodeobraEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries two parts. IdentificadorRegistro locates the existing
                // row, and NovosDadosRegistro holds the values to write. Both are passed on as
                // they are, and the module decides which row is affected.
                return Ok(this.modulo.AlteraRegistroScaMaodeobra(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// This route deletes a record by company and labour code. Maodeobra is a string, so any
        /// URL segment binds, including ones with leading zeros such as "0012", which are kept as
        /// text.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Maodeobra}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] // Regra de negócio
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaMaodeobra(int Empresa, string Maodeobra)
        {
            try
            {
                // Company and code together form the key passed to the module. The same code under
                // a different company is a separate record.
                return Ok(this.modulo.ExcluiRegistroScaMaodeobra(Empresa, Maodeobra));
            }
            catch (Exception ex)
            {
                var retornoErro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
    }
}
