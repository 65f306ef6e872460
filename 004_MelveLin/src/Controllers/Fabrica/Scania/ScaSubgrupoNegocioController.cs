/*
 * Serves read-only HTTP endpoints for ScaSubgrupoNegocio records: a full list, a list filtered by
 * a group code, one record looked up from a posted identifier, and a selection list under a nested
 * route. Each action makes a single call on the controller's ScaSubgrupoNegocioModulo and returns
 * the result with status 200. In the first three actions, ExceptionManager turns a failure into a
 * status and body. The selection action instead answers 400 with a user message from Conexao, so
 * the error shape a client sees depends on the endpoint.
 */
#region Bibliotecas
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Utils;
#endregion

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaSubgrupoNegocio")]
    [ApiController]
    public class ScaSubgrupoNegocioController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaSubgrupoNegocio";

     /// <summary>
     /// Created along with the controller, and ASP.NET Core builds a new controller for each
     /// request by default, so each request works with its own module instance.
     /// </summary>
     readonly  ScaSubgrupoNegocioModulo modulo = new ScaSubgrupoNegocioModulo();

        /// <summary>
        /// Seleciona a lista de ScaSubgrupoNegocio
        /// </summary>
        /// <returns>Lista de ScaSubgrupoNegocio</returns>
        [Route("Lista")]
        [HttpGet]
        [ProducesResponseType(typeof(List<ScaSubgrupoNegocioModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<List<ScaSubgrupoNegocioModel>> ListaRegistrosScaSubgrupoNegocio()
        {
            try
            {
                return Ok(modulo.ObterListaScaSubgrupoNegocio(null));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the caught exception to a result whose StatusCode may
                // be null, and the fallback below then sends 500, so a caught error never comes
                // back as 200.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        
        /// <summary>
        /// Seleciona a lista de ScaSubgrupoNegocio por grupo
        /// </summary>
        /// <returns>Lista de ScaSubgrupoNegocio</returns>
        [Route("ListaPorGrupo")]
        [HttpGet]
        [ProducesResponseType(typeof(List<ScaSubgrupoNegocioModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<List<ScaSubgrupoNegocioModel>> ListaRegistrosScaSubgrupoNegocioPorGrupo(int codGrupo)
        {
            try
            {
                // [ApiController] binds the simple codGrupo parameter from the query string, so
                // ListaPorGrupo?codGrupo=7 calls the module with 7.
                return Ok(modulo.ObterListaScaSubgrupoNegocioPorGrupo(codGrupo, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Seleciona um registro da tabela ScaSubgrupoNegocio
        /// </summary>
        /// <returns>ScaSubgrupoNegocio</returns>
        [Route("ObtemRegistro")]
        [HttpPost]
        [ProducesResponseType(typeof(ScaSubgrupoNegocioModel), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<ScaSubgrupoNegocioModel> ObtemRegistroScaSubgrupoNegocio(ScaSubgrupoNegocioBaseModel Identificador)
        {
            try
            {
                // Identificador is a complex type, so [ApiController] reads it from the JSON body
                // of this POST, and a missing body is rejected with 400 before this line runs.
                return Ok(modulo.ObterRegistroScaSubgrupoNegocio(Identificador, null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        #region SubgrupoNegocio

        /// <summary>
        /// Obtem a lista SubgruposNegocio selecionados
        /// </summary>
        /// <returns>Lista de SubgruposNegocio</returns>
        [Route("PecGrupoItens/SelecionarSubgrupoNegocio")]
        [HttpGet]
        [ProducesResponseType(typeof(List<ScaSubgrupoNegocioModel>), 200)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), 500)] 
        public ActionResult<List<ScaSubgrupoNegocioModel>> GetSubgrupoNegocio()
        {
            try
            {
                // The arguments are fixed literals, so nothing from the request reaches this
                // query.
                return Ok(modulo.SelecionarSubgrupoNegocio("", true, null));
            }
            catch (Exception e)
            {
                // Unlike the other actions, errors here bypass ExceptionManager and always answer
                // 400 with the text from RetornaMensagemUsuario.
                var msgErro = Conexao.GetInstance().RetornaMensagemUsuario(e,"");
                return StatusCode(400, msgErro);
            }
        }
        #endregion
    }

}
