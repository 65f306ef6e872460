/*
 * Serves two POST lookup endpoints that each return a SelRegistro for a selection list, one for
 * departments and one for transaction types. Each call builds a new module instance, so no state
 * is shared between requests or between the two endpoints. Both handle failure the same way: any
 * exception is turned into a status code and body by ExceptionManager.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    [ApiController]
    [Route("Fabrica/RENNOTIA/GeraArqVendasMichelin")]
    public partial class GeraArqVendasMichelinController : ControllerBase
    {
        /// <summary>
        /// Busca de Registros Tipo de Departaentos
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <response code="200">Pesquisa efetuada com sucesso</response>
        /// <response code="500">Erro interno de Aplicação</response>           
        [HttpPost]
        [Route("SelRegistroDepartamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(ConsultaDepartamentoRequest request)
        {
            try
            {
                // The request is forwarded as received, together with a fixed false, and the
                // module's SelRegistro becomes the 200 result through the implicit ActionResult
                // conversion.
                return new GerDepartamentoModulo().SelRegistroDepartamentos(request, false);
            }
            catch (Exception ex)
            {
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped response carries no status code, GetValueOrDefault supplies 500.
                // For example, a null StatusCode yields 500, while a mapped 412 is passed through
                // unchanged.
                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Busca de Tipos de transações de Faturamento  e Automóveis
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <response code="200">Pesquisa efetuada com sucesso</response>
        /// <response code="500">Erro interno de Aplicação</response>            
        [HttpPost]
        [Route("SelRegistroTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoTransacao(BuscaSelRegistro request)
        {
            try
            {
                // The constants 24 and true are fixed here, so callers of this route cannot change
                // them through the request.
                return new FatTipoTransacaoModulo().SelRegistroTipoTransacao(request, 24, true);
            }
            catch (Exception ex)
            {
                // Same error mapping as the department lookup, so both routes report failures in
                // one shape.
                var response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }
    }
}
