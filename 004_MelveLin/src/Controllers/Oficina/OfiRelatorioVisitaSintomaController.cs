using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Oficina.Model;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Controller.
    /// </summary>
    [Route("Oficina/OfiRelatorioVisitaSintoma")]
    [ApiController]
    public class OfiRelatorioVisitaSintomaController : ControllerBase
    {
        private const string rota = "Oficina/OfiRelatorioVisitaSintoma";
        /// <summary>
        /// A new module is built with each controller instance, and ASP.NET Core creates a
        /// controller per request, so no module state is shared between requests. The null argument
        /// is passed as it stands.
        /// </summary>
        private readonly OfiRelatorioVisitaSintomaModulo modulo = new OfiRelatorioVisitaSintomaModulo(null);

        /// <summary>
        /// Realiza a consulta das informações de Relatorio de Visita
        /// </summary>
        /// <remarks>
        /// Retorno: Lista de registros de Relatorio de Visita da tabela: OfiRelatorioVisitaSintoma.
        /// </remarks>
        /// <param name="Empresa">Empresa do Relatório</param>
        /// <param name="Revenda">Revenda do Relatório</param>
        /// <param name="NroRelatorio">Identificador do Relatório</param>
        [HttpGet]
        [Route("ConsultaRelatorioVisitaSintoma/{Empresa}/{Revenda}/{NroRelatorio}")]
        [ProducesResponseType(200, Type = typeof(List<OfiRelatorioVisitaSintomaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MelveLin.Oficina.Model.OfiRelatorioVisitaSintomaModel>> ListaRegistrosOfiRelatorioVisitaSintoma(int Empresa, int Revenda, int NroRelatorio)
        {
            // Any exception is turned into a response by RetornaMensagemDeErro. Its status code is
            // used when present, otherwise 500, and its Value becomes the body, so no exception
            // reaches the framework's own handler.
            try { return Ok(modulo.ObterListaOfiRelatorioVisitaSintoma(Empresa, Revenda, NroRelatorio, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// This endpoint is mapped to POST even though it only returns default field values, so
        /// clients must call it with POST; a GET to this route will not match.
        /// </summary>
        [HttpPost]
        [Route("CamposDefaultRelatorioVisitaSintoma/{Empresa}/{Revenda}/{NroRelatorio}")]
        [ProducesResponseType(200, Type = typeof(CamposDefaultRelatorioVisitaSintomaModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Oficina.Model.CamposDefaultRelatorioVisitaSintomaModel> CamposDefaultRelatorioVisitaSintoma(int Empresa, int Revenda, int NroRelatorio)
        {
            // It returns defaults for a new symptom of the report identified by Empresa, Revenda
            // and NroRelatorio. Unlike the other actions, the module call takes no trailing null
            // argument.
            try { return Ok(modulo.CamposDefaultRelatorioVisitaSintoma(Empresa, Revenda, NroRelatorio)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// Realiza a adição das informações de Visita
        /// </summary>
        /// <remarks>
        /// Parâmetros: Dados a serem adicionados na tabela OfiRelatorioVisitaSintoma.
        /// </remarks>
        [HttpPost]
        [Route("CriaRegistroOfiRelatorioVisitaSintoma")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroOfiRelatorioVisitaSintoma(OfiRelatorioVisitaSintomaModel Registro)
        {
            // Whatever string the module returns is sent with status 200. Errors follow the same
            // mapping as the listing: status from RetornaMensagemDeErro, or 500.
            try { return Ok(modulo.CriaRegistroOfiRelatorioVisitaSintoma(Registro, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// Realiza a alteração das informações de Visita
        /// </summary>
        /// <remarks>
        /// Parâmetros: Dados a serem alterados na tabela OfiRelatorioVisitaSintoma.
        /// </remarks>
        [HttpPut]
        [Route("AlteraRegistroOfiRelatorioVisitaSintoma")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroOfiRelatorioVisitaSintoma(MelveLin.Oficina.Model.OfiRelatorioVisitaSintomaEstruturaUpdateModel Registro)
        {
            // The body carries two parts: IdentificadorRegistro selects the row and
            // NovosDadosRegistro holds the values to write. A body without either part reaches the
            // module with that argument null.
            try { return Ok(modulo.AlteraRegistroOfiRelatorioVisitaSintoma(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }

        /// <summary>
        /// Realiza a exclusão das informações de Visita
        /// </summary>
        /// <remarks>
        /// Parâmetros: Dados do Sintoma a serem excluídas na tabela OfiRelatorioVisitaSintoma.
        /// </remarks>
        [HttpPost]
        [Route("ExcluiRegistroOfiRelatorioVisitaSintoma/{Empresa}/{Revenda}/{NroRelatorio}/{Sintoma}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroOfiRelatorioVisitaSintoma(int Empresa, int Revenda, int NroRelatorio, int Sintoma)
        {
            // Deletion is exposed as POST rather than DELETE. The row is keyed by Empresa,
            // Revenda, NroRelatorio and Sintoma, all taken from the route, so all four must be
            // present for the route to match.
            try { return Ok(modulo.ExcluiRegistroOfiRelatorioVisitaSintoma(Empresa, Revenda, NroRelatorio, Sintoma, null)); }
            catch (Exception e) { var x = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e); return StatusCode(x.StatusCode ?? 500, x.Value); }
        }
    }
}
