/*
 * Exposes HTTP endpoints for accessory kits and for the accessories inside them, split between two
 * modules. One module serves whole kits: list, single fetch, create, alter, delete and total
 * value. The other serves kit items: selection search, a kit's item list, removal of one accessory
 * and a bulk change of accessories across kits. Each action passes its route or body values to one
 * module call and returns the result with 200. Any exception is turned by
 * ExceptionManager.RetornaMensagemDeErro into a status code and body, with 500 when no code is
 * given.
 */
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculos.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos
{


    [Route("Veiculos/VeiKitAcessorio")]
    [ApiController]
    public class VeiKitAcessorioController : ControllerBase
    {
        #region Rotas

        private const string rota = "Veiculos/VeiKitAcessorio";

        #endregion

        #region Atributos

        /// <summary>
        /// Kit-level actions call modulo and item-level actions call kitAcessorioItemModulo; both
        /// are created anew with every controller instance.
        /// </summary>
        private readonly VeiKitAcessorioModulo modulo = new VeiKitAcessorioModulo();
        private readonly VeiKitAcessorioItemModulo kitAcessorioItemModulo = new VeiKitAcessorioItemModulo();

        #endregion

        #region SelRegistroAcessorios | Acessórios

        /// <summary>
        /// This is a POST because the filter is a body model; the same
        /// SelRegistroVeiKitAcessorioItemModel type is also the input of AlterarAcessoriosEmKit, so
        /// a change to that model affects both endpoints.
        /// </summary>
        [HttpPost("SelRegistroAcessorios")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroAcessorios(SelRegistroVeiKitAcessorioItemModel pFiltro)
        {
            try
            {
                return Ok(kitAcessorioItemModulo.SelRegistroAcessorio(pFiltro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The 412 and 503 entries in the attributes only document responses; here such
                // codes can come only from the status returned by RetornaMensagemDeErro, and a
                // missing status becomes 500.
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        #endregion

        #region Obter lista de kit de acessórios

        /// <summary>
        /// The list query uses POST so that the criteria in VeiKitAcessorioConsultaRequest travel
        /// in the request body rather than in the URL.
        /// </summary>
        [HttpPost("ObtemListaKitAcessorios")]
        [ProducesResponseType(200, Type = typeof(List<VeiKitAcessorioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiKitAcessorioModel>> ListaRegistrosVeiKitAcessorio(VeiKitAcessorioConsultaRequest model)
        {
            try
            {
                return Ok(modulo.ObterListaVeiKitAcessorio(model));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        #endregion

        #region Obter 1 registro

        /// <summary>
        /// A single kit is identified by a VeiKitAcessorioBaseModel in the body, unlike the delete
        /// route, which takes Empresa and Kit from the URL.
        /// </summary>
        [HttpPost("ObtemRegistroKitAcessorios")]
        [ProducesResponseType(200, Type = typeof(VeiKitAcessorioModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiKitAcessorioModel> ObtemRegistroVeiKitAcessorio(VeiKitAcessorioBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroVeiKitAcessorio(Identificador));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        #endregion

        #region Criar Kit de acessórios

        /// <summary>
        /// Create and alter both take the full VeiKitAcessorioModel; the string the module returns
        /// is sent back unchanged as the 200 body.
        /// </summary>
        [HttpPost("CriaRegistroKitAcessorios")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiKitAcessorio(VeiKitAcessorioModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroVeiKitAcessorio(Registro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        #endregion

        #region Alterar Kit de acessórios

        [HttpPut("AlteraRegistroKitAcessorios")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiKitAcessorio(VeiKitAcessorioModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroVeiKitAcessorio(Registro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        #endregion

        #region Excluir Kit de acessórios

        /// <summary>
        /// DELETE Veiculos/VeiKitAcessorio/ExcluiRegistroKitAcessorios/1/25 binds Empresa = 1 and
        /// Kit = 25; both segments must parse as integers, or [ApiController] rejects the request
        /// with 400 before the action runs.
        /// </summary>
        [HttpDelete("ExcluiRegistroKitAcessorios/{Empresa}/{Kit}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiKitAcessorio(int Empresa, int Kit)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroVeiKitAcessorio(Empresa, Kit));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        #endregion

        #region ObterRegistroVeiKitAcessorioItem

        /// <summary>
        /// Both keys come from the route, and this action is served by the item module, not by
        /// modulo.
        /// </summary>
        [HttpGet("ObterRegistroVeiKitAcessorioItem/{Empresa}/{Kit}")]
        [ProducesResponseType(200, Type = typeof(List<VeiKitAcessorioItemResponse>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiKitAcessorioItemResponse>> ObterRegistroVeiKitAcessorioItem(int Empresa, int Kit)
        {
            try
            {
                return Ok(kitAcessorioItemModulo.ObterRegistroVeiKitAcessorioItem(Empresa, Kit));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// This action only reads, yet it is a POST because the kit key arrives as a body model;
        /// the float from modulo is returned as-is with 200.
        /// </summary>
        [HttpPost("ObterValorTotalAcessorios")]
        [ProducesResponseType(200, Type = typeof(float))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<float> ObterValorTotalAcessorios(VeiKitAcessorioBaseModel model)
        {
            try
            {
                return Ok(modulo.ObterValorTotalAcessorios(model));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        #endregion

        #region Excluir acessório do kit

        /// <summary>
        /// Acessorio is a string segment while Empresa and Kit are integers, so
        /// .../ExcluiRegistroAcessorio/1/25/ABC binds Empresa = 1, Kit = 25 and Acessorio = "ABC".
        /// </summary>
        [HttpDelete("ExcluiRegistroAcessorio/{Empresa}/{Kit}/{Acessorio}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiKitAcessorioItem(int Empresa, int Kit, string Acessorio)
        {
            try
            {
                return Ok(kitAcessorioItemModulo.ExcluiRegistroVeiKitAcessorioItem(Empresa, Kit, Acessorio));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
        #endregion

        #region AlterarAcessoriosEmKit | Alterar acessórios em kits
        /// <summary>
        /// Success carries no body, only status 200, which matches the void response type
        /// documented for it.
        /// </summary>
        [HttpPost("AlterarAcessoriosEmKit")]
        [ProducesResponseType(200, Type = typeof(void))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarAcessoriosEmKit(SelRegistroVeiKitAcessorioItemModel model)
        {
            try
            {
                // The call must finish before Ok() is built; if it throws, the 200 is skipped and
                // control goes to the catch.
                kitAcessorioItemModulo.AlterarAcessoriosEmKit(model);
                return Ok();
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
        #endregion
    }


}
