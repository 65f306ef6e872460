/*
 * Handles workshop insurance types and the users allowed for each type through two module
 * instances: OfiTipoSeguroModulo for the type records and OfiTipoSeguroUsuarioModulo for user
 * permissions. The CRUD and permission actions catch any exception and answer 400 with Conexao's
 * user message list. Types are keyed by an int TipoSeguro in the route, and the permission grid
 * and save actions bind their request body to OfiTipoSeguroUsuarioModulo itself.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina.Cadastros
{   
    [Route("Oficina/Cadastros/MntTipoSeguro")]
    [ApiController]
    public class OfiTipoSeguroController : ControllerBase    
    {
        private OfiTipoSeguroModulo modulo = new OfiTipoSeguroModulo();
        /// <summary>
        /// This instance serves the user-permission actions. SelRegistroUsuarioTipoSeguro calls a
        /// static method instead and does not use it.
        /// </summary>
        private OfiTipoSeguroUsuarioModulo moduloSeguroUsuario = new OfiTipoSeguroUsuarioModulo();

        #region Selecionar tipo de seguro

        [AcceptVerbs("GET")]
        [Route("GetMntTipoSeguro")]
        public ActionResult<OfiTipoSeguroModel> GetMntTipoSeguro()
        {
            try
            {
                return Ok(modulo.GetTipoSeguro());
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }

        #endregion

        #region Inserir tipo de seguro

        [AcceptVerbs("POST")]
        [Route("PostMntTipoSeguro")]
        public ActionResult PostMntTipoSeguro(OfiTipoSeguroModel model)
        {
            try
            {
                modulo.PostTipoSeguro(model);
                return Ok($"{"Tipo de Seguro"} inserido(a) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }

        #endregion

        #region Alterar tipo de seguro

        [AcceptVerbs("PUT")]
        [Route("PutMntTipoSeguro/{TipoSeguro}")]
        public ActionResult PutMntTipoSeguro(OfiTipoSeguroModel model, int TipoSeguro)
        {
            try
            {
                // No existence check runs first, unlike the section and segment controllers, so
                // the module call alone decides how an unknown TipoSeguro is treated.
                modulo.PutTipoSeguro(model, TipoSeguro);
                return Ok($"{"Tipo de Seguro"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }

        #endregion

        #region Deletar tipo de seguro

        [AcceptVerbs("DELETE")]
        [Route("DeleteMntTipoSeguro/{TipoSeguro}")]
        public ActionResult DeleteMntTipoSeguro(int TipoSeguro)
        {
            try
            {
                modulo.DeleteTipoSeguro(TipoSeguro);
                return Ok($"{"Tipo de Seguro"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }

        #endregion

        #region Selecionar tipo de seguro usuario

        /// <summary>
        /// For example, GET Oficina/Cadastros/MntTipoSeguro/SeguroUsuarioLogin/3 passes 3 to the
        /// user module and returns its result with 200.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("SeguroUsuarioLogin/{TipoSeguro}")]
        public ActionResult SeguroUsuarioLogin(int TipoSeguro)
        {
            try
            {
                return Ok(moduloSeguroUsuario.GetSeguroUsuarioLogin(TipoSeguro));
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }
        #endregion

        #region Selecionar registros

        /// <summary>
        /// This action returns SelRegistro directly rather than an ActionResult and has no catch.
        /// An exception from the static call therefore reaches the framework's own error handling
        /// instead of becoming a 400.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroUsuarioTipoSeguro")]
        public SelRegistro SelRegistroUsuarioTipoSeguro(OfiTipoSeguroUsuarioModulo pFiltro)
        {
            return OfiTipoSeguroUsuarioModulo.SelRegistroUsuarioTipoSeguro(pFiltro);
        }

        #endregion
        #region Salvar Permissoes
        [AcceptVerbs("PUT")]
        [Route("UpdateTipoSeguroUsuario")]
        public ActionResult UpdateTipoSeguroUsuario(OfiTipoSeguroUsuarioModulo pFiltro)
        {            
            try
            {
                // The posted OfiTipoSeguroUsuarioModulo carries the data to save and is passed as
                // the argument to the shared moduloSeguroUsuario instance, which performs the
                // save.
                moduloSeguroUsuario.UpdateTipoSeguroUsuario(pFiltro);
                // The interpolation yields "Permissão de Acesso alterado com sucesso!".
                return Ok($"{"Permissão de Acesso"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                List<string> ret = Conexao.GetInstance().RetornaMensagemUsuario(ex, string.Empty);
                return StatusCode(400, ret);
            }
        }

        #endregion
    }
}
