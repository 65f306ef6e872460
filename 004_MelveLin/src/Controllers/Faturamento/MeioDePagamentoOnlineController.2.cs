/*
 * Refreshes pending online payments. It queries Connect advance requests with the status forced to
 * Liquidado, then has _modulo check the online payment of each request by Empresa, Revenda,
 * Contato and Identificador.
 */
using System.Net.Mime;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Connect;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Services;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento;

public partial class MeioDePagamentoOnlineController
{
    private readonly ConnectApplicationModulo _connectModulo = new ConnectApplicationModulo();

    [HttpPut("AtualizaPagamentosPendentes")]
    [ProducesResponseType(200, Type = typeof(PagamentoQRBeltaroResult))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public async Task<ActionResult> FinalizaItensPagos(ConsultaSolicitacoesAdiantamentoConnectModel consulta)
    {
        try
        {
            // The caller's Status is overwritten, so the query only ever looks for Liquidado
            // requests.
            consulta.Status = SituacaoPagamentoQRBeltaro.Liquidado;
            var resultList = _connectModulo.ConsultarSolicitacoesAdiantamentosConnect(consulta);
            foreach (var item in resultList)
            {
                // Each check is awaited before the next one starts. If one throws, the remaining
                // items are skipped, and the catch answers for the whole batch while earlier
                // checks stay done.
                await Task.Run(() =>
                    _modulo.ConsultaPagamentoOnline(item.Empresa, item.Revenda, item.Contato, item.Identificador));
            }

            // The 200 body is a fixed message, not the PagamentoQRBeltaroResult the attribute
            // declares.
            return Ok("Lista de pagamentos pendentes atualizada com sucesso");
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }
}
