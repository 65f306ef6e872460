/*
 * Serves the workshop's fleet-size records. Insert, update and delete are scoped by empresa,
 * revenda and usuario in the route, and each fleet size is identified by a string key. The
 * readonly OfiTamanhoFrotaModulo handles reads and writes, except the grid query, which goes
 * through RenParametroModulo from the Renault factory module. Every action catches any exception
 * and lets ExceptionManager build the response, reusing its status code, or 500 when none is set.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;
using System;
using MelveLin.Fabrica.Renault.Modulo;

namespace MelveLin.Controllers.Oficina.Cadastros
{
    /// <summary>
    /// Action routes combine with this prefix, for example GET
    /// Oficina/Cadastros/MntTamanhoFrota/GetTamanhoFrota.
    /// </summary>
    [Route("Oficina/Cadastros/MntTamanhoFrota")]
    [ApiController]
    public class OfiTamanhoFrotaController : ControllerBase
    {
        /// <summary>
        /// readonly keeps this reference fixed for the controller's lifetime. The module is still
        /// created once for each controller instance.
        /// </summary>
        private readonly OfiTamanhoFrotaModulo modulo = new OfiTamanhoFrotaModulo();

        #region Selecionar

        /// <summary>
        ///   Método que retorna os tamanhos de frota
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetTamanhoFrota")]
        [ProducesResponseType(typeof(List<OfiTamanhoFrotaModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<OfiTamanhoFrotaModel>> GetTamanhoFrota()
        {
            try
            {
                // The list from the module is returned unchanged with 200. The controller does no
                // filtering.
                return Ok(modulo.GetTamanhoFrota());
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region SelecionaTamanho

        /// <summary>
        ///   Método que retorna as grids de Tamanho de Frota
        /// </summary>
        /// <param name="pFiltro"></param> 
        [AcceptVerbs("POST")]
        [Route("SelecionaTamanho")]
        [ProducesResponseType(typeof(SelRegistro), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [ProducesResponseType(typeof(string), StatusCodes.Status412PreconditionFailed)]
        public ActionResult<SelRegistro> SelTamanhoFrota(RenParametroModulo pFiltro)
        {
            try
            {
                // The posted body binds to a RenParametroModulo that serves only as the filter. A
                // separate new instance runs SelTamanhoFrota with it.
                RenParametroModulo Modulo = new RenParametroModulo();
                return Ok(Modulo.SelTamanhoFrota(pFiltro));
            }
            catch (Exception ex)
            {
                // The 412 declared in the attributes is documentation metadata only. The action
                // sets no status beyond the one ExceptionManager returns.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region Inserir

        /// <summary>
        ///   Método que insere um tamanho de frota
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("InserirTamanhoFrota/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> PostTamanhoFrota(OfiTamanhoFrotaModel model, int empresa, int revenda, int usuario)
        {
            try
            {
                // The route values are passed in the order model, empresa, revenda, usuario, and
                // the body supplies the record itself.
                modulo.PostTamanhoFrota(model, empresa, revenda, usuario);
                return Ok($"{"Tamanho Frota"} inserido(a) com sucesso!");
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region Alterar

        /// <summary>
        ///   Método que altera um tamanho de frota
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraTamanhoFrota/{empresa}/{revenda}/{usuario}/{TamanhoFrota}")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> PutTamanhoFrota(OfiTamanhoFrotaModel model, int empresa, int revenda, int usuario, string TamanhoFrota)
        {
            // No existence check runs before the update, so the module decides how an unknown key
            // is handled.
            try
            {
                // TamanhoFrota comes from the route as a string, so .../AlteraTamanhoFrota/1/2/5/P
                // binds "P" and no numeric conversion takes place.
                modulo.PutTamanhoFrota(model, empresa, revenda, usuario, TamanhoFrota);
                return Ok($"{"Tamanho Frota"} alterado com sucesso!");
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion

        #region Deletar

        /// <summary>
        ///   Método que exclui um tamanho de frota
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("DeletarTamanhoFrota/{empresa}/{revenda}/{usuario}/{TamanhoFrota}")]
        [ProducesResponseType(typeof(List<OfiTamanhoFrotaModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> DeleteTamanhoFrota(int empresa, int revenda, int usuario, string TamanhoFrota)
        {            
            try
            {
                // Deletion also receives usuario from the route, as insert and update do, together
                // with the string key.
                modulo.DeleteTamanhoFrota(empresa, revenda, usuario, TamanhoFrota);
                // The inlined constant makes the text "Delete Tamanho Frota excluído(s) com
                // sucesso!".
                return Ok($"{"Delete Tamanho Frota"} excluído(s) com sucesso!");
            }
            catch (System.Exception ex)
            {                
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        #endregion
    }
}
