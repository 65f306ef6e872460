#region Referencias

using AutoMapper;
using MelveLin.CRM.Compartilhado;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

#endregion

namespace MelveLin.Controllers.CRM.Cadastros
{
    /// <summary>
    /// Classe responsável por todas as requisições do controller CacSelecaoExeAutomatica.
    /// </summary>
    [ApiController]
    [Route("CRMPlus/SelecaoExeAutomatica")]
    public class CacSelecaoExeAutomaticaController : MelveLinControllerBase<CacSelecaoExeAutomaticaController>
    {
        /// <summary>
        /// Método responsável por GET da lista CacSelecaoExeAutomatica.
        /// </summary>
        [HttpGetBeltaro("ObterListaCacExeAutomatica/{empresa}/{revenda}")]
        public ActionResult<List<CacExeAutomaticaModel>> ObterListaCacExeAutomatica(int empresa, int revenda)
            => Ok(new CacExeAutomaticaModulo().ObterListaCacExeAutomatica(empresa, revenda));

        /// <summary>
        /// Método responsável por GET da CacSelecaoExeAutomatica.
        /// </summary>
        [HttpGetBeltaro("ObterCacExeAutomatica/{empresa}/{revenda}/{exeAutomatica}")]
        public ActionResult<CacExeAutomaticaModel> ObterCacExeAutomatica(int empresa, int revenda, long exeAutomatica)
            => Ok(new CacExeAutomaticaModulo().ObterCacExeAutomatica(empresa, revenda, exeAutomatica));

        /// <summary>
        /// Método responsável por POST da CacSelecaoExeAutomatica.
        /// </summary>
        [HttpPost("InserirCacExeAutomatica")]
        public ActionResult<string> InserirCacExeAutomatica(CacExeAutomaticaModel cacExeAutomatica)
                => Ok(new CacExeAutomaticaModulo().InserirCacExeAutomatica(cacExeAutomatica));

        /// <summary>
        /// Método responsável por PUT da CacSelecaoExeAutomatica.
        /// </summary>
        [HttpPut("AlterarCacExeAutomatica")]
        public ActionResult<string> AlterarCacExeAutomatica(CacExeAutomaticaModel cacExeAutomatica)
                => Ok(new CacExeAutomaticaModulo().AlterarCacExeAutomatica(cacExeAutomatica));

        /// <summary>
        /// Método responsável por DELETE da CacSelecaoExeAutomatica.
        /// </summary>
        [HttpDelete("ExcluirCacExeAutomatica/{empresa}/{revenda}/{exeAutomatica}")]
        public ActionResult<string> ExcluirCacExeAutomatica(int empresa, int revenda, long exeAutomatica)
            => Ok(new CacExeAutomaticaModulo().ExcluirCacExeAutomatica(empresa, revenda, exeAutomatica));

        /// <summary>
        /// Método responsável por obter list da SelRegistro forma de Contato.
        /// </summary>
        [HttpPost("SelRegistroFormaContato")]
        public ActionResult<SelRegistro> SelRegistroFormaContato(CacFormaContatoModulo pFiltro)
            => Ok(CacFormaContatoModulo.SelRegistroFormaContato(pFiltro));

        /// <summary>
        /// Método responsável por obter list da SelRegistro CacOrigemTrafego.
        /// </summary>
        [HttpPost("SelRegistroCacOrigemTrafego")]
        public ActionResult<SelRegistro> SelRegistroCacOrigemTrafego(SelRegistroOrigemTrafegoRequest pFiltro)
            => Ok(new CacOrigemTrafegoModulo().SelRegistroCacOrigemTrafego(pFiltro));

        /// <summary>
        /// Método responsável por obter list da SelRegistro TipoContato.
        /// </summary>
        [HttpPost("SelRegistroTipoContato")]
        public ActionResult<SelRegistro> SelRegistroTipoContato(SelRegistroTipoRequest pFiltro)
            => Ok(new CacTipoContatoModulo().SelRegistroTipoContato(pFiltro));

        /// <summary>
        /// Método responsável por obter list da SelRegistro SubTipoContato.
        /// </summary>
        [HttpPost("SelRegistroSubTipoContato")]
        public ActionResult<SelRegistro> SelRegistroSubTipoContato(CacSubTipoContaSelRegistro pFiltro)
            => Ok(new CacSubTipoContatoModulo().SelRegistroSubTipoContato(pFiltro));

        /// <summary>
        /// Método responsável por obter list da SelRegistro GerDepartamento.
        /// </summary>
        [HttpPost("SelRegistroGerDepartamento")]
        public ActionResult<SelRegistro> SelRegistroGerDepartamento(GerDepartamento pFiltro)
            => Ok(GerDepartamento.SelRegistroGerDepartamento(pFiltro));
    }
}
