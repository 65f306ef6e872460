/*
 * Exposes three POST selection endpoints that pass the request body to a parts module and return
 * its SelRegistro result with status 200. Groups go through a new PecGrupoModulo and categories
 * through a new PecCategoriaModulo. Subcategories use a static call on PecSubCategoriaModulo. No
 * state is kept between calls. Every endpoint turns any exception into a status code and body in
 * the same way.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Model;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Inventario.Manutencao
{
    [Route("Pecas/Inventario/Manutencao/GeraCadastroInventario")]
    [ApiController]
    public partial class GeraCadastroInventarioController : ControllerBase
    {
        #region Metodos

        /// <summary>
        /// Seleções de grupos que tenham categorias ativas e disiveis para o elogistico   
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>SelRegistro</returns>
        [HttpPost("SelRegistroGrupo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGrupo(BuscaSelRegistro pFiltro)
        {
            try
            {
                // The arguments after the filter are fixed literals, so every caller gets the same
                // flag and the same three strings, whatever filter is sent.
                return Ok(new PecGrupoModulo().SelPecGruposMarca(pFiltro, true, ".", ",", "Marca;Grupo"));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the mapped exception has no status code, 500 is used, which matches the
                // declared error response; otherwise its own code is sent with the mapped value as
                // the body.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Seleções de categorias   
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>SelRegistro</returns>
        [HttpPost("SelRegistroCategoria")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCategoria(SelPecCategoriaModel pFiltro)
        {
            try
            {
                // The filter is passed with a fixed true and a zero.
                return Ok(new PecCategoriaModulo().SelPecCategoria(pFiltro, true, 0));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Seleções de sub categorias   
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns>SelRegistro</returns>
        [HttpPost("SelRegistroSubCategoria")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroSubCategoria(PecSubCategoriaSelRegistro pFiltro)
        {
            try
            {
                // This uses a static module method, so no instance is created; both flags are
                // passed as true.
                return Ok(PecSubCategoriaModulo.SelRegistroSubCategoria(pFiltro, true, true));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        #endregion
    }
}
