/*
 * Provides POST endpoints under Autoshop/Televendas/AtendimentoBalcao for counter service: listing
 * a quote's parts, removing a part, changing a part's quantity, and changing the seller when the
 * customer presents a telesales coupon. Each action hands its request to TelAtendimentoModulo and
 * returns the result with 200. Exceptions become a status code and body through ExceptionManager,
 * with 500 used when no code is given.
 */
using MelveLin.Application.Televendas.Modulos;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Requests.Televendas;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;

using System;

namespace MelveLin.Controllers.AutoShop.Televendas
{
    [ApiController]
    [Route(rota)]
    public class AtendimentoBalcaoController : ControllerBase
    {
        /// <summary>
        /// A constant, so the class-level Route attribute can use it; attribute arguments must be
        /// compile-time constants.
        /// </summary>
        private const string rota = "Autoshop/Televendas/AtendimentoBalcao";

        private readonly TelAtendimentoModulo modulo = new TelAtendimentoModulo(null);

        [Route("ObterPecas")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<OrcamentoPecaResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<OrcamentoPecaResult>> ObterPecas(SQLPaginacaoRequest<BalcaoPecasFiltro, DadosAdicionaisBalcaoPecas> request)
        {

            try
            {
                // Tries the first listing. Only when it is null or has no records does it fall
                // back to AtendimentoBalcaoObterPecasEncerrado. A null Registros also counts as
                // empty, since ?. yields null and null > 0 is false. The fallback result is
                // returned even if it is empty as well.
                var response = modulo.AtendimentoBalcaoObterPecas(request);

                if (  response != null && response.Registros?.Count > 0 )
                {
                    return Ok(response);
                }

                response = modulo.AtendimentoBalcaoObterPecasEncerrado(request);

                return Ok(response);
            }
            catch (Exception e)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [Route("ExcluirPeca")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] // Precondition Failed
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirPeca(ExcluirItemOrcamentoRequest request)
        {
            try
            {
                // The module receives null as its second argument and the fixed value 93 as its
                // third. Its return value goes back to the caller unchanged.
                return Ok(modulo.AtendimentoBalcaoExcluirPeca(request, null, 93));
            }
            catch (Exception e)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [Route("AlterarQuantidadePeca")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] // Precondition Failed
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarQuantidadePeca(QuantidadeItemOrcamentoRequest request)
        {
            try
            {
                return Ok(modulo.AtendimentoBalcaoAlterarQuantidadePeca(request));

            }
            catch (Exception e)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Clients reach this action through the route name, which differs from the method name.
        /// </summary>
        [Route("AlteraVendedorQuandoClienteInformaCupomDoTelevendas")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ManutencaoAtendimentoObterAtendimento(AlteraVendedorTelevendasRequest request)
        {
            try
            {
                // Builds its own module instance instead of using the field. It passes only
                // empresa, revenda, user and coupon from the request, plus the fixed flag 'P'.
                var atendimentoTeleModulo = new TelAtendimentoModulo(null);
                return Ok(atendimentoTeleModulo.AlteraVendedorQuandoClienteInformaCupomDoTelevendas(request.Empresa, request.Revenda, request.Usuario, request.Cupom, 'P'));
            }
            catch (Exception e)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }
    }
}
