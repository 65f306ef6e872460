/*
 * Closes warranty RRs of a service order, either one at a time or all of an order at once, and
 * creates reconsideration RRs that copy selected items from an earlier RR. The lookup methods read
 * rows through scaDadosGarantiaFechamentoModulo. Both closing paths first validate with
 * VerificaFechamentoRr, then open a transaction. Inside it they either record a default payment
 * and run the order closing (contract maintenance 'S' with service type 'C'), or only append "AT"
 * status rows for the RRs sharing the warranty. The collaborators built on the same DbContext
 * receive the caller's transaction, so their writes commit or roll back together.
 * RetornaDadosOsSolicitacaoConferencia relies on state held by processaFechamentoOsModulo, which
 * must be initialized before its taxes are computed and its part and service lists are read.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Application.Oficina.Modulo;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using System;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Utils.Geral;
using System.Net;
using MelveLin.Oficina.Modulo;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Infra.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Coordinates closing, reconsideration and conference queries for warranty RRs. It holds one
    /// instance of each collaborator for the lifetime of the service, so every method here shares
    /// the same module objects and their state.
    /// </summary>
    public class ScaDadosGarantiaFechamentoService : BaseModulo
    {
        private readonly ScaDadosGarantiaFechamentoModulo scaDadosGarantiaFechamentoModulo;
        private readonly ProcessaFechamentoOsModulo processaFechamentoOsModulo;
        private readonly FormasPagamentoModulo formasPagamentoModulo;
        private readonly OfiParametroModulo ofiParametroModulo;
        private readonly ScaDadosGarantiaAtualizacaoService scaDadosGarantiaAtualizacaoService;
        private readonly ScaDadosGarantiaService scaDadosGarantiaService;
        private readonly OfiFormaPagamentoOsModulo ofiFormaPagamentoOsModulo;
        private readonly ScaGeralService scaGeralService;
        private readonly ScaDadosGarantiaReclamacaoService scaDadosGarantiaReclamacaoService;
        private readonly ScaDadosGarantiaReclamacao2Service scaDadosGarantiaReclamacao2Service;
        private readonly ScaDadosGarantiaProdutosService scaDadosGarantiaProdutosService;
        private readonly ScaDadosGarantiaProdFatorService scaDadosGarantiaProdFatorService;
        private readonly ScaRetornoGarantiaItensPecService scaRetornoGarantiaItensPecService;
        private readonly ScaRetornoGarantiaItensMoService scaRetornoGarantiaItensMoService;

        /// <summary>
        /// Builds every collaborator over the same DbContext, except scaGeralService, which takes
        /// no context. formasPagamentoModulo receives this same processaFechamentoOsModulo
        /// instance, so payment and order-closing code work on one shared object.
        /// </summary>
        public ScaDadosGarantiaFechamentoService()
        {
            scaDadosGarantiaFechamentoModulo = new ScaDadosGarantiaFechamentoModulo(DbContext);
            processaFechamentoOsModulo = new ProcessaFechamentoOsModulo(DbContext);
            formasPagamentoModulo = new FormasPagamentoModulo(DbContext, processaFechamentoOsModulo);
            ofiParametroModulo = new OfiParametroModulo(DbContext);
            scaDadosGarantiaAtualizacaoService = new ScaDadosGarantiaAtualizacaoService(DbContext);
            scaDadosGarantiaService = new ScaDadosGarantiaService(DbContext);
            ofiFormaPagamentoOsModulo = new OfiFormaPagamentoOsModulo(DbContext);
            scaGeralService = new ScaGeralService();
            scaDadosGarantiaReclamacaoService = new ScaDadosGarantiaReclamacaoService(DbContext);
            scaDadosGarantiaReclamacao2Service = new ScaDadosGarantiaReclamacao2Service(DbContext);
            scaDadosGarantiaProdutosService = new ScaDadosGarantiaProdutosService(DbContext);
            scaDadosGarantiaProdFatorService = new ScaDadosGarantiaProdFatorService(DbContext);
            scaRetornoGarantiaItensPecService = new ScaRetornoGarantiaItensPecService(DbContext);
            scaRetornoGarantiaItensMoService = new ScaRetornoGarantiaItensMoService(DbContext);
        }

        /// <summary>
        /// Groups the flat RR rows into one result per (Empresa, Revenda, NroOs) key. For example,
        /// rows for order 100 (two RRs) and order 200 (one RR) give two results: the first holds
        /// two rows and the second holds one. An empty lookup yields an empty list.
        /// </summary>
        public List<ScaDadosGarantiaFechamentoAgrupadoOsResult> BuscaDadosGarantiaFechamentoAgrupadoOs(ScaDadosGarantiaFechamentoRequest filtro)
        {
            var listaRrsEncontradas = scaDadosGarantiaFechamentoModulo.BuscaDadosGarantiaFechamento(filtro);

            var listaAgrupadaPorOs = new List<ScaDadosGarantiaFechamentoAgrupadoOsResult>();

            foreach (var item in listaRrsEncontradas.GroupBy(l => new {l.Empresa, l.Revenda, l.NroOs}).ToList())
            {
                // ListaRrPorOs rescans the whole list with the same three-field match as the group
                // key, so it holds exactly the rows of this group, in their original order, as a
                // List.
                var agrupamento = new ScaDadosGarantiaFechamentoAgrupadoOsResult
                {
                    Empresa = item.Key.Empresa,
                    Revenda = item.Key.Revenda,
                    NroOs = item.Key.NroOs,
                    ListaRrPorOs = listaRrsEncontradas.FindAll(x => x.Empresa == item.Key.Empresa && x.Revenda == item.Key.Revenda && x.NroOs == item.Key.NroOs),
                };

                listaAgrupadaPorOs.Add(agrupamento);
            }
            return listaAgrupadaPorOs;
        }

        /// <summary>
        /// Delegates directly to the module; any not-found handling happens there.
        /// </summary>
        public ScaDadosGarantiaFechamentoDetalheResult BuscaDadosGarantiaDetalhesFechamentoIndividual(long idRetornoGarantia)
        {
            return scaDadosGarantiaFechamentoModulo.BuscaDadosGarantiaDetalhesFechamentoIndividual(idRetornoGarantia);
        }

        /// <summary>
        /// Loads the RR rows of one order with no RR filter (NroRr null). It then fetches the
        /// detail of each row one call at a time, so the result follows the module's row order, and
        /// an order with no rows returns an empty list.
        /// </summary>
        public List<ScaDadosGarantiaFechamentoDetalheResult> BuscaDadosGarantiaDetalhesFechamentoAgrupado(int empresa, int revenda, int nroOs)
        {
            var listaFechamentoDetalhe = new List<ScaDadosGarantiaFechamentoDetalheResult>();
            
            var filtro = new ScaDadosGarantiaFechamentoRequest
            {
                Empresa = empresa,
                Revenda = revenda,
                NroOs = nroOs,
                NroRr = null,
            };
            
            var listaFechamento = scaDadosGarantiaFechamentoModulo.BuscaDadosGarantiaFechamento(filtro);
            foreach (var fechamento in listaFechamento)
            {
                listaFechamentoDetalhe.Add(BuscaDadosGarantiaDetalhesFechamentoIndividual(fechamento.IdRetornoGarantia));
            }

            return listaFechamentoDetalhe;
        }

        public string FechamentoIndividual(long idRetornoGarantia)
        {
            DbTransaction transaction = null;
            try
            {
                // Maps the return id to its warranty id. A value of 0 means no RR was found, and
                // the method fails with 412 before any transaction is opened.
                var idGarantia = scaDadosGarantiaFechamentoModulo.RetornaIdDadosGarantia(idRetornoGarantia);
                if (idGarantia == 0)
                {
                    throw new BeltaroException($"Não foi possível localizar a RR com base no Id de Retorno {idRetornoGarantia}", null, 412, "");
                }

                // Passing true enables the single-RR checks: it stops when this return is already
                // "AT", and it rejects when more than one RR is still open. A non-empty message
                // blocks the closing.
                var retorno = VerificaFechamentoRr(idGarantia, idRetornoGarantia, true, out int qtdeRrAberta);
                if (!string.IsNullOrEmpty(retorno))
                {
                    throw new BeltaroException(retorno, null, 412, "");
                }

                // qtdeRrAberta counts rows whose status is set and is not "AT". Zero means every
                // RR is already closed, so there is nothing left to close.
                if (qtdeRrAberta == 0)
                {
                    throw new BeltaroException("Todas as RRs dessa O.S./Solicitação ja foram finalizadas, não pode ser encerrada.", null, 412, "");
                }

                // Only a contract maintenance flag of 'S' combined with service type 'C' takes the
                // payment and order-closing path. A null flag is read as 'N' and falls through to
                // the plain status update below.
                var fechamento = scaDadosGarantiaFechamentoModulo.RetornaDadosFechamentoOsRr(idRetornoGarantia);
                if (fechamento.ScaContratoManutencao.GetValueOrDefault('N') == 'S' && fechamento.TipoServicoOs == 'C')
                {
                    // The transaction starts only after all checks have passed, so the reads above
                    // run outside it and a rejected request writes nothing.
                    transaction = DbContext.BeginTrasaction();

                    // The default warranty payment is written first, so ProcessaFechamentoOS sees
                    // it within the same transaction.
                    GravaFormaPagamentoPadraoGarantia(fechamento, transaction);

                    processaFechamentoOsModulo.ProcessaFechamentoOS(fechamento, false, transaction);

                    AtualizaSituacaoRRAtendidaOsSolicitacao(idGarantia, transaction);

                    DbContext.CommitTransaction(transaction);

                    return $"RR encerrada e enviada para o Frente de Caixa";
                }

                // In every other case only the status rows are written, without touching payments.
                transaction = DbContext.BeginTrasaction();
                AtualizaSituacaoRRAtendidaOsSolicitacao(idGarantia, transaction);
                DbContext.CommitTransaction(transaction);

                return $"RR encerrada com sucesso";
            }
            catch (Exception)
            {
                // The transaction is still null when a check fails before it begins, so there is
                // nothing to roll back. The bare throw keeps the original exception and its
                // status.
                if (transaction != null)
                    DbContext.RollbackTransaction(transaction);

                throw;
            }
        }

        /// <summary>
        /// Closes every RR of one order in a single transaction. The returned message lists the RR
        /// numbers sent to the cashier path and those only closed. Any failure rolls back all
        /// closings made earlier in the loop.
        /// </summary>
        public string FechamentoAgrupado(int empresa, int revenda, int nroOs)
        {
            DbTransaction transaction = null;
            
            var ordensEnviadasFrenteCaixa = new List<string>();
            var ordensEncerradas = new List<string>();
            
            // Remembers each (NroOs, NroSolicitacao) pair already handled in this run. Closing one
            // RR writes "AT" for all RRs of its group, so later rows of the same pair are skipped.
            var OssSSolFechadas = new List<ScaOsSolicitacaoFechada>();

            var retorno = "";

            try
            {
                // Gathers every missing-parameter message first and raises them together as
                // PreconditionFailed (412), so the caller sees all of them at once.
                var exceptionList = new ExceptionList();
                if (empresa == 0)
                {
                    exceptionList.AddMessage($"Empresa deve ser informada.");
                }

                if (revenda == 0)
                {
                    exceptionList.AddMessage($"Revenda deve ser informada.");
                }

                if (nroOs == 0)
                {
                    exceptionList.AddMessage($"Nro O.S. deve ser informado.");
                }

                exceptionList.RaiseBeltaroException(HttpStatusCode.PreconditionFailed);

                var filtro = new ScaDadosGarantiaFechamentoRequest
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    NroOs = nroOs,
                    NroRr = null,
                };

                var listaFechamento = scaDadosGarantiaFechamentoModulo.BuscaDadosGarantiaFechamento(filtro);
                // A null or empty lookup stops the run before any transaction is opened.
                if (listaFechamento == null || listaFechamento?.Count == 0)
                {
                    throw new BeltaroException($"Não foi possível localizar o(s) retorno(s) para a(s) RR(s) dessa O.S. {nroOs}", null, 412, "");
                }

                // One transaction spans every RR of the order, and every read and write in the
                // loop is passed this transaction.
                transaction = DbContext.BeginTrasaction();

                foreach (var fechamento in listaFechamento)
                {
                    var idGarantia = scaDadosGarantiaFechamentoModulo.RetornaIdDadosGarantia(fechamento.IdRetornoGarantia, transaction);
                    if (idGarantia == 0)
                    {
                        throw new BeltaroException($"Não foi possível localizar a RR com base no Id de Retorno {fechamento.IdRetornoGarantia}", null, 412, "");
                    }

                    var fechamentoOs = scaDadosGarantiaFechamentoModulo.RetornaDadosFechamentoOsRr(fechamento.IdRetornoGarantia, transaction);

                    // Checks whether this row's order and solicitation pair was already closed
                    // earlier in this loop.
                    var vlrOsEncotrado = OssSSolFechadas.Any(x => (x.NroOs == fechamentoOs.NroOs) && (x.NroSolicitacao == fechamentoOs.NroSolicitacao));

                    if (!vlrOsEncotrado)
                    {
                        // Passing false disables the already-finalized and single-open-RR checks.
                        // However, any RR in the group that has no return still aborts and rolls
                        // back the whole order.
                        var retornoVerificado = VerificaFechamentoRr(idGarantia, fechamento.IdRetornoGarantia, false, out int qtdeRrAberta, transaction);
                        if (!string.IsNullOrEmpty(retornoVerificado))
                        {
                            throw new BeltaroException(retornoVerificado, null, 412, "");
                        }

                        // When no RR of the group is open, the row is skipped silently and its
                        // pair is not recorded. Such rows add nothing to either message list.
                        if (qtdeRrAberta != 0)
                        {
                            if (fechamentoOs.ScaContratoManutencao.GetValueOrDefault('N') == 'S' && fechamentoOs.TipoServicoOs == 'C')
                            {
                                GravaFormaPagamentoPadraoGarantia(fechamentoOs, transaction);

                                processaFechamentoOsModulo.ProcessaFechamentoOS(fechamentoOs, false, transaction);

                                AtualizaSituacaoRRAtendidaOsSolicitacao(idGarantia, transaction);

                                // Only the NroRr of the row that triggered the closing is listed
                                // here, even though the status update may close several RRs of the
                                // group.
                                ordensEnviadasFrenteCaixa.Add(fechamento.NroRr);
                            }
                            else
                            {
                                AtualizaSituacaoRRAtendidaOsSolicitacao(idGarantia, transaction);

                                ordensEncerradas.Add(fechamento.NroRr);
                            }

                            // NroSolicitacao.Value throws when the solicitation number is null,
                            // and the whole run then rolls back.
                            OssSSolFechadas.Add(new ScaOsSolicitacaoFechada
                            {
                                NroOs = fechamentoOs.NroOs,
                                NroSolicitacao = fechamentoOs.NroSolicitacao.Value
                            });
                        }
                    }
                }

                // For example, one cashier RR "R1" and one closed RR "R2" give "RRs enviadas para
                // o Frente de caixa: R1. RRs encerradas: R2. Fechamento finalizado com sucesso."
                if (ordensEnviadasFrenteCaixa?.Count > 0)
                {
                    retorno = $"RRs enviadas para o Frente de caixa: {string.Join(", ", ordensEnviadasFrenteCaixa)}. ";
                }

                if (ordensEncerradas?.Count > 0)
                {
                    retorno += $"RRs encerradas: {string.Join(", ", ordensEncerradas)}. ";
                }

                if (!string.IsNullOrEmpty(retorno))
                {
                    retorno += "Fechamento finalizado com sucesso.";
                }
                else
                {
                    // If nothing was closed, the run throws and the catch below rolls back the
                    // empty transaction.
                    throw new BeltaroException("Todas as RRs dessa O.S. ja foram finalizadas.", null, 412, "");
                }


                // The commit happens only after the message is built, so every closing in the loop
                // becomes visible at once.
                DbContext.CommitTransaction(transaction);

                return retorno;
            }
            catch (Exception)
            {
                if (transaction != null)
                    DbContext.RollbackTransaction(transaction);
                
                throw;
            }
        }

        /// <summary>
        /// Records the default warranty payment for one order and solicitation. It first clears any
        /// payments already selected under the same service key, then looks up the configured
        /// non-negotiable condition. It lists the payment conditions, picks the matching one, and
        /// validates a payment for 100% of the order's total for that solicitation.
        /// </summary>
        private void GravaFormaPagamentoPadraoGarantia(ProcessaFechamentoOsRequest dadosFechamento, IDbTransaction transaction = null)
        {

            // The service key joins the type character and the solicitation number; type 'C' with
            // solicitation 3 gives "C3". A null solicitation leaves just "C".
            string TipoServicoOS = $"{dadosFechamento.TipoServicoOs}{dadosFechamento.NroSolicitacao}";

            // The double cast converts the interface parameter to the concrete DbTransaction type
            // the module expects. A null transaction passes through as null, and the callers here
            // always pass a DbTransaction.
            var ValorPagOsSelecionado = formasPagamentoModulo.ValorPagamentosSelecionadosOs(dadosFechamento.Empresa, dadosFechamento.Revenda, dadosFechamento.NroOs, TipoServicoOS, (DbTransaction)(object)transaction);
            if (ValorPagOsSelecionado > 0)
            {
               // Exclui os pagamentos já Selecionados da ORDEM DE SERVIÇO ao atualizar
                ofiFormaPagamentoOsModulo.DeleteOfiFormaPagamento(dadosFechamento.Empresa, dadosFechamento.Revenda, dadosFechamento.NroOs.ToString(), TipoServicoOS, "'G'", transaction);
            }

            // Busca configuração do Fechamento OS (Oficina
            var condicaoGarantia = ofiParametroModulo.RetornaCondicaoNaoNegociavel(dadosFechamento.Empresa, dadosFechamento.Revenda, transaction);

            var tipoTransacao = ofiParametroModulo.ObterTipoTransacaoParametros(dadosFechamento.Empresa, dadosFechamento.Revenda).TipoTransacaoGarantia;

            //Grava forma de pagamento como FATURAR com base na configuração do Fechamento OS

            var request = new DadosCondicoesPagamentoModel()
            {
                Empresa = dadosFechamento.Empresa,
                Revenda = dadosFechamento.Revenda,
                Usuario = Convert.ToInt32(ContextRequest.ContextUser()),
                Contato = dadosFechamento.Contato,
                NroOs = dadosFechamento.NroOs,
                Cliente = dadosFechamento.ClienteNf.Value,
                CodigoOrigem = 91,
                ConsiderarCustoFinanceiro = true,
                NumeroNotaFiscal = 0,
                PercentualDescontoGlobal = 0,
                SerieNotaFiscal = "0",
                SomaIcmsNormalEmNotaPecaImportada = true,
                TipoTransacao = tipoTransacao,
                ValorDescontoGlobal = 0,
                TipoServicoOS = TipoServicoOS,
                DescontarValorICMSDesoneradoNota = GerRevendaModulo.BuscaGerRevenda(dadosFechamento.Empresa, dadosFechamento.Revenda, "NAODESCONTAR_ICMSDESONERADO") == "S" ? 'N' : 'S',
                NroSolicitacao = dadosFechamento.NroSolicitacao,
                ScaContratoManutencao = dadosFechamento.ScaContratoManutencao,
            };

            // The request above inverts the dealer setting: a "NAODESCONTAR_ICMSDESONERADO" value
            // of "S" sets DescontarValorICMSDesoneradoNota to 'N', and any other value sets it to
            // 'S'. CodigoOrigem 91 and zero discounts are fixed for this path.
            var condicoes = formasPagamentoModulo.ListaCondicoesPagamento(request, (DbTransaction)(object)transaction);

            // The condition whose code equals the configured non-negotiable one is picked. Find
            // returns null when none matches, and that null is passed on as CondicaoSelecionada.
            var condicaoSelecionada = condicoes.ListaCondicaoPagamento.Find(condicao => condicao.Condicao == condicaoGarantia);

            var request2 = new ValorPagamentoRequest
            {
                Empresa = dadosFechamento.Empresa,
                Revenda = dadosFechamento.Revenda,
                Usuario = Convert.ToInt32(ContextRequest.ContextUser()),
                Contato = dadosFechamento.Contato,
                CodigoOrigem = 91,
                Cliente = dadosFechamento.ClienteNf.Value,
                ClienteEmissaoNf = dadosFechamento.ClienteNf,
                NotaDespesa = false,
                NroOs = dadosFechamento.NroOs,
                NumeroDeDias = 0,
                CondicaoSelecionada = condicaoSelecionada,
                Diferenca = 0,
                Percentual = 100,
                Valor = new OfiOrdemServicoModulo(DbContext).ValorTotalOSPorSolicitacao(dadosFechamento.Empresa, dadosFechamento.Revenda, dadosFechamento.NroOs, dadosFechamento.TipoServicoOs, dadosFechamento.NroSolicitacao.Value, transaction).ValorTotal,
                TipoOperacao = 'O',
                TipoServicoOS = TipoServicoOS,
                TipoTransacao = tipoTransacao,
                DataPagamento = DateTime.Now
            };

            // The amount is the order total for this type and solicitation, read within the same
            // transaction, at Percentual 100 and with no installment days.
            formasPagamentoModulo.ValidacaoCondicaoPagamento(request2, transaction);
        }
        
        /// <summary>
        /// Appends an "AT" status row for a single warranty id only. Reconsideracao uses it to
        /// close the source RR before creating its successor.
        /// </summary>
        private void AtualizaSituacaoRRAtendida(long idGarantia, IDbTransaction transaction = null)
        {
            //altera o status da RR para processado - ATENDIDA
            var dadosAtualizacao = new ScaDadosGarantiaAtualizacaoCodModel
            {
                IdGarantiaAtualiza = 0,
                IdGarantia = idGarantia,
                Sequencia = 0,
                CodSituacaoRr = "AT",
                DtaCadastro = DateTime.Now,
                UsuarioCadastro = Convert.ToInt32(ContextRequest.ContextUser())
            };
            scaDadosGarantiaAtualizacaoService.CriaRegistroScaDadosGarantiaAtualizacao(dadosAtualizacao, transaction);
        }

        /// <summary>
        /// Unlike AtualizaSituacaoRRAtendida, this writes "AT" for every row of the validation list
        /// that shares the warranty, using each row's own IdGarantia. Rows already at "AT" are
        /// skipped, so repeating the call adds no rows for them.
        /// </summary>
        private void AtualizaSituacaoRRAtendidaOsSolicitacao(long idGarantia, IDbTransaction transaction = null)
        {
            var listaValidacao = scaDadosGarantiaFechamentoModulo.ObterListaDadosGarantiaValidacao(idGarantia, transaction);

            foreach (var item in listaValidacao)
            {
                if (item.CodSituacaoRr != "AT")
                {
                    //altera o status da RR para processado - ATENDIDA
                    var dadosAtualizacao = new ScaDadosGarantiaAtualizacaoCodModel
                    {
                        IdGarantiaAtualiza = 0,
                        IdGarantia = item.IdGarantia,
                        Sequencia = 0,
                        CodSituacaoRr = "AT",
                        DtaCadastro = DateTime.Now,
                        UsuarioCadastro = Convert.ToInt32(ContextRequest.ContextUser())
                    };
                    scaDadosGarantiaAtualizacaoService.CriaRegistroScaDadosGarantiaAtualizacao(dadosAtualizacao, transaction);
                }
            }
        }

        /// <summary>
        /// Reopens the RR of an order and solicitation by appending a status row with its status
        /// from before closing. The RR is found by order and solicitation, and an id of 0 fails
        /// with 412. When no earlier status is recorded, "A" is written instead. The creation
        /// result string is returned unchanged.
        /// </summary>
        public string RegravaSituacaoRRAnterior(int empresa, int revenda, int nroOs, int nroSolicitacao, IDbTransaction transaction = null)
        {
            //Busca idgarantia pela os e solicitacao
            var idGarantia = scaDadosGarantiaService.ObterIdGarantiaPorOs(empresa, revenda, nroOs, nroSolicitacao, transaction);
            if (idGarantia == 0)
            {
                throw new BeltaroException($"Não foi possível localizar a RR para a O.S. {nroOs} e Solicitação {nroSolicitacao}", null, 412, "");
            }

            //busco codigo da situação anterior dessa rr no banco de dados
            var codSituacaoRr = scaDadosGarantiaAtualizacaoService.ObterCodSituacaoAnteriorFechamento(idGarantia, transaction);

            //regrava a situação anterior da RR
            var dadosAtualizacao = new ScaDadosGarantiaAtualizacaoCodModel
            {
                IdGarantiaAtualiza = 0,
                IdGarantia = idGarantia,
                Sequencia = 0,
                CodSituacaoRr = string.IsNullOrEmpty(codSituacaoRr) ? "A" : codSituacaoRr,
                DtaCadastro = DateTime.Now,
                UsuarioCadastro = Convert.ToInt32(ContextRequest.ContextUser())
            };
            return scaDadosGarantiaAtualizacaoService.CriaRegistroScaDadosGarantiaAtualizacao(dadosAtualizacao, transaction);
        }

        /// <summary>
        /// Creates a new RR that continues an open RR with the items marked 'R'. All checks run
        /// before the transaction. Inside it, the source RR is set to "AT" and the new RR is
        /// created with the old number kept as its origin. Its complaint, secondary complaint,
        /// selected items and factor rows are then copied to the new RR.
        /// </summary>
        public string Reconsideracao(ScaDadosGarantiaReconsideracaoRequest reconsideracaoRequest)
        {
            DbTransaction transaction = null;
            // A null item list, or one with no 'R' action, is rejected with 412 before any lookup.
            if (reconsideracaoRequest.ItensReconsideracao == null || reconsideracaoRequest.ItensReconsideracao.FindAll(x => x.Acao == 'R').Count == 0)
            {
                throw new BeltaroException("Não existem itens selecionados com R - Reconsideração.", null, 412, "");
            }

            var idGarantia = scaDadosGarantiaFechamentoModulo.RetornaIdDadosGarantia(reconsideracaoRequest.IdRetornoGarantia);
            if (idGarantia == 0)
            {
                throw new BeltaroException($"Não foi possível localizar a RR com base no Id de Retorno {reconsideracaoRequest.IdRetornoGarantia}", null, 412, "");
            }

            var rrAntiga = scaDadosGarantiaService.ObterRegistroScaDadosGarantia(new ScaDadosGarantiaBaseModel { IdGarantia = idGarantia });
            if (rrAntiga == null)
            {
                throw new BeltaroException($"Não foi possível localizar a RR com base no Id de Garantia {idGarantia}", null, 412, "");
            }

            // The transaction is still null here, so the current status is read outside any
            // transaction. An RR already at "AT" cannot be reconsidered.
            var codSituacaoRrAtual = scaDadosGarantiaAtualizacaoService.ObterCodSituacaoRrAtual(idGarantia, transaction);
            if (!string.IsNullOrEmpty(codSituacaoRrAtual) && codSituacaoRrAtual == "AT")
            {
                throw new BeltaroException("RR " + rrAntiga.NroRr + " já foi finalizada, não pode ser reconsiderada", null, 412, "");
            }

            try
            {
                // From here on, every write shares this transaction. The catch rolls it back and
                // rewraps any error with 412 and the source RR number.
                transaction = DbContext.BeginTrasaction();

                //altera o status da RR anterior para processado - ATENDIDA
                AtualizaSituacaoRRAtendida(idGarantia, transaction);

                //gravar registro da RR
                var novaRr = new ScaDadosGarantiaCodModel
                {
                    IdGarantia = 0,
                    Empresa = rrAntiga.Empresa,
                    Revenda = rrAntiga.Revenda,
                    NroOs = rrAntiga.NroOs,
                    NroRr = scaGeralService.IncrementaRrReconsideracao(rrAntiga.NroRr),
                    NroRrOrigem = rrAntiga.NroRr,
                    NroGarantia = rrAntiga.NroGarantia,
                    Desmembramento = rrAntiga.Desmembramento,
                    DtaOcorrencia = rrAntiga.DtaOcorrencia,
                    TelefoneCliente = rrAntiga.TelefoneCliente,
                    EnvioGarantiaFabrica = 'S',
                    Reconsideracao = 'S',
                    OrigemCriacao = rrAntiga.OrigemCriacao,
                    CodManutencao = rrAntiga.CodManutencao,
                    CodTipoGarantia = rrAntiga.CodTipoGarantia,
                    NroSolicitacao = rrAntiga.NroSolicitacao
                };

                // The new RR takes its number from IncrementaRrReconsideracao applied to the old
                // number, keeps the old number in NroRrOrigem, and is flagged Reconsideracao 'S'.
                // VerificaFechamentoRr uses that flag to block closing while this RR has no
                // return. A null result or an IdGarantia of 0 aborts the reconsideration.
                var garantia = scaDadosGarantiaService.CriaRegistroScaDadosGarantia(novaRr, transaction);

                if (garantia == null || garantia?.IdGarantia == 0)
                {
                    throw new BeltaroException($"Não foi possivel gravar a nova RR de reconsideração, com base na RR origem " + rrAntiga.NroRr, null, 500, "");
                }

                var retGarantRec = scaDadosGarantiaReclamacaoService.ObterRegistroScaDadosGarantiaReclamacao(
                    new ScaDadosGarantiaReclamacaoIdRequest
                    {
                        IdGarantia = idGarantia,
                        IdGarantiaReclama = 0
                    },
                    transaction);
                // When the source RR has no complaint row, no copy is made and the reconsideration
                // continues.
                if (retGarantRec != null)
                {
                    // ObterModelo copies the coded fields (an empty Dealerfras as 'N'); the copy
                    // becomes a new complaint row of the new RR.
                    var novoRetGarantRec = retGarantRec.ObterModelo();
                    novoRetGarantRec.IdGarantiaReclama = 0;
                    novoRetGarantRec.IdGarantia = garantia.IdGarantia;
                    scaDadosGarantiaReclamacaoService.CriaRegistroScaDadosGarantiaReclamacao(novoRetGarantRec, transaction);
                }

                var retGarantRec2 = scaDadosGarantiaReclamacao2Service.ObterRegistroScaDadosGarantiaReclamacao2(
                    new ScaDadosGarantiaReclamacao2IdRequest
                    {
                        IdGarantia = idGarantia,
                        IdGarantiaReclama2 = 0
                    },
                    transaction);
                if (retGarantRec2 != null)
                {
                    // Fields are copied one by one onto a new row of the new RR. Any field of the
                    // model not listed here keeps its default value.
                    var novoRetGarantRec2 = new ScaDadosGarantiaReclamacao2CodModel
                    {
                        IdGarantiaReclama2 = 0,
                        IdGarantia = garantia.IdGarantia,
                        AutorizaGoodwill = retGarantRec2.AutorizaGoodwill,
                        CodFalha = retGarantRec2.CodFalha,
                        CodGrupoDefeito = retGarantRec2.CodGrupoDefeito,
                        DtaInspEntrega = retGarantRec2.DtaInspEntrega,
                        DtaNf = retGarantRec2.DtaNf,
                        DtaReparoAnt = retGarantRec2.DtaReparoAnt,
                        Empresa = retGarantRec2.Empresa,
                        Exportacao = retGarantRec2.Exportacao,
                        ExtensaoGarantia = retGarantRec2.ExtensaoGarantia,
                        KmGuincho = retGarantRec2.KmGuincho,
                        KmPickup = retGarantRec2.KmPickup,
                        KmReparoAnt = retGarantRec2.KmReparoAnt,
                        Linha = retGarantRec2.Linha,
                        Marca = retGarantRec2.Marca,
                        Motor = retGarantRec2.Motor,
                        Nf1 = retGarantRec2.Nf1,
                        Nf2 = retGarantRec2.Nf2,
                        PecaCausadora = retGarantRec2.PecaCausadora,
                        PesoVeiculo = retGarantRec2.PesoVeiculo,
                    };
                    scaDadosGarantiaReclamacao2Service.CriaRegistroScaDadosGarantiaReclamacao2(novoRetGarantRec2, transaction);
                }

                var itensReconsiderados = false;
                // Only items marked 'R' are copied, and all others are ignored. Each item is
                // looked up in the source RR by Tipo and Item. A missing item throws, which rolls
                // back everything, including the new RR.
                foreach (var item in reconsideracaoRequest.ItensReconsideracao)
                {
                    if (item.Acao == 'R') // 'R' - Reconsideração 
                    {
                        var retGarantItens = scaDadosGarantiaProdutosService.ObterRegistroScaDadosGarantiaProdutosPorItem(idGarantia, item.Tipo, item.Item, transaction);
                        if (retGarantItens == null)
                        {
                            throw new BeltaroException("Não encontrou o Item " + item.Item + " na RR origem " + rrAntiga.NroRr, null, 412, "");
                        }
                        var novoRetGarantItem = new ScaDadosGarantiaProdutosModel
                        {
                            IdGarantiaProduto = 0,
                            IdGarantia = garantia.IdGarantia,
                            Sequencia = retGarantItens.Sequencia,
                            Empresa = retGarantItens.Empresa,
                            Item = retGarantItens.Item,
                            QtdOs = retGarantItens.QtdOs,
                            QtdRr = retGarantItens.QtdRr,
                            NroSolicitacao = retGarantItens.NroSolicitacao,
                            VlrUnitario = retGarantItens.VlrUnitario,
                            Tipo = retGarantItens.Tipo
                        };
                        scaDadosGarantiaProdutosService.CriaRegistroScaDadosGarantiaProdutos(novoRetGarantItem, transaction);
                        itensReconsiderados = true;
                    }
                }

                if (!itensReconsiderados)
                {
                    throw new BeltaroException("Não gravou itens reconsiderados da RR origem " + rrAntiga.NroRr, null, 412, "");
                }

                var retGarantProdFator = scaDadosGarantiaProdFatorService.ObterRegistroScaDadosGarantiaProdFatorIDGarantia(
                    new ScaDadosGarantiaProdFatorIdGarantiaModel
                    {
                        IdGarantia = idGarantia,
                    },
                    transaction);
                // Every factor row of the source RR is copied to the new RR with a fresh id. When
                // there are no factor rows, none are copied.
                foreach (var item in retGarantProdFator)
                {
                    var novoRetGarantProdFator = new ScaDadosGarantiaProdFatorModel
                    {
                        IdGarantiaProdFator = 0,
                        IdGarantia = garantia.IdGarantia,
                        PercentualPeca = item.PercentualPeca,
                        PercentualServico = item.PercentualServico,
                        ValorTotalPeca = item.ValorTotalPeca,
                        ValorTotalServico = item.ValorTotalServico,
                    };
                    scaDadosGarantiaProdFatorService.CriaRegistroScaDadosGarantiaProdFator(novoRetGarantProdFator, transaction);
                }

                // Committing here makes the status change of the source RR and all the copied rows
                // visible together.
                DbContext.CommitTransaction(transaction);

                return $"Itens reconsiderados da RR {rrAntiga.NroRr} foram gravado na RR {garantia.NroRr} com sucesso.";
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transaction);
                throw new BeltaroException("Erro ao realizar a reconsideração dos itens da RR " + rrAntiga.NroRr + ". " + ex.Message, "", null, 412, "");
            }
        }

        /// <summary>
        /// Scans the validation rows of a warranty in the order the module returns them. It counts
        /// open RRs and collects the RRs that lack a return into three lists. It then returns the
        /// first message that applies by priority, or an empty string when closing may proceed.
        /// </summary>
        private string VerificaFechamentoRr(long idGarantia, long idRetornoGarantia, bool fechamentoIndividual, out int qtdeRrAberta, IDbTransaction transaction = null)
        {
            var listaValidacao = scaDadosGarantiaFechamentoModulo.ObterListaDadosGarantiaValidacao(idGarantia, transaction);

            var retorno = "";

            // Holds the NroRr of the previous row, starting at "0". A non-reconsideration row
            // whose NroRrOrigem equals the previous row's number counts as a split. For example,
            // R1 followed by R1-1 with origin R1 and no return puts "R1-1" into
            // desmembramentoSemRetorno.
            var NroRrOrigem = "0";
            var reconsideracaoSemRetorno = "";
            var desmembramentoSemRetorno = "";
            var rrSemRetorno = "";

            bool rrJaFinalizada = false;
            qtdeRrAberta = 0;

            foreach (var item in listaValidacao)
            {
                // Rows with a null or empty status are not counted as open.
                if (!string.IsNullOrEmpty(item.CodSituacaoRr) && item.CodSituacaoRr != "AT")
                {
                    qtdeRrAberta = qtdeRrAberta + 1;
                }

                if (fechamentoIndividual)
                {
                    // In individual mode, finding the target return already at "AT" ends the scan
                    // early. The counts may then be partial, but the finalized message takes
                    // priority anyway.
                    if (item.IdRetornoGarantia == idRetornoGarantia && item.CodSituacaoRr == "AT")
                    {
                        rrJaFinalizada = true;
                        break;
                    }
                }

                if (item.Reconsideracao.GetValueOrDefault('N') == 'S')
                {
                    if (item.IdRetornoGarantia.GetValueOrDefault(0) == 0)
                    {
                        reconsideracaoSemRetorno += string.IsNullOrEmpty(reconsideracaoSemRetorno) ? item.NroRr : ", " + item.NroRr;
                    }
                }

                if (item.NroRrOrigem == NroRrOrigem)
                {
                    if (item.Reconsideracao.GetValueOrDefault('N') == 'N')
                    {
                        if (item.IdRetornoGarantia.GetValueOrDefault(0) == 0)
                        {
                            desmembramentoSemRetorno += string.IsNullOrEmpty(desmembramentoSemRetorno) ? item.NroRr : ", " + item.NroRr;
                        }
                    }
                }

                // Every row without a return is also added here, so a row can appear in two lists.
                // The priority chain below reports the more specific message.
                if (item.IdRetornoGarantia.GetValueOrDefault(0) == 0)
                {
                    rrSemRetorno += string.IsNullOrEmpty(rrSemRetorno) ? item.NroRr : ", " + item.NroRr;
                }

                // This is updated after each row's checks, so the split test always compares
                // against the row just before it.
                NroRrOrigem = item.NroRr;
            }

            // Priority order is: already finalized, reconsideration without return, split without
            // return, any RR without return, and finally more than one open RR.
            if (rrJaFinalizada)
            {
                retorno = $"RR já foi finalizada, não pode ser encerrada.";
            }
            else if (!string.IsNullOrEmpty(reconsideracaoSemRetorno))
            {
                retorno = $"RR(s) de Reconsideração " + reconsideracaoSemRetorno + " sem retorno, não pode ser encerrada.";
            }
            else if (!string.IsNullOrEmpty(desmembramentoSemRetorno))
            {
                retorno = $"RR(s) de Desmembramento " + desmembramentoSemRetorno + " sem retorno, não pode ser encerrada.";
            }
            else if (!string.IsNullOrEmpty(rrSemRetorno))
            {
                retorno = $"RR(s) " + rrSemRetorno + " sem retorno, não pode ser encerrada.";
            }
            else if (qtdeRrAberta > 1 & fechamentoIndividual)
            {
                // Only individual closing is refused when two or more RRs are open. For example,
                // two open rows in individual mode give this message, while grouped closing
                // accepts them.
                retorno = $"Existe mais de uma RR para a mesma solicitação, utiliza o Fechamento Agrupado.";
            }

            return retorno;
        }

        /// <summary>
        /// Builds the conference view for one return. The header comes from the module with its
        /// totals reset. The closing module is initialized with the header's clients and
        /// solicitation, its taxes are computed, and its part and service lists are read. Each line
        /// gets its approved unit value from the return items, and the line totals are summed into
        /// the header.
        /// </summary>
        public ScaDadosGarantiaFechamentoConferenciaResult RetornaDadosOsSolicitacaoConferencia(long idRetornoGarantia)
        {
            // An id of 0 is rejected before any lookup.
            if (idRetornoGarantia == 0)
            {
                throw new BeltaroException($"Id Retorno Garantia {idRetornoGarantia} não foi informado.", null, 412, "");
            }

            try
            {
                var cabec = scaDadosGarantiaFechamentoModulo.RetornaDadosOsSolicitacaoConferencia(idRetornoGarantia);
                if (cabec == null)
                {
                    throw new BeltaroException($"Não encontrou dados da O.S. e Solicitação, para o Id Retorno Garantia {idRetornoGarantia}.", null, 412, "");
                }

                // The totals are zeroed because the loops below add each line to them.
                cabec.VlrTotalPecas = 0;
                cabec.VlrTotalServicos = 0;
                cabec.VlrTotalGeral = 0;

                //inicializa dados da pagina e busca os itens
                processaFechamentoOsModulo.InicializaProcessaFechamentoOs(new ProcessaFechamentoOsRequest
                {
                    Empresa = cabec.Empresa,
                    Revenda = cabec.Revenda,
                    NroOs = cabec.NroOs,
                    Contato = cabec.Contato,
                    TipoServicoOs = cabec.TipoServicoOs[0],
                    Usuario = Convert.ToInt32(ContextRequest.ContextUser()),
                    ClienteNf = cabec.ClienteNfPecas,
                    ClienteNfSer = cabec.ClienteNfServico,
                    ClienteFaturamento = cabec.ClienteFaturamentoPecas,
                    ClienteFaturamentoServico = cabec.ClienteFaturamentoServico,
                    NroSolicitacao = cabec.NroSolicitacao,
                    ScaContratoManutencao = cabec.ScaContratoManutencao,
                });
                // The order is required: initialization must come before the tax calculation, and
                // both must come before the list reads, because the parameterless list methods
                // return the module's state. TipoServicoOs[0] takes the first character of the
                // header's service type.
                processaFechamentoOsModulo.CalculaImpostosFechamentoOs();

                var listaItens = new List<ScaDadosGarantiaFechamentoConferenciaItensResult>();

                foreach (var item in processaFechamentoOsModulo.RetornaListaPecasOs())
                {
                    // The approved value is looked up per part by its item code within this
                    // return, outside any transaction.
                    var vlrAprovado = scaRetornoGarantiaItensPecService.RetornaValorAprovadoScaRetornoGarantiaItensPec(new ScaRetornoGarantiaItensBuscaItemPecRequest
                    {
                        IdRetornoGarantia = idRetornoGarantia,
                        ItemScania = item.ItemEstoquePub
                    });

                    var itemPeca = new ScaDadosGarantiaFechamentoConferenciaItensResult
                    {
                        Item = item.ItemEstoquePub,
                        DescItem = item.DesItemEstoque,
                        VlrBaseUnitario = (double)item.ValUnitario,
                        Qtde = (double)item.Quantidade,
                        VlrAprovadoUnitario = vlrAprovado,
                        PercDesconto = (double)item.PerDesconto,
                        VlrDesconto = (double)item.ValDesconto,
                        PercIpi = (double)item.AliquotaIpi,
                        VlrIpi = (double)item.ValIpi,
                        VlrSubstituicao = (double)item.ValorIcmsRetido
                    };

                    // Positive quantities give quantity times unit price minus discount, rounded
                    // to 2 places; for example, 2 × 10.00 − 1.50 = 18.50.
                    if (item.Quantidade > 0)
                    {
                        itemPeca.VlrTotalItem = (double)(item.Quantidade * item.ValUnitario - item.ValDesconto).Arredonda(2);
                    }
                    else
                    {
                        // A negative quantity keeps the discount subtracted from the magnitude and
                        // flips the sign back; for example, −2 × 10.00 with a 1.50 discount gives
                        // −18.50. A zero quantity also lands here and yields the discount as a
                        // positive total; for example, a 1.50 discount gives 1.50.
                        itemPeca.VlrTotalItem = (double)((item.Quantidade * -1 * item.ValUnitario - item.ValDesconto) * -1).Arredonda(2);
                    }

                    // Lines are rounded one by one before they are added, and the running total is
                    // not rounded again.
                    cabec.VlrTotalPecas = cabec.VlrTotalPecas + itemPeca.VlrTotalItem;

                    listaItens.Add(itemPeca);

                }

                foreach (var item in processaFechamentoOsModulo.RetornaListaServicosOs())
                {
                    var vlrAprovado = scaRetornoGarantiaItensMoService.RetornaValorAprovadoScaRetornoGarantiaItensMo(new ScaRetornoGarantiaItensBuscaItemMoRequest
                    {
                        IdRetornoGarantia = idRetornoGarantia,
                        Maodeobra = item.Maodeobra
                    });

                    // Service lines carry no IPI or substitution values, and their total has no
                    // sign handling. For example, 1.5 × 100.00 − 10.00 = 140.00.
                    var itemMO = new ScaDadosGarantiaFechamentoConferenciaItensResult
                    {
                        Item = item.Maodeobra,
                        DescItem = item.Descricao,
                        VlrBaseUnitario = (double)item.ValServico,
                        Qtde = (double)item.Quantidade,
                        VlrAprovadoUnitario = vlrAprovado,
                        PercDesconto = (double)item.PerDesconto,
                        VlrDesconto = (double)item.ValDesconto,
                        PercIpi = 0,
                        VlrIpi = 0,
                        VlrSubstituicao = 0,
                        VlrTotalItem = (double)(item.Quantidade * item.ValServico - item.ValDesconto).Arredonda(2),
                    };
                    cabec.VlrTotalServicos = cabec.VlrTotalServicos + itemMO.VlrTotalItem;

                    listaItens.Add(itemMO);
                }

                // The list itself is never null here, so this fails only when the order has
                // neither parts nor services.
                if (listaItens == null || listaItens?.Count == 0)
                {
                    throw new BeltaroException($"Não encontrou Peças/Serviços para a O.S. {cabec.NroOs}.", null, 412, "");
                }

                // Soma total geral
                cabec.VlrTotalGeral = cabec.VlrTotalPecas + cabec.VlrTotalServicos;

                // A new list replaces any items the header already held.
                cabec.ListaItens = new List<ScaDadosGarantiaFechamentoConferenciaItensResult>();
                cabec.ListaItens.AddRange(listaItens);

                return cabec;
            }
            catch (Exception)
            {
                throw;
            }

        }

    }
}
