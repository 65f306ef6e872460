/*
 * Lets the mobile app read, save and print a management sheet for a record keyed by Empresa,
 * Revenda and NroOs. Each step is delegated to MobileFichaGerenciamentoModulo.
 */
using MelveLin.DTO.Models.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Mobile
{
    [Route("Mobile/Oficina/FichaGerenciamento")]
    [ApiController]
    public class MobileFichaGerenciamentoController : MelveLinControllerBase<MobileFichaGerenciamentoController>
    {
        private readonly MobileFichaGerenciamentoModulo modulo = new();

        /// <summary>
        /// The last segment is optional. For example, .../1/2/300 leaves FichaGerenciamento null
        /// and the module receives null, while .../1/2/300/false passes false.
        /// </summary>
        [HttpGetBeltaro("{Empresa}/{Revenda}/{NroOs}/{FichaGerenciamento?}", 412)]
        public ActionResult<MobFichaGerenciamentoModel?> Obter(int Empresa, int Revenda, int NroOs, bool? FichaGerenciamento = null)
        {
            return Ok(modulo.Obter(Empresa, Revenda, NroOs, FichaGerenciamento));
        }

        [HttpPostBeltaro("", 412)]
        public ActionResult<bool> Insere(MobFichaGerenciamentoModel dados)
        {
            modulo.Insere(dados);

            return Ok(true);
        }

        [HttpPostBeltaro("PDF", 412)]
        public ActionResult<string> Imprime(ImprimirRelatorioFichaGerenciamentoModel parametros)
        {
            return Ok(modulo.Imprime(parametros));
        }
    }
}
