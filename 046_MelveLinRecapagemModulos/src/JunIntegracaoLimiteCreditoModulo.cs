/*
 * Computes overdue-receivable figures for each client and sends them, with the client's credit
 * limit, to the /limitecredito endpoint of a remote REST service. EnviaLimiteCredito takes the
 * clients from JunIntegracaoClienteModulo and sums the open balance of each client's overdue 'CR'
 * titles. It takes the days overdue from the largest title, posts the request and, when asked,
 * stamps the client's last-send date. Every client runs in its own transaction held in the shared
 * Transaction property. A failure rolls back that client and is logged and rethrown, ending the
 * loop with earlier clients committed.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.DTO.Requests.Recapagem;
using MelveLin.DTO.Results.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Recapagem.Modulos
{
    public class JunIntegracaoLimiteCreditoModulo : BaseModulo
    {
        private readonly Int32 Empresa;
        private readonly Int32 Revenda;
        private readonly String BancoDados;
        private readonly JunParametroModel Parametros;
        private readonly JunIntegracaoRestModulo junIntegracaoRest;
        private readonly JunIntegracaoClienteModulo junIntegracaoClienteModulo;
        private readonly JunLogModulo junLogModulo;

        private DbTransaction Transaction { get; set; }

        public JunIntegracaoLimiteCreditoModulo(Int32 empresa, Int32 revenda)
        {
            this.Empresa = empresa;
            this.Revenda = revenda;
            // The database kind is kept so that CNPUtils.DataHoraPSql can format the current date
            // for the SQL text.
            this.BancoDados = ConexaoDat.BancoDados;
            Parametros = new JunParametroModulo().ObterRegistroJunParametro(new JunParametroBaseModel() { Empresa = Empresa, Revenda = Revenda });
            junIntegracaoRest = new JunIntegracaoRestModulo();
            // Uses this module's DbContext, so both modules work on the same connection.
            junIntegracaoClienteModulo = new JunIntegracaoClienteModulo(Empresa, Revenda, DbContext);
            junLogModulo = new JunLogModulo(Empresa, Revenda, Canonico.JUN_CLIENTE);
        }


        /// <summary>
        /// One overdue title: its face value, due date and remaining balance.
        /// </summary>
        private sealed class DadosTitulos
        {
            public Decimal ValTitulo { get; set; }
            public DateTime DtaVencimento { get; set; }
            public Decimal SaldoTitulo { get; set; }
        }

        /// <summary>
        /// Returns true only when every client has been sent; otherwise the first failure is
        /// thrown.
        /// </summary>
        public Boolean EnviaLimiteCredito(Boolean AtualizarDataUltimoEnvio)
        {
            List<JunRegistroLog> ListaLog = new List<JunRegistroLog>();
            List<JunClienteLimiteCredito> ListaClientes = junIntegracaoClienteModulo.RetornaListaCliente(true);
            foreach (JunClienteLimiteCredito item in ListaClientes)
            {
                // Reset for each client, so a client with no overdue titles sends 0 for both total
                // and days.
                Decimal ValMaiorAtraso = 0;
                Decimal TotalValVencidas = 0;
                Int32 NrDiasAtraso = 0;
                Transaction = DbContext.BeginTrasaction();
                try
                {
                    // Balance is the title value minus the sum of its payments and its returns,
                    // each coalesced to 0. For example, value 1000 with payments of 300 and a
                    // return of 100 gives 600. Titles with status PT or CA and titles not yet due
                    // are excluded, and the largest values come first.
                    String SQL = $@"select FIT.VAL_TITULO as ValTitulo,
                                           FIT.DTA_VENCIMENTO as DtaVencimento,
                                          (FIT.VAL_TITULO - (coalesce((select SUM(FTP.VAL_PAGAMENTO)
                                                                         from FIN_TITULO_PAGAMENTO FTP
                                                                        where FTP.EMPRESA = FIT.EMPRESA
                                                                          and FTP.REVENDA = FIT.REVENDA
                                                                          and FTP.TITULO = FIT.TITULO
                                                                          and FTP.DUPLICATA = FIT.DUPLICATA
                                                                          and FTP.CLIENTE = FIT.CLIENTE
                                                                          and FTP.TIPO = FIT.TIPO), 0)
                                                           + coalesce((select SUM(FID.VAL_DEVOLUCAO)
                                                                         from FIN_DEVOLUCAO FID
                                                                        where FID.EMPRESA = FIT.EMPRESA
                                                                          and FID.REVENDA = FIT.REVENDA
                                                                          and FID.TITULO = FIT.TITULO
                                                                          and FID.DUPLICATA = FIT.DUPLICATA
                                                                          and FID.CLIENTE = FIT.CLIENTE
                                                                          and FID.TIPO = FIT.TIPO), 0))) as SaldoTitulo
                                      from FAT_CLIENTE FCL
                                     inner join FIN_TITULO FIT on (FCL.CLIENTE = FIT.CLIENTE)
                                     where FIT.EMPRESA = {Empresa}
                                       and FIT.REVENDA = {Revenda}
                                       and FIT.TIPO = 'CR'
                                       and FCL.CLIENTE = {item.cdPessoaApollo}
                                       and FIT.STATUS <> 'PT'
                                       and FIT.STATUS <> 'CA'
                                       and FIT.DTA_VENCIMENTO < {CNPUtils.DataHoraPSql(DateTime.Now, BancoDados)}
                                     order by FIT.VAL_TITULO desc";
                    // Runs within the client's transaction.
                    List<DadosTitulos> ListaDados = DbContext.ObterLista<DadosTitulos>(SQL, null, Transaction);
                    foreach (DadosTitulos under in ListaDados)
                    {
                        // With the rows sorted largest first, the first row sets the largest
                        // value. Because the check is >=, a later title of equal value replaces
                        // the days, so among ties the last row read wins.
                        if (under.ValTitulo >= ValMaiorAtraso)
                        {
                            ValMaiorAtraso = under.ValTitulo;
                            // The cast truncates, so a title due 20.7 days ago counts as 20 days.
                            NrDiasAtraso = (Int32)(DateTime.Now.Subtract(under.DtaVencimento)).TotalDays;
                        }
                        // Every overdue balance is summed, not just the largest. Titles of 500
                        // with a balance of 300 and of 200 with a balance of 200 give a total of
                        // 500, with the days taken from the 500 title.
                        TotalValVencidas += under.SaldoTitulo;
                    }

                    // vlAcumulado carries the client's credit limit, not a value computed here.
                    JunLimiteCreditoRequest request = new JunLimiteCreditoRequest()
                    {
                        cliente = JunClienteRequest.CriarJunClienteRequest(item),
                        vlTotalVencidas = TotalValVencidas,
                        nrDiasAtraso = NrDiasAtraso,
                        vlAcumulado = item.LimiteCredito
                    };
                    junLogModulo.AdicionaListaLog("S", $"Envio do Limite de Credito na AlvoDor - Cliente {item.nmRazaoSocial}", MensagemDirecao.SAIDA, MensagemStatus.PENDENTE, MensagemTipo.ENVIO, "", "", "", request, ref ListaLog);
                    JunLimiteCreditoResult result = junIntegracaoRest.IntegracaoPost<JunLimiteCreditoResult>(Parametros, "/limitecredito", request);
                    junLogModulo.AdicionaListaLog("S", $"Retorno do envio do Limite de Credito na AlvoDor - Cliente {result.cliente.nmRazaoSocial}", MensagemDirecao.ENTRADA, MensagemStatus.SUCESSO, MensagemTipo.RETORNO, "", "", "", result, ref ListaLog);

                    // The last-send date is stamped only on request, and in the same transaction,
                    // so it is saved only if the post succeeded.
                    if (AtualizarDataUltimoEnvio)
                    {
                        SQL = $@"update FAT_CLIENTE set DTA_ULTIMO_ENVIO_LC_ALVODOR = {CNPUtils.DataHoraPSql(DateTime.Now, BancoDados)}
                              where FAT_CLIENTE.CLIENTE = {item.cdPessoaApollo}";
                        DbContext.Execute(SQL, null, Transaction);
                    }

                    // Commits this client before the log list is written, so each client's work is
                    // kept even if a later client fails.
                    DbContext.CommitTransaction(Transaction);
                    junLogModulo.GravaLog(ref ListaLog);
                }
                catch (Exception ex)
                {
                    // Rolls back only the current client; the rethrow leaves the remaining clients
                    // unsent.
                    DbContext.RollbackTransaction(Transaction);
                    junLogModulo.AdicionaListaLog("N", $"Falha ao enviar limite de credito do cliente", MensagemDirecao.NAO_INFORMADO, MensagemStatus.FALHA, MensagemTipo.EXCEPTION, BeltaroException.StackTraceList(new StackTrace(true)), ex.ToString(), ex.Message, null, ref ListaLog, true);
                    throw new BeltaroException(ex, $"Falha ao enviar limite de credito do cliente", ex.ToString());
                }
            }
            return true;
        }
    }
}
