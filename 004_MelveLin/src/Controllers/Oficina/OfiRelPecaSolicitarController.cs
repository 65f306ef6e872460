/*
 * Maps the Oficina/OfiRelPecaSolicitar routes onto an OfiRelPecaSolicitarModulo held in a field,
 * giving list, default-field, create, update and delete actions for OfiRelPecaSolicitar records.
 * Each action copies its route values or body into one module call and wraps the result in a 200
 * response. The list, create, update and delete calls end with a null argument, while the defaults
 * call does not. Any exception is handed to ExceptionManager.RetornaMensagemDeErro, and its status
 * code and value become the reply.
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
    [Route("Oficina/OfiRelPecaSolicitar")]
    [ApiController]
    public class OfiRelPecaSolicitarController : ControllerBase
    {
        /// <summary>
        /// Matches the route text declared in the class-level Route attribute.
        /// </summary>
        private const string rota = "Oficina/OfiRelPecaSolicitar";
        /// <summary>
        /// Created by the field initializer with null as its constructor argument, so each
        /// controller instance, per request under default ASP.NET Core activation, gets its own
        /// module.
        /// </summary>
        private readonly OfiRelPecaSolicitarModulo modulo = new OfiRelPecaSolicitarModulo(null);

        /// <summary>
        /// Realiza a consulta das informações de Relatório
        /// </summary>
        /// <remarks>
        /// Retorno: Lista de registros de Relatório da tabela: OfiRelPecaSolicitar.
        /// </remarks>
        [HttpGet]
        [Route("ConsultaRelPecaSolicitar/{Empresa}/{Revenda}/{NroRelatorio}")]
        [ProducesResponseType(200, Type = typeof(List<OfiRelPecaSolicitarModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiRelPecaSolicitarModel>> ListaRegistrosOfiRelPecaSolicitar(int Empresa, int Revenda, int NroRelatorio)
        {
            // With /ConsultaRelPecaSolicitar/3/5/42 the module receives Empresa 3, Revenda 5,
            // NroRelatorio 42; if it throws, a null StatusCode from the exception manager falls
            // back to 500, and a value such as 412 is kept.
            try { return Ok(modulo.ObterListaOfiRelPecaSolicitar(Empresa, Revenda, NroRelatorio, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// Only 200 and 500 are declared for this POST, though the catch can return any status
        /// chosen by the exception manager.
        /// </summary>
        [HttpPost]
        [Route("CamposDefaultRelPecaSolicitar/{Empresa}/{Revenda}/{NroRelatorio}")]
        [ProducesResponseType(200, Type = typeof(CamposDefaultRelPecaSolicitarModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CamposDefaultRelPecaSolicitarModel> CamposDefaultRelPecaSolicitar(int Empresa, int Revenda, int NroRelatorio)
        {
            // Sends just the three report keys, without the trailing null the other module calls
            // pass.
            try { return Ok(modulo.CamposDefaultRelPecaSolicitar(Empresa, Revenda, NroRelatorio)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// Realiza a adição das informações de Relatório
        /// </summary>
        /// <remarks>
        /// Parâmetros: Dados a serem adicionados na tabela OfiRelPecaSolicitar.
        /// </remarks>
        [HttpPost]
        [Route("CriaRegistroOfiRelPecaSolicitar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroOfiRelPecaSolicitar(OfiRelPecaSolicitarModel Registro)
        {
            // The request body binds to OfiRelPecaSolicitarModel and is forwarded as is, and the
            // returned string is the 200 body.
            try { return Ok(modulo.CriaRegistroOfiRelPecaSolicitar(Registro, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// Realiza a alteração das informações de Relatório
        /// </summary>
        /// <remarks>
        /// Parâmetros: Dados a serem alterados na tabela OfiRelPecaSolicitar.
        /// </remarks>
        [HttpPut]
        [Route("AlteraRegistroOfiRelPecaSolicitar")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroOfiRelPecaSolicitar(MelveLin.Oficina.Model.OfiRelPecaSolicitarEstruturaUpdateModel Registro)
        {
            // Reads NovosDadosRegistro and IdentificadorRegistro from the update model in that
            // order; the reads are inside the try, so their exceptions are mapped like the
            // module's.
            try { return Ok(modulo.AlteraRegistroOfiRelPecaSolicitar(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// Realiza a exclusão das informações de Relatório
        /// </summary>
        /// <remarks>
        /// Parâmetros: Dados da Peça a serem excluídas na tabela OfiRelPecaSolicitar.
        /// </remarks>
        [HttpPost]
        [Route("ExcluiRegistroOfiRelPecaSolicitar/{Empresa}/{Revenda}/{NroRelatorio}/{Sequencia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroOfiRelPecaSolicitar(int Empresa, int Revenda, int NroRelatorio, int Sequencia)
        {
            // A POST with four route keys, so /ExcluiRegistroOfiRelPecaSolicitar/3/5/42/7 passes
            // Sequencia 7 after Empresa 3, Revenda 5 and NroRelatorio 42.
            try { return Ok(modulo.ExcluiRegistroOfiRelPecaSolicitar(Empresa, Revenda, NroRelatorio, Sequencia, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }
    }
}
