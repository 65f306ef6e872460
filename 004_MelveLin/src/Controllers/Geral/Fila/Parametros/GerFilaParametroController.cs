/*
 * Reads and saves queue parameters per Empresa and Revenda under Geral/Fila/Parametros through one
 * GerFilaParametroModulo. The save route has an empty template, so it answers POST on the
 * controller route itself. Neither action catches exceptions.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Geral;
using MelveLin.DTO.Responses.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;

namespace MelveLin.Controllers.Geral.Fila.Parametros
{
    [Route("Geral/Fila/Parametros")]
    [ApiController]
    public class GerFilaParametroController : MelveLinControllerBase<GerFilaParametroController>
    {
        #region Propriedades
        private readonly GerFilaParametroModulo modulo = new GerFilaParametroModulo();
        #endregion

        #region Controllers
        [HttpPostBeltaro("",412)]
        public ActionResult<bool> Atualiza(GerFilaParametroModel parametros)
        {
            // The response is true only when Atualiza returns without throwing, because an
            // exception leaves the method before Ok is reached.
            modulo.Atualiza(parametros);
            return Ok(true);
        }

        [HttpGetBeltaro("{Empresa}/{Revenda}")]
        public ActionResult<GerFilaParametroModel> Obter(int Empresa, int Revenda)
        {
            return Ok(modulo.Obter(Empresa, Revenda));
        }
        #endregion
    }
}
