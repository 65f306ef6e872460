/*
 * Compares cost-account ledger entries and freight values with invoice data for one month, and
 * runs stock-balance adjustments for own and third-party stock. ComparaCtbNota sums ledger entries
 * per invoice and operation and reports groups whose net value disagrees with the invoice's
 * average cost. ComparaFrete fills per-day freight figures from two date-grouped queries.
 * GerarAcertaEstoque checks preconditions, calls the item-revenda adjustment for the whole stock
 * or one item, logs the run through GravaSisLogAcertaEstoque and turns the returned messages into
 * rows. GerarAcertaEstoqueTerceiros validates its input and passes the work to
 * AcertaEstoqueTerceiros.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public partial class ApuraQtdESaldosEstoqueModulo : BaseModulo
    {
        /// <summary>
        /// Returns one row per ledger group that has no invoice, and one row per invoice whose net
        /// ledger value differs from its inventory value. Groups whose invoice is not found, or
        /// whose transaction type is excluded, produce no row.
        /// </summary>
        public List<ComparaCtbModel> ComparaCtbNota(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            CtbLancamentoModulo lancamentoModulo = new CtbLancamentoModulo();
            List<ComparaCtbModel> lista = new List<ComparaCtbModel>();

            if (string.IsNullOrEmpty(request.ContaCusto))
                throw new BeltaroException("Para esta opção é necessário que seja informada a conta custo");

            // The period key is the decoded year followed by a two-digit month, so month 7 is
            // appended as "07" and month 11 as "11", then converted to an int for SomaLancamento.
            DateTimeExtensions.DecodeDate(request.AnoMes,out int temp, out int month, out int day);
            string anomes = temp.ToString();

            if (month < 10)
                anomes += $"0{month}";
            else
                anomes += $"{month}";

            var listaLancto = lancamentoModulo.SomaLancamento(request.Empresa, request.Revenda, anomes.ToInt(), request.ContaCusto);

            decimal debit = 0;
            decimal credit = 0;

            // The first entry seeds the current group's keys so that the first item does not close
            // an empty group. On an empty list a blank model is used, the loop below does nothing,
            // and an empty list is returned.
            var atual = listaLancto.FirstOrDefault() ?? new SomaLancamentoModel();

            var wDocumento = atual.Documento;
            var wOperacao = atual.Operacao;


            // Entries are grouped by consecutive runs of Documento and Operacao, so the list from
            // SomaLancamento must come ordered by those two fields. A pair that reappears later is
            // checked again as a separate group.
            // A null entry is appended to a non-empty list so that the last group is also closed.
            foreach (var itemCusto in listaLancto.Concat(listaLancto.Any() ? new SomaLancamentoModel[] { null } : Enumerable.Empty<SomaLancamentoModel>()))
            {
                // A change of Documento or Operacao, or the trailing null, closes the group
                // accumulated in debit and credit before the current item is counted.
                if (itemCusto == null || wDocumento != itemCusto.Documento || wOperacao != itemCusto.Operacao)
                {
                    string strSql;

                    // A group with no Documento is always reported as having no invoice, even when
                    // its net value is zero.
                    if (wDocumento == null )
                    {
                        lista.Add(new ComparaCtbModel
                        {
                            Documento = wDocumento,
                            Observacao =  "Lancto sem NF",
                            ValorContabilizado = Math.Abs(debit - credit)
                        });
                    }
                    else
                    {
                        // Looks up the invoice header with status 'F' for this document and
                        // operation, dated inside the month of AnoMes and having at least one item
                        // row in FAT_MOVIMENTO_ITEM.
                        strSql = @"select 
                                        TOT_CUSTO_MEDIO CustoMedio, 
                                        VAL_FRETE_PF ValFretePf, 
                                        VAL_ICMS_FRETE_PF ValIcmsFretePf, 
                                        TIPO_TRANSACAO TipoTransacao, 
                                        DTA_ENTRADA_SAIDA DtaEntradaSaida
                          from   FAT_MOVIMENTO_CAPA
                          where  EMPRESA = :Empresa
                           and    REVENDA = :Revenda
                           and    NUMERO_NOTA_FISCAL in 
                                  (select FMI.NUMERO_NOTA_FISCAL FROM FAT_MOVIMENTO_ITEM FMI 
                           where  FAT_MOVIMENTO_CAPA.EMPRESA = FMI.EMPRESA 
                           and    FAT_MOVIMENTO_CAPA.REVENDA = FMI.REVENDA 
                           and    FAT_MOVIMENTO_CAPA.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                           and    FAT_MOVIMENTO_CAPA.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                           and    FAT_MOVIMENTO_CAPA.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                           and    FAT_MOVIMENTO_CAPA.CONTADOR = FMI.CONTADOR 
                           and    FAT_MOVIMENTO_CAPA.EMPRESA = :Empresa
                           and    FAT_MOVIMENTO_CAPA.REVENDA = :Revenda
                           and    FAT_MOVIMENTO_CAPA.OPERACAO = :operacao)
                           and    DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFim
                           and    STATUS = 'F'
                           and    NUMERO_NOTA_FISCAL = :documento
                           and    OPERACAO = :operacao ";

                        var filter = new { Empresa = request.Empresa, Revenda = request.Revenda, operacao = wOperacao, dataInicio = request.AnoMes.PrimeiroDia().Date, dataFim = request.AnoMes.UltimoDia().Date, documento = wDocumento };

                        var capaDto = DbContext.Obter<MovimentoCustoModel>(strSql
                            ,filter
                            );

                        // A missing header adds no row. A header whose transaction type is
                        // contained in request.TipoTransacao is also skipped.
                        if (capaDto != null
                            && !(request.TipoTransacao.Contains(capaDto.TipoTransacao, StringComparison.CurrentCulture)))
                        {
                            decimal vtotNota;

                            vtotNota = (capaDto.CustoMedio.GetValueOrDefault(0));


                            // With the checkbox set, the PF freight and its ICMS are removed
                            // before comparing. Example: average cost 125, freight 3 and ICMS 2
                            // give 120, which matches debits 150 minus credits 30.
                            if (request.CkbDescFretePF == 'S')
                                vtotNota -= (capaDto.ValFretePf.GetValueOrDefault(0) + capaDto.ValIcmsFretePf.GetValueOrDefault(0));

                            // Only the absolute net value is compared, with 0.001 passed as the
                            // tolerance, so the sign of the ledger balance does not matter.
                            if(Math.Abs(debit - credit).CompareValue(vtotNota, 0.001) != 0)
                            {
                                // DiferenciaLiquida uses the full average cost, not the
                                // freight-adjusted value. In the example above, without the
                                // checkbox, 120 against 125 is reported with a difference of -5.
                                // FretePf is freight minus its ICMS.
                                lista.Add(new ComparaCtbModel
                                {
                                    Documento = wDocumento,
                                    TipoTran = capaDto.TipoTransacao,
                                    Data = capaDto.DtaEntradaSaida,
                                    Operacao = wOperacao,
                                    ValorContabilizado = Math.Abs(debit - credit),
                                    ValorInventario = (capaDto.CustoMedio.GetValueOrDefault(0)),
                                    DiferenciaLiquida =  Math.Abs(debit - credit)  - (capaDto.CustoMedio.GetValueOrDefault(0)),
                                    FretePf = (capaDto.ValFretePf.GetValueOrDefault(0) - capaDto.ValIcmsFretePf.GetValueOrDefault(0))
                                });
                            }
                        }
                    }

                    // The trailing null only closes the last group. Leaving here stops the code
                    // from reading Natureza on it.
                    if (itemCusto == null)
                        break;

                    // Starts the new group with zeroed totals. The current item is then added
                    // below.
                    wOperacao = itemCusto.Operacao;
                    wDocumento = itemCusto.Documento;
                    debit = 0;
                    credit = 0;
                }

                // Any Natureza other than 'D' is counted as a credit, and a null Valor counts as
                // zero.
                if (itemCusto.Natureza == 'D')
                    debit += itemCusto.Valor.GetValueOrDefault(0);
                else
                    credit += itemCusto.Valor.GetValueOrDefault(0);
            }

            return lista;
        }

        /// <summary>
        /// Builds 31 rows, one per day of the month of AnoMes, combining PF freight from entry
        /// invoices with totals of the freight invoices of the requested transaction types.
        /// </summary>
        public List<ComparaFreteModel> ComparaFrete(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            List<ComparaFreteModel> lista = new List<ComparaFreteModel>();
            if (string.IsNullOrEmpty(request.TranFretePF))
                throw new BeltaroException("Para esta opção é necessário que seja informada tipo de transação de notas de frete");

            // Sums PF freight and its ICMS per entry/exit date, over finished invoices that have
            // item rows, have positive PF freight and have a transaction type of kind 'E'.
            string sqlFrete = @"select sum(VAL_FRETE_PF) ValFretePf, 
                        sum(VAL_ICMS_FRETE_PF) ValIcmsFretePf, 
                        DTA_ENTRADA_SAIDA DtaEntradaSaida 
                 from   FAT_MOVIMENTO_CAPA,  
                        FAT_TIPO_TRANSACAO FTT 
                 where  EMPRESA = :Empresa
                 and    REVENDA = :Revenda
                 and    FAT_MOVIMENTO_CAPA.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO 
                 and    NUMERO_NOTA_FISCAL in 
                        (select FMI.NUMERO_NOTA_FISCAL FROM FAT_MOVIMENTO_ITEM FMI 
                 where  FAT_MOVIMENTO_CAPA.EMPRESA = FMI.EMPRESA 
                 and    FAT_MOVIMENTO_CAPA.REVENDA = FMI.REVENDA 
                 and    FAT_MOVIMENTO_CAPA.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                 and    FAT_MOVIMENTO_CAPA.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                 and    FAT_MOVIMENTO_CAPA.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                 and    FAT_MOVIMENTO_CAPA.CONTADOR = FMI.CONTADOR) 
                 and    DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFim
                 and    STATUS = 'F'
                 and    VAL_FRETE_PF > 0 
                 and    FTT.TIPO = 'E'
                 group  by DTA_ENTRADA_SAIDA ";

            var listaFretePF = DbContext.ObterLista<MovimentoFreteModel>(sqlFrete, new { Empresa = request.Empresa, Revenda = request.Revenda, dataInicio = request.AnoMes.PrimeiroDia().Date, dataFim = request.AnoMes.UltimoDia().Date });


            List<decimal> vtotFrete = new List<decimal>();
            List<decimal> vtotFretePF = new List<decimal>();

            List<decimal> vtotNota = new List<decimal>();
            List<decimal> vtotICMSFrete = new List<decimal>();

            // Slots 0 to 32 are created so that a day of month 1 to 31 can index the lists
            // directly. Days with no row stay at zero.
            for (int I = 0; I <= 32; I++)
            {
                vtotFrete.Add(0);
                vtotFretePF.Add(0);

                vtotNota.Add(0);
                vtotICMSFrete.Add(0);
            }

            // The query groups by date, so each row's values are assigned to its day rather than
            // added. vtotFretePF receives the ICMS on PF freight.
            foreach (var item in listaFretePF)
            {
                DateTimeExtensions.DecodeDate(item.DtaEntradaSaida, out int year, out int month, out int day);

                vtotFrete[day] = item.ValFretePf.GetValueOrDefault(0);
                vtotFretePF[day] = item.ValIcmsFretePf.GetValueOrDefault(0);
            }

            // Sums invoice totals and ICMS per date for finished invoices whose transaction type
            // is in the comma-separated TranFretePF list.
            sqlFrete = @"select sum(TOT_NOTA_FISCAL) TotNotaFiscal, 
                          sum(VAL_ICMS) ValIcms, 
                          DTA_ENTRADA_SAIDA DtaEntradaSaida
                     from  FAT_MOVIMENTO_CAPA  
                   where  EMPRESA = :Empresa
                     and  REVENDA = :Revenda
                     and  DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFim
                     and  STATUS = 'F' 
                     and  TIPO_TRANSACAO IN :ListaTipoTransacao ";

            // The origin filter is added only when OrigemFretePf is filled. Otherwise the null
            // ListaOrigemFrete parameter is not referenced by the SQL.
            if (!string.IsNullOrEmpty(request.OrigemFretePf))
            {
                sqlFrete += "and ORIGEM IN :ListaOrigemFrete ";
            }

            sqlFrete += " group  by DTA_ENTRADA_SAIDA ";


            var movFreteModelGlob = DbContext.ObterLista<MovimentoTotNotaFiscalModel>(sqlFrete, new { Empresa = request.Empresa, Revenda = request.Revenda, dataInicio = request.AnoMes.PrimeiroDia().Date, dataFim = request.AnoMes.UltimoDia().Date, ListaTipoTransacao = request.TranFretePF.Split(","), ListaOrigemFrete = request.OrigemFretePf?.Split(",") });

            foreach (var item in movFreteModelGlob)
            {
                DateTimeExtensions.DecodeDate(item.DtaEntradaSaida, out int year, out int month, out int day);

                vtotNota[day] = item.TotNotaFiscal.GetValueOrDefault(0);
                vtotICMSFrete[day] = item.ValIcms.GetValueOrDefault(0);
            }

            // Per day, CustoInventario is PF freight minus its ICMS, IcmsFrete is the
            // freight-invoice total minus its ICMS, and CustoContabil is the first minus the
            // second. Example: 100, 12, 90 and 10 give 88, 80 and 8.
            for (int J = 1; J <= 31; J++)
            {
                lista.Add(new ComparaFreteModel
                {
                    Dia = J,
                    FreteEnt = vtotFrete[J],
                    IcmsFrete = (vtotNota[J] - vtotICMSFrete[J]),
                    CustoInventario = (vtotFrete[J] - vtotFretePF[J]),
                    FreteDespesa = vtotNota[J],
                    CustoContabil = (vtotFrete[J] - vtotFretePF[J]) - (vtotNota[J] - vtotICMSFrete[J])
                });

                vtotFrete[32] = vtotFrete[32] + vtotFrete[J];
                vtotNota[32] = vtotNota[32] + vtotNota[J];

                vtotFretePF[32] = vtotFretePF[32] + vtotFretePF[J];
                vtotICMSFrete[32] = vtotICMSFrete[32] + vtotICMSFrete[J];
            }

            return lista;
        }

        /// <summary>
        /// Runs the stock adjustment for all items or for the one given by CodigoItem, logs the
        /// run, and returns the messages produced by the adjustment as rows.
        /// </summary>
        public List<LogAcertaEstoqueModel> GerarAcertaEstoque(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            List<LogAcertaEstoqueModel> lista = new List<LogAcertaEstoqueModel>();
            PecParametroModulo parametroModulo = new PecParametroModulo();
            PecItemRevendaModulo itemRevendaModulo = new PecItemRevendaModulo();
            PecItemEstoqueModulo itemEstoqueModulo = new PecItemEstoqueModulo();

            // A missing closing date becomes the default DateTime through GetValueOrDefault before
            // it is decoded and compared.
            var dataEncerramento = parametroModulo.ObterDataEncerramento(request.Empresa, request.Revenda);

            DateTimeExtensions.DecodeDate(dataEncerramento.GetValueOrDefault(), out int iniDay, out int iniMonth, out int iniYear);
            DateTimeExtensions.DecodeDate(DateTime.Now, out int actDay, out int actMonth, out int actYear);

            // Compares values built from the decoded closing date and the current date. When the
            // closing one is earlier, the user is sent to the classification routine named in the
            // message.
            if(new DateTimeBeltaro(1,iniMonth, iniDay).ToDateTime() < new DateTimeBeltaro(1,actMonth, actDay).ToDateTime())
            {
                throw new BeltaroException(@"Para executar este procedimento é necessário realizar a Classificação por Frequência e Valor para o mês atual. \r\n
               Menu: 'Peças > Gerenciamento de Estoque > Planejamento > Classificação por Frequencia e Valor (82510)'.");
            }

            // A single-item run needs an item code. A full run ignores CodigoItem.
            if (request.CkbExecutarTodoEstoque != 'S' && string.IsNullOrEmpty(request.CodigoItem))
            { 
                throw new BeltaroException("Código do item não informado.");
            }

            AcertaEstoqueResponse retorno = new AcertaEstoqueResponse();

            // Both branches pass AnoMes as the start and end text, with the same flags. The
            // single-item branch also passes each item found.
            if (request.CkbExecutarTodoEstoque == 'S')
            {
                retorno = itemRevendaModulo.AcertaEstoque(request.Empresa, request.Revenda, request.Usuario,
                            request.AnoMes.ToString(), request.AnoMes.ToString(),
                            true, true, true, true,
                            request.TipoTransacao,false,request.CkbSaldosVendaFutura == 'S',
                            request.CkbSaldosEntregaFutura == 'S', request.CkbSaldosEstoqueArmazem == 'S');
            }
            else
            {
                // Resolves the typed code to an item; a code with no match stops the run before
                // anything is adjusted.
                var verificaItem = itemEstoqueModulo.RetornaItemEstoque(request.Empresa, request.CodigoItem);

                if (!verificaItem.HasValue)
                {
                    throw new BeltaroException("Item informado não existe!");
                }

                var listaItens = itemRevendaModulo.RetornaListaItemEstoque(request.Empresa, request.Revenda, verificaItem.Value);

                // Each call replaces retorno, so only the messages of the last item's call are
                // turned into rows. An empty item list leaves the new, empty response.
                foreach (var item in listaItens)
                {
                    retorno = itemRevendaModulo.AcertaEstoque(request.Empresa, request.Revenda, request.Usuario,
                           request.AnoMes.ToString(), request.AnoMes.ToString(),
                           true, true, true, true,
                           request.TipoTransacao,false, request.CkbSaldosVendaFutura == 'S',
                           request.CkbSaldosEntregaFutura == 'S', request.CkbSaldosEstoqueArmazem == 'S', item);
                }
            }
            
            // The log entry is written only after the adjustment calls return without throwing.
            GravaSisLogAcertaEstoque(request);
            // A null response or message list yields an empty result.
            if (retorno != null && retorno.mensagemRetorno != null)
            {
                foreach (var item in retorno.mensagemRetorno)
                {
                    lista.Add(new LogAcertaEstoqueModel() { ItemEstoque = item.itemEstoque.ToInt(), ItemEstoquePub = item.itemEstoquePub, Observacao = item.observacao });
                }
            }

          

            return lista;
        }

        /// <summary>
        /// Writes an information-level system log entry under the stock adjustment process,
        /// recording the month and each option chosen.
        /// </summary>
        public void GravaSisLogAcertaEstoque(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            int wOperacao = 1;
            // The numbered parts match the options in order: full stock, item code, future
            // delivery, warehouse stock and future sale balances.
            string wDescricao = "Usuário executou o processo [6 - Atualizar Saldos (582)] com a seguinte parametrização. ";

            wDescricao += "A partir de: " + request.AnoMes.ToString("MM/yyyy");
            wDescricao += "1 - " + (request.CkbExecutarTodoEstoque == 'S' ? "Marcado; " : "Desmarcado; ");
            wDescricao += "2 - " + request.CodigoItem + "; ";
            wDescricao += "3 - " + (request.CkbSaldosEntregaFutura == 'S' ? "Marcado; " : "Desmarcado; ");
            wDescricao += "4 - " + (request.CkbSaldosEstoqueArmazem == 'S' ? "Marcado; " : "Desmarcado; ");
            wDescricao += "5 - " + (request.CkbSaldosVendaFutura == 'S' ? "Marcado; " : "Desmarcado; ");



            SisLogSingleton.GravarLogAsync(new SisLogBaseModel
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Usuario = request.Usuario,
                Descricao = wDescricao,
                Operacao = wOperacao,
                Processo = EnumListaProcessos.j_AcertaEstoque
            }, EnumListaSeveridades.i_Information);
        }

        /// <summary>
        /// Validates the third-party options and runs AcertaEstoqueTerceiros either for the whole
        /// stock, with 0 as the item, or for the item found from the manufacturer code.
        /// </summary>
        public List<LogAcertaEstoqueTerceirosModel> GerarAcertaEstoqueTerceiros(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            PecItemEstoqueModulo itemEstoqueModulo = new PecItemEstoqueModulo();
            PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();

            // A partial run needs a manufacturer code, so past this check and the full-stock
            // return the code is always filled.
            if (request.CkbExecutarTodoEstoqueTerceiros != 'S' && string.IsNullOrEmpty(request.CodigoFabricanteTerceiros))
            {
                throw new BeltaroException("Código do item não informado.");
            }

            if (request.CkbExecutarTodoEstoqueTerceiros == 'S')
            {
                return AcertaEstoqueTerceiros(request.Empresa, request.Revenda, request.AnoMes, 0);
            }

            int? itemEstoqueProp = null;

            if (!string.IsNullOrEmpty(request.CodigoFabricanteTerceiros))
            {
                // The code is resolved to an own-stock item first; a code with no match throws
                // before any adjustment.
                itemEstoqueProp = itemEstoqueModulo.RetornaItemEstoque(request.Empresa, request.CodigoFabricanteTerceiros);

                if (!itemEstoqueProp.HasValue)
                {
                    throw new BeltaroException("Item informado não existe!");
                }
            }

            // The own-stock item is mapped to the revenda item, which is then passed to the
            // adjustment.
            var item = pecItemRevendaModulo.RetornaItemEstoque(request.Empresa, request.Revenda, itemEstoqueProp ?? null);

            return AcertaEstoqueTerceiros(request.Empresa, request.Revenda, request.AnoMes, item);
        }
    }
}
