/*
 * Serves two read-only GET lookups for the client-selection screen: the selection folders of a
 * company, and the selections, which can be narrowed to one folder.
 */
using System.Collections.Generic;
using MelveLin.Infra.Atributos;
using MelveLin.CRM.Modulo;
using MelveLin.CRM.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.CRM.Cadastros
{
    [Route("CRMPlus/AberturaSelecaoCliente")]
    [ApiController]
    public class CacAberturaSelecaoClienteController : MelveLinControllerBase<CacAberturaSelecaoClienteController>
    {
        [HttpGetBeltaro("ObterListaCacPastaSelecao/{empresa}")]
        public ActionResult<List<CacSelecaoPastaModel>> ObterListaCacPastaSelecao(int empresa)
        {
            return Ok(new CacPastaSelecaoModulo().ObterListaCacPastaSelecao(empresa));
        }

        /// <summary>
        /// pastaSelecao is not in the route template, so it binds from the query string, is null
        /// when omitted, and is passed to CacSelecaoModulo unchanged.
        /// </summary>
        [HttpGetBeltaro("ObterListaCacSelecaoPasta/{empresa}")]
        public ActionResult<List<CacSelecaoPastaModel>> ObterListaCacSelecaoPasta(int empresa, int? pastaSelecao)
        {
            return Ok(new CacSelecaoModulo().ObterListaCacSelecaoPasta(empresa, pastaSelecao));
        }
    }
}
