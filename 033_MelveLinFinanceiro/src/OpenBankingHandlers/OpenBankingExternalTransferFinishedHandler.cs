/*
 * Settles a stored external transfer when an open-banking notification reports it finished. The
 * notification's target id selects the stored transfer, which is posted through the general
 * transfer module using the notified amount and finish date. Success is then logged and the stored
 * record is saved with its new status. If no stored transfer matches, nothing is posted or logged,
 * and any exception is caught and logged instead of propagating.
 */
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using System;
using MelveLin.DTO.Models.Financeiro.OpenBanking;

namespace MelveLin.Financeiro.OpenBankingHandlers
{
    public class OpenBankingExternalTransferFinishedHandler : OpenBankingHandlerBase<DTO.Models.Financeiro.OpenBanking.OpenBankingExternalTransferFinishedModel>
    {
        private readonly FinTransferenciaModulo _moduloTransferencia;
        private readonly FinTransferenciaStoneModulo _moduloTransferenciaStone;
        public OpenBankingExternalTransferFinishedHandler(OpenBankingProxyPayloadResponse Payload) : base(Payload)
        {
            _moduloTransferencia = new FinTransferenciaModulo();
            _moduloTransferenciaStone = new FinTransferenciaStoneModulo();
        }

        public override void Run()
        {
            try
            {
                // A null result means the id is unknown, and the notification is then ignored
                // silently.
                var transferencia = _moduloTransferenciaStone.BuscarTransferencia(model.TargetId);
                if (transferencia != null)
                {
                    // These changes stay in memory until the update below, so if posting throws,
                    // the stored record keeps its old status and compensated flag.
                    transferencia.Status = model.TargetData.Status;
                    transferencia.Compensado = "S";
             
                    // The amount arrives in hundredths, so 12345 becomes 123.45. The destination
                    // is filled only when an entry bank exists, with its other missing parts set
                    // to -1, and a title key is sent only when a title number exists.
                    // FinishedAt.Value throws when the finish date is absent, which the catch
                    // below logs.
                    _moduloTransferencia.ExecutaTransferencia(new()
                    {
                        Empresa = transferencia.Empresa,
                        Revenda = transferencia.Revenda,
                        DadosOrigem = new DTO.Models.Financeiro.Dados()
                        {
                            Banco = transferencia.BancoSaida,
                            Grupo = transferencia.GrupoSaida,
                            Origem = transferencia.OrigemSaida,
                            Revenda = transferencia.RevendaSaida,
                            Transacao = transferencia.TransacaoSaida,
                        },
                        DadosDestino = transferencia.BancoEntrada == null ? null : new DTO.Models.Financeiro.Dados()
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
                        Compensacao = model.TargetData.FinishedAt.Value.Date,
                    }, true, transferencia.Titulo == null ? null : new DTO.Models.Financeiro.FinTituloChaveModel()
                    {
                        Titulo = transferencia.Titulo.Value,
                        Cliente = transferencia.Cliente.Value,
                        Duplicata = transferencia.Duplicata,
                        Empresa = transferencia.EmpresaTitulo.Value,
                        Revenda = transferencia.RevendaTitulo.Value,
                        Tipo = transferencia.TipoTitulo,
                    });

                    // The success entry is written before the stored record is updated, so a
                    // failed update still leaves this entry in the log.
                    GravaLog("Baixa da transferência externa de identificador [" + model.TargetId + "] realizada com sucesso.", transferencia.Empresa, transferencia.Revenda, transferencia.Usuario);

                    _moduloTransferenciaStone.AtualizaTransferencia(model.TargetId, transferencia);
                }
            }
            catch (Exception ex)
            {
                // The null-conditional keeps the message buildable even if the model itself is
                // null. No company, branch or user is passed to the error log.
                var MensagemErro = "Erro ao realizar a baixa da transferencia externa de identificador: [" + model?.TargetId + "]";
                GravaLogErro(ex, MensagemErro, null, null, null);
            }
        }
    }
}
