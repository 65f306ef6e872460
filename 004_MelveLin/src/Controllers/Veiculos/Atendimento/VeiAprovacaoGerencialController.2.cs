/*
 * Exposes two POST endpoints for the management approval screen. Each takes a proposal request
 * from the JSON body, hands it to a newly created AprovacaoGerencialApplicationModulo and returns
 * that module's response with status 200. Neither action catches exceptions, so a failure in the
 * application module is not turned into a response here and is left to the request pipeline.
 */
using MelveLin.Application.Veiculos;
using MelveLin.Controllers.Veiculos;
using MelveLin.DTO.Interfaces.Veiculos;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Veiculo;
using MelveLin.DTO.Requests.Veiculo.Proposta.AprovacaoGerencial;
using MelveLin.DTO.Responses.Veiculo;
using MelveLin.DTO.Responses.Veiculo.Proposta.AprovacaoGerencial;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Filters;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using System.Net.Mime;

namespace MelveLin.Controllers.Veiculos.Atendimento
{
    public partial class VeiAprovacaoGerencialController
    {
        /// <summary>
        ///     Método usado para rejeitar uma proposta (Aba Avaliação)
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param> 
        /// <returns>Retorna o objeto RejeitarPropostaResponse</returns>
        [HttpPost("RejeitarProposta")]
        [ProducesResponseType(200, Type = typeof(RejeitarPropostaResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<RejeitarPropostaResponse> RejeitarProposta([FromBody] RejeitarPropostaRequest request)
        {
            // A new application module is built on every call, so no state carries over between
            // rejections. The module's response object is returned as is.
            var response = new AprovacaoGerencialApplicationModulo().RejeitarProposta(request);
            return Ok(response);
        }

        /// <summary>
        ///     Método usado para aprovar uma proposta
        /// </summary>
        /// <param name="request">Objeto que representa os filtros</param> 
        /// <returns>Retorna o objeto AprovarPropostaResponse</returns>
        [HttpPost("AprovarProposta")]
        [ProducesResponseType(200, Type = typeof(AprovarPropostaResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<AprovarPropostaResponse> AprovarPropostaGerencial([FromBody] AprovarPropostaRequest request)
        {
            // This follows the same pattern as rejection. The route name AprovarProposta maps to
            // the method AprovarPropostaGerencial, and the module's result is wrapped in a 200.
            var response = new AprovacaoGerencialApplicationModulo().AprovarProposta(request);
            return Ok(response);
        }
    }
}
