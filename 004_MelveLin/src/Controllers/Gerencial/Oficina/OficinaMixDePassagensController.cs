/*
 * Exposes the workshop vehicle-mix queries of the management dashboard. Each action creates a
 * fresh OficinaMixDePassagensModulo and hands it the request, the route string and the mock flag.
 * The module returns the finished list, and the controller only wraps it in a 200 response or
 * turns any exception into a 400 carrying the message. GravaFiltros and ObterFiltros save and load
 * the user's filters under that same route string.
 */
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Gerencial.Modulos.Oficina;
using MelveLin.Geral;
using MelveLin.Utils.Geral;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Gerencial.Oficina
{
    [Route("ConsultaGerencial/Oficina/MixDePassagens")]
    [ApiController]
    public class OficinaMixDePassagensController: ControllerBase
    {
        /// <summary>
        /// Passed to the module on every query and used here as the GerDefault key for saved
        /// filters; changing it separates the actions from filters already saved.
        /// </summary>
        const string rota = "ConsultaGerencial/Oficina/MixDePassagens";

        [HttpPost]
        [Route("PorModelo")]
        public ActionResult<List<OficinaMixDePassagensModel>> ConsultaOficinaMixDePassagensPorModelo(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            OficinaMixDePassagensModulo oficinaMixDePassagensModulo = new OficinaMixDePassagensModulo();

            // Any exception from the module becomes a 400 whose body is the fixed prefix plus the
            // exception message, and no list is returned in that case.
            try
            {
                return Ok(oficinaMixDePassagensModulo.ConsultaOficinaMixDePassagensPorModelo(consultaGerencialConsulta, rota, mock));
            }
            catch (Exception ex)
            {
                return BadRequest("Erro ao efetuar consulta: " + ex.Message);
            }
        }

        [HttpPost]
        [Route("PorAnoModelo")]
        public ActionResult<List<OficinaMixDePassagensModel>> ConsultaOficinaMixDePassagensPorAnoModelo(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            OficinaMixDePassagensModulo oficinaMixDePassagensModulo = new OficinaMixDePassagensModulo();

            try
            {
                return Ok(oficinaMixDePassagensModulo.ConsultaOficinaMixDePassagensPorAnoModelo(consultaGerencialConsulta, rota, mock));
            }
            catch (Exception ex)
            {
                return BadRequest("Erro ao efetuar consulta: " + ex.Message);
            }
        }

        [HttpPost]
        [Route("PorKm")]
        public ActionResult<List<OficinaMixDePassagensModel>> ConsultaOficinaMixDePassagensPorKm(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            OficinaMixDePassagensModulo oficinaMixDePassagensModulo = new OficinaMixDePassagensModulo();

            try
            {
                // The route segment is PorKm, while the module method it calls is spelled PorKM.
                return Ok(oficinaMixDePassagensModulo.ConsultaOficinaMixDePassagensPorKM(consultaGerencialConsulta, rota, mock));
            }
            catch (Exception ex)
            {
                return BadRequest("Erro ao efetuar consulta: " + ex.Message);
            }
        }

        [HttpPost]
        [Route("TempoParaEntrega")]
        public ActionResult<List<OficinaMixDePassagensTempoParaEntregaModel>> ConsultaOficinaMixDePassagensTempoParaEntrega(GerencialConsultaModel consultaGerencialConsulta, bool mock = false)
        {
            OficinaMixDePassagensModulo oficinaMixDePassagensModulo = new OficinaMixDePassagensModulo();

            try
            {
                // This action returns OficinaMixDePassagensTempoParaEntregaModel items rather than
                // the model shared by the other three queries.
                return Ok(oficinaMixDePassagensModulo.ConsultaOficinaMixDePassagensTempoParaEntrega(consultaGerencialConsulta, rota, mock));
            }
            catch (Exception ex)
            {
                return BadRequest("Erro ao efetuar consulta: " + ex.Message);
            }
        }

        [HttpPost]
        [Route("GravaFiltros")]
        public bool GravaFiltrosOficinaMixDePassagens(GravaFiltrosOficinaMixDePassagens filtro)
        {
            int codigoEmpresa, codigoRevenda;
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out codigoEmpresa, out codigoRevenda);

            // Only filtro.oficinaMixDePassagens is serialized, and its null properties are left
            // out. Unlike the query actions, this action does not catch exceptions.
            return GerDefault.GravaDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario, JsonConvert.SerializeObject(filtro.oficinaMixDePassagens, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }

        [HttpPost]
        [Route("ObterFiltros")]
        public FiltrosOficinaMixDePassagens ObterFiltrosOficinaMixDePassagens(GerencialFiltroPadraoModel filtro)
        {
            int codigoEmpresa, codigoRevenda;
            new GeralUtils().DesmontaEmpRev(filtro.empresaRevenda, out codigoEmpresa, out codigoRevenda);

            // Returns the stored filters deserialized, or null when nothing usable is stored; no
            // default object is substituted.
            return JsonConvert.DeserializeObject<FiltrosOficinaMixDePassagens>(GerDefault.ObterDefault(codigoEmpresa, codigoRevenda, rota, filtro.codigoUsuario));
        }
    }
}
