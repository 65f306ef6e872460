/*
 * Exposes one POST endpoint that passes a paged query request, filtered by MensagemUsuarioFiltro,
 * to a new TesteSelRegistroNew and returns its ConsultaCorreio result with 200. Failures go
 * through ExceptionManager.RetornaMensagemDeErro, whose status is used, or 500 when it sets none.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Utils.Model;
using MelveLin.Utils.CNPComponentes;
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Geral.Cadastro
{

    [Route("SelRegistroNewController")]
    [ApiController]
    public class SelRegistroNewController : ControllerBase
    {

        

        [AcceptVerbs("POST")]
        [Route("SelRegistroNew")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<MensagemUsuario>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<MensagemUsuario>> SelRegistroNew(SQLPaginacaoRequest<MensagemUsuarioFiltro, object> request)
        {
            try
            {
                // A fresh TesteSelRegistroNew is built on every call, so no state carries over
                // between requests through this controller.
                TesteSelRegistroNew selRegistro = new();
                return Ok(selRegistro.ConsultaCorreio(request));
            }
            catch (Exception ex)
            {
                ObjectResult resp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode != null ? (int)resp.StatusCode : 500, resp.Value);
            }
        }
              



    }
}
