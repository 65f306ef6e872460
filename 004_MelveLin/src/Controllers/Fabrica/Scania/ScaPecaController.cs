/*
 * Serves one GET endpoint that returns the category selection record for parts of a single
 * company. It builds a fresh module object on each call and turns any thrown exception into an
 * HTTP status code and error body.
 */
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/Pecas")]
    [ApiController]
    public class ScaPecaController : ControllerBase
    {
        [HttpGet]
        [Route("SelRegistroCategoria/{empresa}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(400, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoria(int empresa, string selecionados = "")
        {
            try
            {
                var itensModulo = new PecCategoriaItensModulo();

                // The second argument is fixed at 0, and selecionados arrives as an empty string
                // when the query string omits it.
                return Ok(itensModulo.SelRegistroCategoriaPecas(empresa, 0, selecionados));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
