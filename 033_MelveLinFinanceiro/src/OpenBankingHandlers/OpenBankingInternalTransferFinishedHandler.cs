/*
 * Handles a finished internal transfer. It loads the stored transfer by TargetId, sets its status
 * and Compensado "S", posts the ledger transfer through FinTransferenciaModulo, logs the result
 * and only then saves the stored transfer. If the posting throws, the stored record stays
 * unchanged and the catch block logs the error.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.OpenBanking;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using System;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingInternalTransferFinishedHandler : OpenBankingHandlerBase<OpenBankingInternalTransferFinishedModel>
    {
        private readonly FinTransferenciaModulo _moduloTransferencia;
        private readonly FinTransferenciaStoneModulo _moduloTransferenciaStone;

        public OpenBankingInternalTransferFinishedHandler(OpenBankingProxyPayloadResponse Payload) : base(Payload)
        {
            _moduloTransferencia = new FinTransferenciaModulo();
            _moduloTransferenciaStone = new FinTransferenciaStoneModulo();
        }

        public override void Run()
        {
            try
            {
                // This handler looks the transfer up by model.TargetId, whereas the
                // failed-transfer handler uses TargetData.Id.
                var transferencia = _moduloTransferenciaStone.BuscarTransferencia(model.TargetId);
                if (transferencia is not null)
                {
                    transferencia.Status = model.TargetData.Status;
                    transferencia.Compensado = "S";
                    _moduloTransferencia.ExecutaTransferencia(new FinTransferenciaModel
                    {
                        Empresa = transferencia.Empresa,
                        Revenda = transferencia.Revenda,
                        DadosOrigem = new Dados
                        {
                            Banco = transferencia.BancoSaida,
                            Grupo = transferencia.GrupoSaida,
                            Origem = transferencia.OrigemSaida,
                            Revenda = transferencia.RevendaSaida,
                            Transacao = transferencia.TransacaoSaida
                        },
                        DadosDestino = transferencia.BancoEntrada is null ? null : new Dados
                        {
                            Banco = transferencia.BancoEntrada ?? -1,
                            Grupo = transferencia.GrupoEntrada ?? -1,
                            Origem = transferencia.OrigemEntrada ?? -1,
                            Revenda = transferencia.RevendaEntrada ?? -1,
                            Transacao = transferencia.TransacaoEntrada ?? -1,
                        },
                        Valor = Convert.ToDecimal(model.TargetData.Amount) / 100,
                        Usuario = transferencia.Usuario,
                        DataEmissao = transferencia.DataEmissao,
                        Departamento = transferencia.Departamento,
                        Historico = transferencia.Historico,
                        Compensacao = model.TargetData.FinishedAt.Value.Date
                    }, true, transferencia.Titulo is null ? null : new DTO.Models.Financeiro.FinTituloChaveModel
                    {
                        Titulo = transferencia.Titulo.Value,
                        Cliente = transferencia.Cliente.Value,
                        Duplicata = transferencia.Duplicata,
                        Empresa = transferencia.EmpresaTitulo.Value,
                        Revenda = transferencia.RevendaTitulo.Value,
                        Tipo = transferencia.TipoTitulo,
                    });

                    GravaLog($"Baixa da transferência interna de identificador [{model.TargetId}] realizada com sucesso.", transferencia.Empresa, transferencia.Revenda, transferencia.Usuario);
                    _moduloTransferenciaStone.AtualizaTransferencia(model.TargetId, transferencia);
                }
            }
            catch (System.Exception e)
            {
                // model?. guards against a model left null when the constructor failed to
                // deserialize the payload.
                GravaLogErro(e, $"Erro ao realizar a baixa da transferencia interna de identificador: [{model?.TargetId}]");
            }
        }
    }
}
