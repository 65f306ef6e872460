using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    /// <summary>
    /// Endpoints for reviewing and adjusting the finance-and-insurance returns of a vehicle sale.
    /// Errors are answered in two styles: some actions reply 400 with a list of user messages,
    /// others use the status chosen by the shared exception manager.
    /// </summary>
    [Route("Veiculos/ConsultasRelatorios/ManutencaoRetornoFI")]
    [ApiController]
    public class ManutencaoRetornoFIController : ControllerBase
    {
        /// <summary>
        /// One module instance per controller instance; ASP.NET Core creates a controller per
        /// request, so this is not shared between requests.
        /// </summary>
        readonly Veiculo.Modulo.ManutencaoRetornoFIModulo modulo =
            new Veiculo.Modulo.ManutencaoRetornoFIModulo();

        /// <summary>
        /// Método para retorno de dados da proposta de acordo com uma OS
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("ObterDadosProposta")]
        [ProducesResponseType(typeof(ManutencaoRetornoFIModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ManutencaoRetornoFIModel> ObterDadosProposta(DadosPropostaRequestModel request)
        {
            try
            {
                return Ok(modulo.ObterDadosProposta(request));
            }
            catch (Exception e)
            {                
                // The user-facing message list is built from the exception, so the client gets
                // text instead of a stack trace.
                List<string> listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                // Replies 400 even though the declared error response is 500 with
                // BeltaroExceptionModel; clients of this action must read a list of strings.
                return StatusCode(400, listaErros);
            }
        }
        
        /// <summary>
        /// Método para retorno das despesas do grid de retorno FI
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="sequencia"></param>
        /// <returns></returns>
        [HttpPost("ListarDespesasRetorno")]
        [ProducesResponseType(typeof(List<ContaRetornoFIModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ContaRetornoFIModel>> ListarDespesasRetorno(FiltroPropostaFIModel filtro, int sequencia)
        {
            try
            {
                // Expenses and revenues come from the shared proposal module, not this screen's
                // module; sequencia selects which return row of the proposal is listed.
                return Ok(new VeiculoCompartilhado.Modulo.PropostaModulo().GetDespesasRetorno(filtro, sequencia));
            }
            catch (Exception e)
            {
                List<string> listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, listaErros);
            }
        }
        
        /// <summary>
        /// Método para retorno das receitas do grid de retorno FI
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="sequencia"></param>
        /// <returns></returns>
        [HttpPost("ListarReceitasRetorno")]
        [ProducesResponseType(typeof(List<ContaRetornoFIModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ContaRetornoFIModel>> ListarReceitasRetorno(FiltroPropostaFIModel filtro, int sequencia)
        {
            try
            {
                // Same filter and sequence rules as the expense list, so both grids stay aligned
                // for one proposal.
                return Ok(new VeiculoCompartilhado.Modulo.PropostaModulo().GetReceitasRetorno(filtro, sequencia));
            }
            catch (Exception e)
            {
                List<string> listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, listaErros);
            }
        }

        /// <summary>
        /// Método para retorno do Sel Registro da seleção do Tipo Retorno
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroTipoRetorno")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoRetorno([FromBody] TipoRetornoSelRegistroRequestModel filtro)
        {
            try
            {
                // The false flag differs from the summary screen's call to the same lookup, which
                // passes true; keep each as it is unless both screens should behave alike.
                return new Modulos.Veiculos.TipoRetornoModulo().SelRegistroTipoRetorno(filtro, 0, false);
            }
            catch (Exception e)
            {
                List<string> listaErros = Conexao.GetInstance().RetornaMensagemUsuario(e);

                return StatusCode(400, listaErros);
            }
        }

        /// <summary>
        /// Método para retorno do Sel Registro da seleção do Vendedor
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroVendedor")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVendedorAgregado(Veiculo.Modulo.SelRegistroAgendaEntregaVeiculosVendedor filtro)
        {
            try
            { 
                // The request model is also the type that runs the lookup, through its static
                // method.
                return Veiculo.Modulo.SelRegistroAgendaEntregaVeiculosVendedor.SelRegistroVendedor(filtro);
            }
            catch (Exception e)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                // Uses the status set by the exception manager, falling back to 500 when it gives
                // none.
                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Método para retornar os parâmetros da tela de Manutenção de Retorno FI
        /// </summary>
        /// <returns></returns>
        [HttpGet("ObterParamTela")]
        [ProducesResponseType(typeof(ManutencaoRetornoFITelaParamResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ManutencaoRetornoFITelaParamResponseModel> ObterParamTela(int empresa, int revenda, int usuario)
        {
            try
            {
                // Screen settings depend on company, reseller and user together; all three come
                // from the query string and default to 0 when absent.
                return Ok(modulo.ObterParametrosTela(empresa, revenda, usuario));
            }
            catch (Exception e)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }
    }
}
