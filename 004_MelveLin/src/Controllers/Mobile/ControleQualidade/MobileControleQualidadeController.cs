/*
 * Exposes the quality-control endpoints under Mobile/Oficina/ControleQualidade. Each action passes
 * its argument straight to one MobileControleQualidadeModulo and wraps the module's result in Ok.
 * No step here filters, checks or reshapes data, so any such rule lives in the module.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Mobile.ControleQualidade
{
    [Route("Mobile/Oficina/ControleQualidade")]
    [ApiController]
    public class MobileControleQualidadeController : MelveLinControllerBase<MobileControleQualidadeController>
    {
        /// <summary>
        /// The module is created with the controller. ASP.NET Core builds a controller per request,
        /// so every call works with a fresh module and no state carries over between requests.
        /// </summary>
        private readonly MobileControleQualidadeModulo modulo = new();

        [HttpGetBeltaro("Usuarios")]
        public ActionResult<List<BuscaUsuario>?> ObterUsuarios()
        {
            return Ok(modulo.ObterUsuarioFiltro());
        }

        [HttpPostBeltaro("Clientes")]
        public ActionResult<List<MobileControleQualidadeClienteResponse>?> ObterClientes(MobileControleQualidadeClienteFiltroRequest filtro)
        {
            return Ok(modulo.ObterClienteFiltro(filtro));
        }

        [HttpPostBeltaro("Lista")]
        public ActionResult<List<MobileControleQualidadeResponse>?> ObterLista(MobileControleQualidadeRequest filtro)
        {
            return Ok(modulo.ObterLista(filtro));
        }

        [HttpPostBeltaro("Registro")]
        public ActionResult<MobileControleQualidadeRegistroResponse?> Obter(MobileControleQualidadeRegistroRequest filtro)
        {
            return Ok(modulo.Obter(filtro));
        }

        /// <summary>
        /// The empty template maps this update to a POST on the controller's base route itself, so
        /// it is told apart from the Clientes, Lista and Registro posts.
        /// </summary>
        [HttpPostBeltaro("")]
        public ActionResult<MobileControleQualidadeRegistroResponse?> Atualizar(MobileControleQualidadeRegistroAtualizarRequest parametros)
        {
            return Ok(modulo.Atualiza(parametros));
        }
    }
}
