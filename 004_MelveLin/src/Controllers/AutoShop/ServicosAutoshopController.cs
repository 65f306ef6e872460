/*
 * Serves one POST endpoint that searches auto-shop services. The filter model arrives in the
 * request body, a new OfiServicoModulo runs the query, and the resulting list is returned with
 * 200. Exceptions go through the same ExceptionManager mapping as the parameter controller, with
 * 500 used when no status code is supplied.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.AutoShop
{
    [Route("autoshop/servicos")]
    [ApiController]
    public class ServicosAutoshopController : ControllerBase
    {
        /// <summary>
        /// Método de Busca de Serviços da Autoshop
        /// </summary>
        /// <param name="consultaServicosAtendimentoOficinaModel">Filtros da busca</param>
        [HttpPost("consultar")]
        [ProducesResponseType(200, Type = typeof(List<ServicosAtendimentoOficinaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ServicosAtendimentoOficinaModel>> BuscaServicos(ConsultaServicosAtendimentoOficinaModel consultaServicosAtendimentoOficinaModel)
        {
            try
            {
                // A new module is built on every call, so no instance is shared between requests.
                OfiServicoModulo ofiServicoModulo = new OfiServicoModulo();
                // The second argument is always null from this endpoint.
                return Ok(ofiServicoModulo.ConsultaServicosAtendimentoOficina(consultaServicosAtendimentoOficinaModel, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

    }
}
