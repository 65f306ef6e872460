/*
 * Exposes HTTP endpoints for the transfer-transaction mapping of a company and resale pair. Three
 * lookup actions build a SelRegistro from the request filter, execute it and return it. The Get,
 * Post, Put and Delete actions delegate to the shared FatMapaTransferenciaModulo field. Put and
 * Delete first call that module's VerificaBanco with the origin keys and answer 400 without
 * changing anything when it returns false.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Faturamento/Cadastros/MapaTransferencia")]
    [ApiController]
    public class FatMapaTransferenciaController : ControllerBase
    {
        /// <summary>
        /// One module instance per controller object, reused by the CRUD actions; the resale lookup
        /// below declares a local of the same name, which hides this field inside that method.
        /// </summary>
        FatMapaTransferenciaModulo modulo = new FatMapaTransferenciaModulo();
        [HttpPost, Route("SelRegistroRevendaOrigem")]
        public Utils.CNPComponentes.SelRegistro SelRegistroRevendaOrigem(MelveLin.Geral.Modulos.GerRevendaModulo pFiltro)
        {
            // The module is constructed from the filter's own Empresa and Revenda before the whole
            // filter is passed in again.
            MelveLin.Geral.Modulos.GerRevendaModulo modulo = new MelveLin.Geral.Modulos.GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
            Utils.CNPComponentes.SelRegistro select = modulo.SelRegistroGerRevenda(pFiltro, 1, false);
            // execute runs before returning, so the response carries the object as it is after
            // execution. This action has no try/catch, so an exception here is not turned into a
            // message by RetornaMensagemUsuario.
            select.execute();
            return select;
        }

        [HttpPost, Route("SelRegistroTransacaoOrigem")]
        public Utils.CNPComponentes.SelRegistro SelRegistroTransacaoOrigem(Modulos.Faturamento.FatTipoTransacao pFiltro)
        {
            Utils.CNPComponentes.SelRegistro select = Modulos.Faturamento.FatTipoTransacao.SelRegistroFatTipoTransacao(pFiltro, 7, true);
            select.execute();
            return select;
        }

        [HttpPost, Route("SelRegistroTransacaoDestino")]
        public Utils.CNPComponentes.SelRegistro SelRegistroTransacaoDestino(Modulos.Faturamento.FatTipoTransacao pFiltro)
        {
            // Same call as the origin transaction lookup except for the integer argument: 8 here,
            // 7 there.
            Utils.CNPComponentes.SelRegistro select = Modulos.Faturamento.FatTipoTransacao.SelRegistroFatTipoTransacao(pFiltro, 8, true);
            select.execute();
            return select;
        }

        [HttpGet, Route("GetMntMapaTransferencia/{Empresa}/{Revenda}")]
        public ActionResult<FatMapaTransferenciaModel> GetMntMapaTransferencia(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.GetFatMapaTransferencia(Empresa, Revenda));
            }
            catch (Exception exception)
            {
                // Any exception from the module becomes a 400 whose body is the message
                // RetornaMensagemUsuario builds, rather than an unhandled error.
                var mensagens = Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception);

                return StatusCode(400, mensagens);
            }
        }

        [HttpPost, Route("PostMntMapaTransferencia")]
        public ActionResult PostMntMapaTransferencia(FatMapaTransferenciaModel model)
        {
            try
            {
                modulo.PostFatMapaTransferencia(model);

                return Ok($"Mapeamento para Transações de transferências inserido(a) com sucesso!");
            }
            catch (Exception exception)
            {
                var mensagens = Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception);

                return StatusCode(400, mensagens);
            }
        }

        [HttpPut, Route("PutMntMapaTransferencia/{RevendaOrigem}/{TipoTransacaoOrigem}")]
        public ActionResult PutMntMapaTransferencia(FatMapaTransferenciaModel model, int RevendaOrigem, string TipoTransacaoOrigem)
        {
            // Empresa and Revenda come from the body, while the origin keys that pick the row to
            // change come from the route. The check runs before the try, so the update is never
            // attempted when it returns false.
            if (!modulo.VerificaBanco(model.Empresa, model.Revenda, RevendaOrigem, TipoTransacaoOrigem))
                    return StatusCode(400, $"Erro ao identificar o campo Revenda Origem {RevendaOrigem} e Tipo Transação Origem {TipoTransacaoOrigem}");

            try
            {
                modulo.PutFatMapaTransferencia(model, RevendaOrigem, TipoTransacaoOrigem);

                return Ok($"Mapeamento para Transações de transferências alterado com sucesso!");
            }
            catch (Exception exception)
            {
                var mensagens = Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception);

                return StatusCode(400, mensagens);
            }
        }

        [HttpDelete, Route("DeleteMntMapaTransferencia/{Empresa}/{Revenda}/{RevendaOrigem}/{TipoTransacaoOrigem}")]
        public ActionResult DeleteMntMapaTransferencia(int Empresa, int Revenda, int RevendaOrigem, string TipoTransacaoOrigem)
        {
            // Delete takes all four keys from the route, the same set VerificaBanco checks, so the
            // row checked is the row deleted.
            if (!modulo.VerificaBanco(Empresa, Revenda, RevendaOrigem, TipoTransacaoOrigem))
                return StatusCode(400, $"Erro ao identificar o campo Revenda Origem {RevendaOrigem} e Tipo Transação Origem {TipoTransacaoOrigem}");

            try
            {
                modulo.DeleteFatMapaTransferencia(Empresa, Revenda, RevendaOrigem, TipoTransacaoOrigem);

                return Ok($"Mapeamento para Transações de transferências excluído(s) com sucesso!");
            }
            catch (Exception exception)
            {
                var mensagens = Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception);

                return StatusCode(400, mensagens);
            }
        }
    }
}
