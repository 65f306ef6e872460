using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Controller;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    /// <summary>
    /// This controller creates its module inside the action and holds no module field.
    /// </summary>
    [Route("Faturamento/Cadastros/MotivoListaNegra")]
    [ApiController]
    public class FatClienteMotivoListaNegraController : MelveLinControllerBase<FatClienteMotivoListaNegraController>
    {
        /// <summary>
        /// Obter a lista de todos os motivos da lista negra
        /// </summary>
        /// <returns>Lista de motivos de todos os registros que não estão marcados como excluídos.</returns>
        /// <response code="200">Retorna lista de registros da lista negra.</response>
        [HttpPostBeltaro("ConsultaMotivoListaNegraClienteUsuario")]
        public ActionResult<List<MotivoListaNegraClienteUsuarioModel>> ConsultaMotivoListaNegraClienteUsuario(ConsultaMotivoListaNegraClienteUsuarioRequest model)
        {
            // This is a POST query, so the filter comes in the body. The summary says records
            // marked as deleted are left out.
            return Ok(new FatClienteMotivoListaNegraModulo().ConsultaMotivoListaNegraClienteUsuario(model));
        }
    }

}
