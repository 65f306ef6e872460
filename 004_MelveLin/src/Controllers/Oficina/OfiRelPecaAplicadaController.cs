/*
 * Serves the Oficina/OfiRelPecaAplicada HTTP routes for listing, default-field lookup, creation,
 * update and deletion of OfiRelPecaAplicada records, handing each request to the one
 * OfiRelPecaAplicadaModulo field. Route segments or the bound request body go straight into the
 * matching module method, and every action except the defaults lookup adds a final null argument.
 * A module result comes back with status 200, while any exception is turned by
 * ExceptionManager.RetornaMensagemDeErro into a status and body. The module field is the only
 * state the actions share.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Model;
using MelveLin.DTO.Filtros;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Controller.
    /// </summary>
    [Route("Oficina/OfiRelPecaAplicada")]
    [ApiController]
    public class OfiRelPecaAplicadaController : ControllerBase
    {
        private const string rota = "Oficina/OfiRelPecaAplicada";
        /// <summary>
        /// The field initializer builds a new module, with a null constructor argument, for every
        /// controller instance, and ASP.NET Core creates controllers per request by default.
        /// </summary>
        private readonly OfiRelPecaAplicadaModulo modulo = new OfiRelPecaAplicadaModulo(null);

        /// <summary>
        /// Realiza a consulta das informações de Relatório
        /// </summary>
        /// <remarks>
        /// Retorno: Lista de registros de Relatório da tabela: OfiRelPecaAplicada.
        /// </remarks>
        [HttpGet]
        [Route("ConsultaRelPecaAplicada/{Empresa}/{Revenda}/{NroRelatorio}")]
        [ProducesResponseType(200, Type = typeof(List<OfiRelPecaAplicadaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiRelPecaAplicadaModel>> ListaRegistrosOfiRelPecaAplicada(int Empresa, int Revenda, int NroRelatorio)
        {
            // The three route segments bind to ints, so /ConsultaRelPecaAplicada/1/2/10 queries
            // Empresa 1, Revenda 2, NroRelatorio 10; on an exception the status is x.StatusCode,
            // or 500 when the exception manager leaves it null.
            try { return Ok(modulo.ObterListaOfiRelPecaAplicada(Empresa, Revenda, NroRelatorio, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// This POST declares only 200 and 500, yet the catch below still returns whatever status
        /// the exception manager supplies, such as 412.
        /// </summary>
        [HttpPost]
        [Route("CamposDefaultRelPecaAplicada/{Empresa}/{Revenda}/{NroRelatorio}")]
        [ProducesResponseType(200, Type = typeof(CamposDefaultRelPecaAplicadaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CamposDefaultRelPecaAplicadaModel> CamposDefaultRelPecaAplicada(int Empresa, int Revenda, int NroRelatorio)
        {
            // Passes only the three report keys; this is the one module call here without the
            // trailing null argument.
            try { return Ok(modulo.CamposDefaultRelPecaAplicada(Empresa, Revenda, NroRelatorio)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// Realiza a adição das informações de Relatório
        /// </summary>
        /// <remarks>
        /// Parâmetros: Dados a serem adicionados na tabela OfiRelPecaAplicada.
        /// </remarks>
        [HttpPost]
        [Route("CriaRegistroOfiRelPecaAplicada")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroOfiRelPecaAplicada(OfiRelPecaAplicadaModel Registro)
        {
            // The body binds to OfiRelPecaAplicadaModel and goes to the module unchanged, and the
            // module's string becomes the 200 body.
            try { return Ok(modulo.CriaRegistroOfiRelPecaAplicada(Registro, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// Realiza a alteração das informações de Relatório
        /// </summary>
        /// <remarks>
        /// Parâmetros: Dados a serem alterados na tabela OfiRelPecaAplicada.
        /// </remarks>
        [HttpPut]
        [Route("AlteraRegistroOfiRelPecaAplicada")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroOfiRelPecaAplicada(MelveLin.Oficina.Model.OfiRelPecaAplicadaEstruturaUpdateModel Registro)
        {
            // Passes NovosDadosRegistro first and IdentificadorRegistro second; both property
            // reads sit inside the try, so an exception they raise takes the same error path.
            try { return Ok(modulo.AlteraRegistroOfiRelPecaAplicada(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// Realiza a exclusão das informações de Relatório
        /// </summary>
        /// <remarks>
        /// Parâmetros: Dados da Peça a serem excluídas na tabela OfiRelPecaAplicada.
        /// </remarks>
        [HttpPost]
        [Route("ExcluiRegistroOfiRelPecaAplicada/{Empresa}/{Revenda}/{NroRelatorio}/{Sequencia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroOfiRelPecaAplicada(int Empresa, int Revenda, int NroRelatorio, int Sequencia)
        {
            // Deletion is a POST keyed by four route segments, so
            // /ExcluiRegistroOfiRelPecaAplicada/1/2/10/3 sends Empresa 1, Revenda 2, NroRelatorio
            // 10, Sequencia 3.
            try { return Ok(modulo.ExcluiRegistroOfiRelPecaAplicada(Empresa, Revenda, NroRelatorio, Sequencia, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }
    }
}
