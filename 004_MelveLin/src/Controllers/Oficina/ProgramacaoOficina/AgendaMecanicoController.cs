/*
 * Serves read-only GET endpoints for the mechanic schedule screen: three option-list lookups
 * (team, section, work hours) and one schedule query. The three lookups all read the same query
 * model (Empresa, Revenda, Selecionados) and return a SelRegistro built by a workshop module. The
 * schedule query hands its query model unchanged to OfiAgendaMecanicoModulo. No action catches
 * exceptions itself; failures, including the 412 raised for an empty query result, are left to the
 * exception filter declared on the class.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.ProgramacaoOficina.AgendaMecanico;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using CNPComponentes = MelveLin.Utils.CNPComponentes;

using Swashbuckle.AspNetCore.Annotations;

namespace MelveLin.Controllers.Oficina.ProgramacaoOficina
{
    /// <summary>
    /// The route fixes the base path for every action below, and the TypeFilter attaches
    /// DefaultExceptionHandler so that exceptions escaping any action, such as the BeltaroException
    /// in ConsultarAgenda, are handled outside the action.
    /// </summary>
    [Route("Oficina/ProgramacaoOficina/AgendaMecanico")]
    [ApiController]
    [TypeFilter(typeof(MelveLin.Filters.DefaultExceptionHandler))]
	public class AgendaMecanicoController : ControllerBase
	{
        #region props
        private const string rota = "Oficina/ProgramacaoOficina/AgendaMecanico";
        #endregion 

        #region Métodos    

        [HttpGet("SelRegistroEquipe")]
        [ProducesResponseType(200, Type = typeof(CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CNPComponentes.SelRegistro> SelRegistroEquipe([FromQuery] RequestSelRegistroModel model)
        {                        
            // The team lookup is a static call that takes the three query-bound values as separate
            // arguments, in the order Empresa, Revenda, Selecionados.
            return Ok(OfiEquipeMecanicoModulo.SelRegistro(model.Empresa, model.Revenda, model.Selecionados));
        }

        [HttpGet("SelRegistroSecao")]
        [ProducesResponseType(200, Type = typeof(CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CNPComponentes.SelRegistro> SelRegistroSecao([FromQuery] RequestSelRegistroModel model)
        {
            // Unlike the team and work-hour lookups, the section lookup needs a module instance
            // and a parameter object, so the same three query values are copied into
            // OfiSecaoSelRegistro.
            var modulo = new OfiSecaoModulo();
            var parametrosConsulta = new OfiSecaoSelRegistro()
            {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Selecionados = model.Selecionados
            };

            return Ok(modulo.SelRegistroSecao(parametrosConsulta));
        }

        [HttpGet("SelRegistroHorarioTrabalho")]
        [ProducesResponseType(200, Type = typeof(CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CNPComponentes.SelRegistro> SelRegistroHorarioTrabalho([FromQuery] RequestSelRegistroModel model)
        {
            // The work-hour lookup follows the same static, positional pattern as the team lookup.
            return Ok(OfiHorarioMecanicoModulo.SelRegistro(model.Empresa, model.Revenda, model.Selecionados));
        }

        [HttpGet("ConsultarAgenda")]
        [ProducesResponseType(200, Type = typeof(List<ResponseConsultarAgendaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<IEnumerable<ResponseConsultarAgendaModel>> ConsultarAgenda([FromQuery] RequestConsultarAgendaModel model)
        {
            var modulo = new OfiAgendaMecanicoModulo();

            var response = modulo.ConsultarAgenda(model);

            // Only a null result becomes a 412 with this message; an empty collection is not null
            // and is returned as a 200 with an empty list. The exception is not caught here and
            // reaches the class-level filter.
            if(response == null)
                throw new BeltaroException("Nenhum registro encontrado com os parâmetros informados.", null, 412);

            return Ok(response);
        }

        #endregion
    }
}
