/*
 * Handles unit-conversion records per item under Pecas/Cadastros/UnidadeConversaoItem, although
 * the namespace sits under Faturamento. Most actions share one readonly module field. The unit
 * lookup creates its own PecUnidadeMedidaModulo. Unlike the sibling client controllers, create,
 * alter, delete and item validation return the module's own string instead of fixed text. Every
 * route except Lista passes 412 to its Beltaro attribute.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Atributos;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Faturamento.Cadastros.OutrasInformacoesCliente
{
    [Route("Pecas/Cadastros/UnidadeConversaoItem")]
    [ApiController]
    public class PecUnidadeConvFornitemController : MelveLinControllerBase<PecUnidadeConvFornitemController>
    {
        /// <summary>
        /// ASP.NET Core builds a controller per request by default, so this module instance lives
        /// only for a single request.
        /// </summary>
        private readonly PecUnidadeConvFornitemModulo modulo = new PecUnidadeConvFornitemModulo();

        /// <summary>
        /// itemEstoquePub binds as a string here, while the delete route binds itemEstoque as int,
        /// so only numeric item codes can later be deleted through this controller.
        /// </summary>
        [HttpGetBeltaro("ValidaExisteItem/{empresa}/{itemEstoquePub}", new int[] { 412 })]
        public ActionResult<string> ValidaExisteItem(int empresa, string itemEstoquePub)
        {
            // The reply is whatever string the module's validation returns.
            return Ok(modulo.ValidaExisteItem(empresa, itemEstoquePub));
        }

        [HttpPostBeltaro("SelRegistroUnidadeMedida", new int[] { 412 })]
        public ActionResult<SelRegistro> SelRegistroUnidadeMedida(SelRegistroUnidadeMedida registro)
        {
            // The unit-of-measure lookup is called with false, on a module separate from the
            // shared field.
            return Ok(new PecUnidadeMedidaModulo().SelRegistroUnidadeMedida(registro, false));
        }

        /// <summary>
		/// Obter lista de registros de Conversão
		/// </summary>
		/// <param name="cliente"></param>
		[HttpGetBeltaro("Lista/{cliente}")]
        public ActionResult<List<PecUnidadeConvFornitemFabrica>> ListaRegistrosPecUnidadeConvFornitem(int cliente)
        {
            // The list is filtered by cliente alone, while deletion also needs empresa and
            // itemEstoque to address one row.
            return Ok(modulo.ObterListaPecUnidadeConvFornitem(cliente));
        }

        /// <summary>
		/// Criar um registro de Conversão
		/// </summary>
		/// <param name="registro"></param>
		[HttpPostBeltaro("CriaRegistro", new int[] { 412 })]
        public ActionResult<string> CriaRegistroPecUnidadeConvFornitem(PecUnidadeConvFornitemModel registro)
        {
            // The module's returned string is sent back as the reply, with no fixed confirmation
            // text.
            return Ok(modulo.CriaRegistroPecUnidadeConvFornitem(registro));
        }

        /// <summary>
		/// Alterar um registro de Conversão
		/// </summary>
		/// <param name="registro"></param>
		[HttpPutBeltaro("AlteraRegistro", new int[] { 412 })]
        public ActionResult<string> AlteraRegistroPecUnidadeConvFornitem(PecUnidadeConvFornitemEstruturaUpdateModel registro)
        {
            // The new values and the identifier reach the module separately, and the module's
            // string is returned.
            return Ok(modulo.AlteraRegistroPecUnidadeConvFornitem(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
        }

        /// <summary>
		/// Excluir um registro de Conversão
		/// </summary>
		/// <param name="empresa"></param>
		/// <param name="cliente"></param>
        /// <param name="itemEstoque"></param>
		[HttpDeleteBeltaro("ExcluiRegistro/{empresa}/{cliente}/{itemEstoque}", new int[] { 412 })]
        public ActionResult<string> ExcluiRegistroPecUnidadeConvFornitem(int empresa, int cliente, int itemEstoque)
        {
            // Arguments follow the route order empresa, cliente, itemEstoque, and all three must
            // parse as int to bind.
            return Ok(modulo.ExcluiRegistroPecUnidadeConvFornitem(empresa, cliente, itemEstoque));
        }
    }
}
