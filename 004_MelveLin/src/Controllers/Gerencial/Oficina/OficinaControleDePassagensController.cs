/*
 * Serves the workshop pass-control report, plus saving and reading its filter defaults, as HTTP
 * POST endpoints under the class route. The report action passes the whole request to
 * OficinaControleDePassagensModulo. The filter actions store and load JSON under the rota key
 * through GerDefault, so what GravaFiltros writes is what ObterFiltros returns.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Geral;
using MelveLin.Gerencial.Modulos.Oficina;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Annotations;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Gerencial.Oficina
{
    /// <summary>
    /// Modelo do Controller usado para consultas de Oficina Controle de Passagens
    /// </summary>
    [Route(rota)]
    [ApiController]

    public class OficinaControleDePassagensController: ControllerBase
    {
        // Rota base
        private const string rota = "ConsultaGerencial/Oficina/ControleDePassagens";

        /// <summary>
        /// Método de consulta de retorno das informações para utilização dos relatórios da Oficina relacionadas ao Controle de Passagens
        /// </summary>
        /// <param name="consultaGerencialConsulta">Parâmetros globais da consulta</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult<List<OficinaControleDePassagensModel>> ConsultaOficinaControleDePassagens(GerencialConsultaModel consultaGerencialConsulta)
        {
            // The module is created outside the try, so an exception from its constructor does not
            // become the 400 response below.
            var modulo = new OficinaControleDePassagensModulo();
            try
            {
                return Ok(modulo.ConsultaOficinaControleDePassagens(consultaGerencialConsulta));
            }
            catch (Exception erro)
            {
                // Every exception from the query becomes a 400 carrying only the exception's
                // message, with no status mapping.
                return BadRequest($"Erro ao efetuar consulta: {erro.Message}");
            }
        }

        /// <summary>
        /// Método de gravação dos filtros da consulta do Controle de Passagens
        /// </summary>
        /// <param name="filtro">Objeto de filtro da consulta</param>
        /// <returns></returns>
        [HttpPost("GravaFiltros")]
        public bool GravaFiltrosOficinaControleDePassagens(GravaFiltrosOficinaControleDePassagens filtro)
        {
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out int empresa, out int revenda);
            // Only oficinaControleDePassagens is stored, and its null properties are left out of
            // the JSON. The bool from GravaDefault is returned directly, and errors are not
            // caught.
            return GerDefault.GravaDefault(empresa, revenda, rota, filtro.codigoUsuario, 
                JsonConvert.SerializeObject(filtro.oficinaControleDePassagens, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }
        /// <summary>
        /// Método de obtenção dos filtros da consulta do Controle de Passagens
        /// </summary>
        /// <param name="filtro">Objeto de filtro da consulta</param>
        /// <returns></returns>
        [HttpPost("ObterFiltros")]
        public FiltrosOficinaControleDePassagens ObterFiltrosOficinaControleDePassagens(GerencialFiltroPadraoModel filtro)
        {
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out int empresa, out int revenda);
            var filtros = GerDefault.ObterDefault(empresa, revenda, rota, filtro.codigoUsuario);
            // A missing or empty stored default deserializes to null, and that null is returned as
            // is.
            var result = JsonConvert.DeserializeObject<FiltrosOficinaControleDePassagens>(filtros);

            return result;
        }
    }
}
