/*
 * Manages a seller's customer portfolio over HTTP: two POST actions read the portfolio and the
 * seller statistics through a CarteiraVendedoresModulo field, and a DELETE action removes one
 * customer from a seller. Each action converts any exception into a response through
 * ExceptionManager.RetornaMensagemDeErro, defaulting to status 500.
 */
using MelveLin.Application.VEP.Modulo.Gestao;
using MelveLin.DTO.Models.VEP.Contatos;
using MelveLin.DTO.Models.VEP.Gestao;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.VEP
{
    /// <summary>
    /// Unlike the weekly-meeting controller, this prefix has no sub-segment, so routes resolve to
    /// paths such as VendaExternaPecas/ObterCarteiraVendedor.
    /// </summary>
    [Route("VendaExternaPecas")]
    [ApiController]
    public class VendaExternaPecasCarteiraVendedorController : ControllerBase
    {
        /// <summary>
        /// The field is readonly and shared by this instance's actions. The delete action does not
        /// use it.
        /// </summary>
        readonly CarteiraVendedoresModulo CarteiraVendedoresModulo = new CarteiraVendedoresModulo();

        /// <summary>
        /// The action body itself produces only 200. A 412 can come only from the status code of
        /// the exception manager's result.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(ContatosCarteiraClientesModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterCarteiraVendedor")]
        public ActionResult<ContatosCarteiraClientesModel> ObterCarteiraVendedor(CarteiraVendedoresFiltroModel request)
        {
            try
            {
                var lista = CarteiraVendedoresModulo.ObterCarteiraVendedor(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<GestaoPerfilCarteiraVendedorModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost("ObterEstatisticaVendedor")]
        public ActionResult<List<GestaoPerfilCarteiraVendedorModel>> ObterEstatisticaVendedor(CarteiraVendedoresFiltroModel request)

        {
            try
            {
                // The statistics route is served by ObterPerfilVendedor and returns the module's
                // list unchanged.
                var lista = CarteiraVendedoresModulo.ObterPerfilVendedor(request);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(ContatosCarteiraClientesModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpDelete("RemoverDaCarteira/{empresa}/{revenda}/{cliente}/{vendedor}")]
        public ActionResult<ContatosCarteiraClientesModel> RemoverDaCarteira(int empresa, int revenda, int cliente, int vendedor)
        {
            try
            {
                // A fresh DistribuiContatosModulo is created on each call, and the removal is done
                // through AtualizaFatClienteVendedor using all four keys.
                new DistribuiContatosModulo().AtualizaFatClienteVendedor(empresa, revenda, cliente, vendedor);
                // On success, the body is the fixed text "Cliente da carteira vendedor excluído(s)
                // com sucesso!", not a model, even though the response is documented as
                // ContatosCarteiraClientesModel.
                return Ok($"{"Cliente da carteira vendedor"} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
    }
}
