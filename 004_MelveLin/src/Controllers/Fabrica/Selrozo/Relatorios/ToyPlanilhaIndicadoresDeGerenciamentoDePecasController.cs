/*
 * Provides one POST endpoint that takes the IndicadoresDeGerenciamentoDePecas filters from the
 * body and returns the spreadsheet produced by GerarPlanilhaIndicadoresGerenciamentopecasBase64 on
 * a new module instance. The route prefix uses ToyRelatorio while the class name uses ToyPlanilha,
 * so clients must call the route as written.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Selrozo.Relatorios
{
    [Route("Fabrica/Selrozo/Relatorios/ToyRelatorioIndicadoresDeGerenciamentoDePecas")]
    [ApiController]
    public class ToyPlanilhaIndicadoresDeGerenciamentoDePecasController : ControllerBase
    {
        [HttpPost]
        [Route("ObterRelatorioIndicadoresDeGerenciamentoDePecas")]
        [ProducesResponseType(200, Type = typeof(ToyPlanilhaIndicadoresDeGerenciamentoDePecasModulo))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ToyPlanilhaIndicadoresDeGerenciamentoDePecasModulo> ObterRelatorioIndicadoresDeGerenciamentoDePecas([FromBody] ToyRelatorioIndicadoresDeGerenciamentoDePecasFiltros filtros)
        {
            try
            {
                ToyPlanilhaIndicadoresDeGerenciamentoDePecasModulo resultado = new ToyPlanilhaIndicadoresDeGerenciamentoDePecasModulo();
                return Ok(resultado.GerarPlanilhaIndicadoresGerenciamentopecasBase64(filtros));
            }
            catch (Exception ex)
            {
                // Errors take a different path from the sibling controllers: any exception becomes
                // a 400 whose body is the message built by
                // Conexao.GetInstance().RetornaMensagemUsuario.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }
    }
}
