/*
 * Exposes routes under Geral/CardsUsuarios for user cards: a user selection list, card records per
 * empresa and revenda, card access permissions and record updates. Each action wraps the module's
 * return value in Ok and has no local error handling. Most routes use the shared _modulo field,
 * but the user selector creates its own GerUsuarioModulo on every call. The two ObterPermissao
 * overloads are told apart by their routes: one checks a single card for a user and returns a
 * bool, the other returns every permission of a user.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;

namespace MelveLin.Controllers.Geral.CardsUsuario
{
    [Route("Geral/CardsUsuarios")]
    [ApiController]
    public class GerCardsUsuariosController : MelveLinControllerBase<GerCardsUsuariosController>
    {
        private readonly GerCardUsuariosModulo _modulo = new GerCardUsuariosModulo();

        #region Metodos
        [HttpPostBeltaro("SelRegistroUsuarios")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroUsuario(OfiIndustrializacaoParametrosModel filtro)
        {
            // A new GerUsuarioModulo is created for each call; it is not stored in a field.
            return Ok(new GerUsuarioModulo().SelRegistroSelecaoUsuario(filtro));
        }

        [HttpGetBeltaro("ObterRegistros/{empresa}/{revenda}")]
        public ActionResult<List<GerCardsUsuariosModel>> ObterRegistros(int empresa, int revenda)
        {
            return Ok(_modulo.ObterRegistros(empresa, revenda));
        }

        /// <summary>
        /// The {card} route segment is bound by model binding to the GerCardsUsuarios type.
        /// </summary>
        [HttpGetBeltaro("ObterPermissao/{card}/{usuario}")]
        public ActionResult<bool> ObterPermissao(GerCardsUsuarios card, int usuario)
        {
            return Ok(_modulo.ObterPermissaoAcessoCard(card, usuario));
        }

        [HttpGetBeltaro("ObterPermissoesCards/{usuario}")]
        public ActionResult<DTO.Models.Geral.PermissoesCards> ObterPermissao(int usuario)
        {
            return Ok(_modulo.ObterPermissoes(usuario));
        }

        [HttpPostBeltaro("AtualizarRegistro")]
        public ActionResult<string> AtualizarRegistro(GerCardsUsuariosModel model)
        {
            // Whatever string the module returns is sent back as a 200 body.
            return Ok(_modulo.AtualizarRegistro(model));
        }
        #endregion
    }
}
