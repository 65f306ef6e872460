/*
 * Audits parts stock for one company and revenda over a chosen month. RecalculaPisCofins only
 * checks that two recalculation flags are set together. ExecutarApuraQtdESaldosEstoque checks the
 * function permission and the period, then runs one routine selected by OpcoesExecucao. Two of
 * those routines rebuild a month's stock the same way: opening balance plus the summed movements
 * of finalized invoices. EstoqueDivergentes uses that rebuild to list items whose figures differ
 * from the registered ones, and GeraEstoqueDiario lays it out day by day. After any option,
 * revendas whose UF is "TO" and that are in homologation also get the pending Requisito XXVI
 * warning from VerificaRegPAFPendentes.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Módulo ApuraQtdESaldosEstoque
    /// </summary>
    public partial class ApuraQtdESaldosEstoqueModulo : BaseModulo
    {
        #region RecalculaPisCofins

        /// <summary>
        /// Recalcula os PIS E COFINS
        /// </summary>
        /// <param name="request"></param>
        public void RecalculaPisCofins(RecalculaPisCofinsRequest request)
        {
            // Throws when service-note recalculation is Sim but average-cost recalculation is not.
            // Together with the mirrored check below, the request passes only when both flags are
            // Sim or neither is.
            if (request.RecalculaNotasServico == (char)BeltaroSimNao.Sim && request.RecalculaCustoMedio != (char)BeltaroSimNao.Sim)
            {
                throw new BeltaroException(@"Em concessionárias que utilizam NFs conjugas de peças e serviços, 
                                         as opções [Recalcula PIS COFINS das N.F´s de Serviço da Oficina] e 
                                         [Recalcular qtde. Contábil, Custo Médio e PIS COFINS das notas de Peças] 
                                         devem sempre serem marcadas em conjunto.");
            }

            // Mirror of the previous check for the opposite combination, so a request with only
            // one of the two options set is rejected either way.
            if (request.RecalculaCustoMedio == (char)BeltaroSimNao.Sim && request.RecalculaNotasServico != (char)BeltaroSimNao.Sim)
            {
                throw new BeltaroException(@"Em concessionárias que utilizam NFs conjugas de peças e serviços, 
                                         as opções [Recalcula PIS COFINS das N.F´s de Serviço da Oficina] e 
                                         [Recalcular qtde. Contábil, Custo Médio e PIS COFINS das notas de Peças] 
                                         devem sempre serem marcadas em conjunto.");
            }
        }

        #endregion

        #region Apura Qtd E Saldos de Estoque

        /// <summary>
        /// Executar Apura Qtd E Saldos de Estoque
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public ExecutarApuraQtdESaldosEstoqueResult ExecutarApuraQtdESaldosEstoque(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            // Only the property matching the chosen option is filled below; the other result
            // properties keep their defaults.
            var retorno = new ExecutarApuraQtdESaldosEstoqueResult();
            // Kept in a variable because it is used twice: by VerificaAlteraAcertaEstoque before
            // the dispatch and by AlteraAcertaEstoque after it.
            var gerUsuarioRevendaModulo = new GerSessaoUsuarioModulo();
            var gerRevendaModulo = new GerRevendaModulo();

            // Function 582 gates only options 5, 6 and 7. A user without it can still run options
            // 1 to 4, so the missing permission throws only inside that range.
            bool temPermissao = new FuncoesGerais().PermissaoFuncao(usuario: request.Usuario, funcao: 582, transaction: null);
            if (!temPermissao)
            {
                if (request.OpcoesExecucao == 5 || request.OpcoesExecucao == 6 || request.OpcoesExecucao == 7)
                {
                    throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\nFunção [{0}].", 582));
                }
            }

            // For options 5 and 6, the requested month must not fall before the processing month.
            // Both dates are reduced to their first day, so only year and month count. For
            // example, an AnoMes in March against a processing date in mid-April is rejected,
            // while any April day passes. With no processing date the check is skipped.
            if (request.OpcoesExecucao == 5 || request.OpcoesExecucao == 6)
            {
                var mesVigente = new FatMovimentoCapaModulo().RetornaDtaProcessamento(request.Empresa, request.Revenda);
                if (mesVigente != null) 
                {
                    if (DateTimeExtensions.PrimeiroDia(request.AnoMes) < DateTimeExtensions.PrimeiroDia(mesVigente.Value))
                    {
                        throw new BeltaroException("Não é possível atualizar os saldos de data anterior a implantação do sistema! Operação será cancelada.");
                    }
                }                
            }

            ///Verifica se alterou permissão
            VerificaAlteraAcertaEstoque(request, gerUsuarioRevendaModulo);

            #region Execuções

            //action = OpcoesExecucao
            switch (request.OpcoesExecucao)
            {
                // Exactly one routine runs, and its output goes to the matching result property. A
                // value outside 1 to 7 runs nothing, yet the method still reports success.
                case 1:
                    retorno.ResultEstoqueDivergente = EstoqueDivergentes(request);
                    break;
                case 2:
                    retorno.ResultEstoqueDiario = GeraEstoqueDiario(request);
                    break;
                case 3:
                    retorno.ResultComparaCtbNota = ComparaCtbNota(request);
                    break;
                case 4:
                    retorno.ResultComparaFrete = ComparaFrete(request);
                    break;
                case 5:
                    retorno.ResultGerarAcertaPisCofins = GerarAcertaPisCofins(request);
                    break;
                case 6:
                    retorno.ResultGerarAcertaEstoque = GerarAcertaEstoque(request);
                    break;
                case 7:
                    retorno.ResultGerarAcertaEstoqueTerceiros = GerarAcertaEstoqueTerceiros(request);
                    break;
            }

            #endregion

            ///Reabate alteração de permissão apenas se for executado 
            ///"Gerar Acerto Estoque" OU "Gerar Acerto Estoque Terceiros"
            if ((request.OpcoesExecucao == 6 && request.CkbExecutarTodoEstoque == (char)BeltaroSimNao.Sim) || (request.OpcoesExecucao == 7 && request.CkbExecutarTodoEstoqueTerceiros == (char)BeltaroSimNao.Sim))
            {
                // Runs only after a whole-stock run of option 6 or 7. It passes null together with
                // the active session id, using 0 when IdSessaoAtiva is null.
                gerUsuarioRevendaModulo.AlteraAcertaEstoque(null, request.IdSessaoAtiva ?? 0);
            }

            // This check runs after every option, but only when the UF is "TO" and Homologacao
            // returns true.
            if (gerRevendaModulo.ObterUf(request.Empresa, request.Revenda) == "TO")
            {
                if (gerRevendaModulo.Homologacao(request.Empresa, request.Revenda))
                {
                    //Ela tem que funcionar em todas as opcoes de execucao
                    var verificaRegPAFPendentesResult = VerificaRegPAFPendentes(request.Empresa, request.Revenda, request.Usuario, false);

                    if (verificaRegPAFPendentesResult != null)
                    {
                        // ToastAviso may still be null here. C# concatenation treats null as
                        // empty, so the warning then starts with the line break.
                        retorno.ToastAviso = retorno.ToastAviso + "\r\n " + verificaRegPAFPendentesResult.Mensagem;
                    }
                }
            }

            // Every path that reaches this point sets the success toast, alongside any warning
            // added above.
            retorno.ToastSucesso = "Ação realizada com sucesso!";
            return retorno;
        }

        /// <summary>
        ///  VS-38 Adaptação ao Requisito XXVI - Verificar dados no arquivo binário nuare para verificação de arquivos (Peças e Veículos)
        /// Verificar se existe arquivamento pendente de arquivos do Requisito XXVI
        /// </summary>
        public VerificaRegPAFPendentesResult VerificaRegPAFPendentes(int empresa, int revenda, int usuario, bool transmiteArq)
        {
            VerificaRegPAFPendentesResult result = new VerificaRegPAFPendentesResult();
            var fatImpFiscalReducaoZModulo = new FatImpFiscalReducaoZModulo();
            var usuarioRevenda = new GerUsuarioRevendaModulo();
            // The user's caixa supplies the printer. When BuscaCaixa returns null, the
            // null-conditional passes a null printer to ConsultaListaPaf.
            var dadosCaixa = usuarioRevenda.BuscaCaixa(empresa, revenda, usuario);
            var dataSistema = DateTime.Now.Date;

            // Reductions are looked up from a fixed start date onward. An empty list is the only
            // case that returns null, and the caller treats null as nothing to warn about.
            var listaReducoes = fatImpFiscalReducaoZModulo.ConsultaListaPaf(empresa, revenda, new DateTimeBeltaro(dia: 1, mes: 6, ano: 2020, horas: 0, minutos: 0, segundos: 0).ToDateTime(), dadosCaixa?.Impressora);
            if (listaReducoes.Count == 0)
            {
                return null;
            }

            var mensagemAuxiliar = "";

            foreach (var item in listaReducoes)
            {
                // ToOADate turns both dates into day counts, so the difference is the reduction's
                // age in days. One dated 25 days before today gives 25 and qualifies; one from 19
                // days back does not.
                if (dataSistema.ToOADate() - item.DtaReducao.ToOADate() >= 20)
                {
                    string motivoStatusReducao = "";
                    // A missing status means the reduction was never sent. Statuses 2 and 3 get
                    // their own text, and any other status leaves the reason empty.
                    if (!item.StatusEnvioArqRedz.HasValue)
                    {
                        motivoStatusReducao = " Redução Z nunca enviada";
                    }
                    else if (item.StatusEnvioArqRedz == 2)
                    {
                        motivoStatusReducao = " Status da Redução Z = 2: Erro no envio";
                    }
                    else if (item.StatusEnvioArqRedz == 3)
                    {
                        motivoStatusReducao = " Status da Redução Z =  3: Cancelada";
                    }

                    mensagemAuxiliar += $"Red.Z = {item.DtaReducao} {motivoStatusReducao} Impressora = {item.Impressora} \r\n";
                }
            }

            // Result is true whenever the list had at least one reduction, and the message depends
            // only on transmiteArq.
            result.Result = true;

            var mensagemGeral = "";
            // transmiteArq only chooses the wording: the operator is told either to transmit the
            // files or to generate the remessa from the fiscal menu.
            if (transmiteArq == true)
            {
                mensagemGeral = "HÁ ARQUIVOS REQUISITO XXVI PENDENTES DE TRANSMISSÃO AO FISCO. \r\nO CONTRIBUINTE PODE TRANSMITIR OS ARQUIVOS PELO MENU FISCAL POR MEIO \r\nDO COMANDO 'TRANSMITIR ARQUIVOS REQUISITO XXVI' ";
            }
            else
            {
                mensagemGeral = "HÁ ARQUIVOS REQUISITO XXVI PENDENTES DE TRANSMISSÃO AO FISCO. \r\nO CONTRIBUINTE PODE GERAR A REMESSA ATRAVÉS MENU FISCAL POR MEIO \r\nDO COMANDO 'TRANSMITIR ARQUIVOS REQUISITO XXVI' ";
            }

            result.Mensagem = mensagemGeral;

            return result;
        }

        /// <summary>
        /// Estoque Divergentes
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public List<EstoqueDivergemteModel> EstoqueDivergentes(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            var itensRevendaModulo = new PecItemRevendaModulo();
            var estoqueInicialModulo = new PecEstoqueInicialModulo();

            var listaRetorno = new List<EstoqueDivergemteModel>();
            int ano, mes, dia;
            // Only the year and month of AnoMes matter. The day is forced to 1, so dataInicio is
            // the month's first day and dataFim its last day at midnight.
            DateTimeExtensions.DecodeDate(request.AnoMes, out ano, out mes, out dia);
            dia = 1;
            var dataInicio = new DateTimeBeltaro(dia, mes, ano, 0, 0, 0).ToDateTime();//primeiro dia do mês 
            var dataFim = DateTimeExtensions.UltimoDia(dataInicio).Date;//último dia do mês
            // The first day of the next month supplies ano1 and mes1. That month's opening stock
            // serves as this month's closing figure when Comparacao is not 0, and December rolls
            // into January of the following year.
            var dataFimEstoque = dataInicio.AddMonths(1);

            var mes1 = dataFimEstoque.Month;
            var ano1 = dataFimEstoque.Year;
            var pecItemEstoqueModulo = new PecItemEstoqueModulo();

            int? itemEstoque = null;
            // An item code limits the audit to that item, and an unknown code stops the run.
            // Without a code, itemEstoque stays null when passed to ObterListaItemEstoque.
            if (!string.IsNullOrEmpty(request.CodigoItem))
            {
                itemEstoque = pecItemEstoqueModulo.RetornaItemEstoque(request.Empresa, request.CodigoItem, null);
                if (itemEstoque == null)
                {
                    throw new BeltaroException("Item informado não existe!");
                }
            }

            //Obtém a lista de itens que precisam ter o saldo recalculado
            var listaItens = ObterListaItemEstoque(request, itensRevendaModulo, itemEstoque);
            foreach (var itemEstoqueId in listaItens)
            {
                //Obtém informações do estoque inicial
                var estoqueInicial = estoqueInicialModulo.ConsultaValorEQtdEstoque(request.Empresa, request.Revenda, itemEstoqueId, ano, mes);
                // An item with no opening record starts at zero quantity and zero value.
                decimal valEstoque = 0M;
                double qtdCalculada = 0;

                if (estoqueInicial != null)
                {
                    valEstoque = estoqueInicial.ValEstoque;
                    qtdCalculada = Convert.ToDouble(estoqueInicial.QtdContabil);
                }

                //Obtém a lista de movimentação do item de estoque, também desconsidera Acerto de Estoque!!
                var sbMovimentoitem = "select sum(FMI.QUANTIDADE) Quantidade,      \n" +
                                      "       sum(FMI.VAL_CUSTO_MEDIO) ValCustoMedio, \n" +
                                      "       DTA_ENTRADA_SAIDA DtaEntradaSaida,   \n" +
                                      "       TT.TIPO Tipo              \n" +
                                      "from   FAT_MOVIMENTO_ITEM FMI, \n" +
                                      "       FAT_MOVIMENTO_CAPA FMC, \n" +
                                      "       FAT_TIPO_TRANSACAO TT     \n" +
                                      "where  FMC.EMPRESA = FMI.EMPRESA \n" +
                                      "and    FMC.REVENDA = FMI.REVENDA \n" +
                                      "and    FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO \n" +
                                      "and    FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL \n" +
                                      "and    FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL \n" +
                                      "and    FMC.CONTADOR = FMI.CONTADOR \n" +
                                      "and    FMI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO ";

                // TipoTransacao is a comma-separated list of transaction codes to exclude, split
                // into an array for the NOT IN parameter. When it is empty the clause is left out,
                // so the null ListaTransacao is never referenced.
                if (!string.IsNullOrEmpty(request.TipoTransacao))
                {
                    sbMovimentoitem += " and FMI.TIPO_TRANSACAO NOT IN :ListaTransacao ";
                }

                sbMovimentoitem +=
                        "  and    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFim\n" +
                        "       and    FMI.ITEM_ESTOQUE = :item\n" +
                        "       and    FMC.STATUS = 'F'\n" +
                        "       and    FMC.EMPRESA = :Empresa\n" +
                        "       and    FMC.REVENDA = :Revenda\n" +
                        "       group by DTA_ENTRADA_SAIDA, TT.TIPO ";

                // Each returned row is the sum for one movement date and transaction kind, taken
                // from finalized notes (STATUS 'F') of this item within the month.
                var listaMovimentoItem = this.DbContext.ObterLista<MovimentacaoItemModel>(sqlCommand: sbMovimentoitem,
                                                                                          parameters: new
                                                                                          {
                                                                                              Empresa = request.Empresa,
                                                                                              Revenda = request.Revenda,
                                                                                              item = itemEstoqueId,
                                                                                              dataInicio = dataInicio,
                                                                                              dataFim = dataFim,
                                                                                              ListaTransacao = request.TipoTransacao?.Split(",")
                                                                                          });


                //Se não movimentou no mês sai fora
                if (listaMovimentoItem.Count == 0 && qtdCalculada < 0)
                {
                    // An item with no movement in the month but a negative opening quantity is
                    // reported. It still goes through the checks below, so it can be listed again.
                    string itemEstoquePub = pecItemEstoqueModulo.ObtemItemEstoquePub(request.Empresa, itemEstoqueId);
                    listaRetorno.Add(new EstoqueDivergemteModel() { ItemEstoque = itemEstoqueId, ItemEstoquePub = itemEstoquePub, Observacao = "Item sem Movimentação com estoque negativo." });
                }
                // antigoItemEstoque takes the item id after the first negative flag, so each item
                // gets at most one "negative by movement" entry.
                int antigoItemEstoque = 0;
                foreach (var movimentoItemModel in listaMovimentoItem)
                {
                    // Entries add the stored day sums and exits subtract them.
                    // Only non-'E' rows can trigger the negative-stock flag.
                    if (movimentoItemModel.Tipo == 'E')
                    {
                        qtdCalculada += (double)movimentoItemModel.Quantidade.GetValueOrDefault(0);
                        valEstoque += movimentoItemModel.ValCustoMedio.GetValueOrDefault(0);
                    }
                    else
                    {
                        qtdCalculada -= (double)movimentoItemModel.Quantidade.GetValueOrDefault(0);
                        valEstoque -= movimentoItemModel.ValCustoMedio.GetValueOrDefault(0);

                        // The balance is tested after each exit row. A dip below zero is therefore
                        // flagged even when a later entry brings the balance back up.
                        if (qtdCalculada < 0 && antigoItemEstoque < 1)
                        {
                            antigoItemEstoque = itemEstoqueId;

                            string itemEstoquePub = pecItemEstoqueModulo.ObtemItemEstoquePub(request.Empresa, itemEstoqueId);

                            listaRetorno.Add(new EstoqueDivergemteModel() { ItemEstoque = itemEstoqueId, ItemEstoquePub = itemEstoquePub, Observacao = "Movimentação ocasiona estoque negativo." });
                        }
                    }
                }

                //Desconsidera a diferença se o saldo for igual a 0.00001 -- deixar para o acerto de estoque
                if (qtdCalculada < 0.1)
                {
                    // Any quantity below 0.1, negatives included, counts as empty stock. A value
                    // more than 0.001 away from zero is then recorded, merged into the item's
                    // earlier entry if one exists. Both balances are zeroed before the comparison;
                    // for example, quantity 0.05 worth 3.20 reports 3.20 and then compares as 0
                    // and 0.
                    if (CNPUtils.CompareValue(valEstoque, 0, 0.001) != 0)
                    {
                        var existeItemListaRetorno = listaRetorno.Find(x => x.ItemEstoque == itemEstoqueId);
                        if (existeItemListaRetorno != null)
                        {
                            existeItemListaRetorno.ItemEstoquePub = pecItemEstoqueModulo.ObtemItemEstoquePub(request.Empresa, itemEstoqueId);
                            existeItemListaRetorno.ValorCalculado = valEstoque;
                        }
                        else
                        {
                            // Siginifica que o modulo de peças calculou um saldo de estoque negativo!                                
                            listaRetorno.Add(new EstoqueDivergemteModel()
                            {
                                ItemEstoque = itemEstoqueId,
                                ItemEstoquePub = pecItemEstoqueModulo.ObtemItemEstoquePub(request.Empresa, itemEstoqueId),
                                ValorCalculado = valEstoque
                            });
                        }
                    }
                    qtdCalculada = 0;
                    valEstoque = 0;
                }
                else
                {
                    // A quantity of at least 0.1 that carries less than 0.01 in value gets 0.01
                    // per unit. For example, 5 units worth 0.003 become 0.05.
                    if (valEstoque < (decimal)0.01 && qtdCalculada > 0)
                    {
                        valEstoque = (decimal)0.01 * (decimal)qtdCalculada;
                    }
                }

                //Verifica qual é o dia final do calculo de acordo com o tipo da revenda e a comparação desejada.
                double vlrFinalContabil = 0;
                decimal vlrFinalFinanceiro = 0;
                var comparacao = request.Comparacao;
                // Comparacao 0 compares against the item's current totals from PecItemRevenda; any
                // other value compares against next month's opening stock record.
                if (comparacao == 0)
                {
                    var estFinal = itensRevendaModulo.ObterItemRevenda(request.Empresa, request.Revenda, itemEstoqueId);
                    vlrFinalContabil = estFinal.QtdContabil;
                    vlrFinalFinanceiro = estFinal.ValEstoque;
                }
                else
                {
                    var estFinal = estoqueInicialModulo.ConsultaValorEQtdEstoque(request.Empresa, request.Revenda, itemEstoqueId, ano1, mes1);
                    vlrFinalContabil = estFinal.QtdContabil;
                    vlrFinalFinanceiro = estFinal.ValEstoque;
                }

                // Quantity and value are each compared with a 0.001 tolerance, and a non-zero
                // result on either adds a row with calculated and registered figures. An item
                // already flagged above gets a separate row here.
                int comparacaoValEstoque = CNPUtils.CompareValue(vlrFinalFinanceiro, valEstoque, 0.001);
                int comparacaoQtdCalculada = CNPUtils.CompareValue(Convert.ToDecimal(vlrFinalContabil), Convert.ToDecimal(qtdCalculada), 0.001);
                if (comparacaoQtdCalculada != 0 || comparacaoValEstoque != 0)
                {
                    listaRetorno.Add(new EstoqueDivergemteModel()
                    {
                        ItemEstoque = itemEstoqueId,
                        ItemEstoquePub = pecItemEstoqueModulo.ObtemItemEstoquePub(request.Empresa, itemEstoqueId),
                        QtdCalculada = qtdCalculada,
                        QtdRegistrada = vlrFinalContabil,
                        ValorCalculado = valEstoque,
                        ValorRegistrado = vlrFinalFinanceiro
                    });
                }
            }
            // The list can hold several entries for the same item, one for each kind of finding.
            return listaRetorno;
        }

        /// <summary>
        /// Gera Estoque Diario
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public List<EstoqueDiarioModel> GeraEstoqueDiario(ExecutarApuraQtdESaldosEstoqueRequest request)
        {
            var pecItemEstoqueModulo = new PecItemEstoqueModulo();
            var itensRevendaModulo = new PecItemRevendaModulo();
            var estoqueInicialModulo = new PecEstoqueInicialModulo();

            var retorno = new List<EstoqueDiarioModel>();

            // When BuscaItemEstoque gives null, no ITEM_ESTOQUE filter is added. The totals below
            // are then called with a null item, so the report spans every item the query matches.
            int? pecItemEstoqueId = BuscaItemEstoque(request, pecItemEstoqueModulo);

            string sqlItemEstoque = "";
            if (pecItemEstoqueId != null)
            {
                sqlItemEstoque = " and ITEM_ESTOQUE = :itemEstoque ";
            }
            int ano, mes, dia;
            DateTimeExtensions.DecodeDate(request.AnoMes, out ano, out mes, out dia);
            dia = 1;

            var dataInicio = new DateTimeBeltaro(dia, mes, ano, 0, 0, 0).ToDateTime();//primeiro dia do mês 
            var dataFim = DateTimeExtensions.UltimoDia(dataInicio);//último dia do mês

            var dataTermino = dataFim.Date;

            var prox = dataInicio.AddMonths(1);
            int mes1 = prox.Month;
            int ano1 = prox.Year;

            var qtdContabilEstoqueArray = new List<decimal>();
            var qtdEntradaEstoque = new List<decimal>();
            var qtdSaidaEstoque = new List<decimal>();

            // The lists hold dataFim.Day + 1 slots, so a day number indexes them directly; for a
            // 30-day month that is 31 slots. Slot 0 is never read as a day.
            for (int i = 0; i <= dataFim.Day; i++)
            {
                qtdContabilEstoqueArray.Add(0M);
                qtdEntradaEstoque.Add(0M);
                qtdSaidaEstoque.Add(0M);
            }

            decimal ultimoDia = 0;

            //Obtém o custo médio do mês anterior
            decimal custoMedioMes = estoqueInicialModulo.ConsultaValorTotalEstoqueDiario(request.Empresa, request.Revenda, ano, mes, pecItemEstoqueId) ?? 0M;

            // Day 1 opens with the month's total opening value. Every figure kept in these lists
            // is a money value summed from VAL_CUSTO_MEDIO.
            qtdContabilEstoqueArray[1] = custoMedioMes;

            //Obtém a lista de movimentação do item de estoque, também desconsidera Acerto de Estoque!!
            var sbMovimentoitem = "select sum(FMI.QUANTIDADE) Quantidade,      \n" +
                       "       sum(FMI.VAL_CUSTO_MEDIO) ValCustoMedio, \n" +
                       "       DTA_ENTRADA_SAIDA DtaEntradaSaida,   \n" +
                       "       TT.TIPO Tipo              \n" +
                       "from   FAT_MOVIMENTO_ITEM FMI, \n" +
                       "       FAT_MOVIMENTO_CAPA FMC, \n" +
                       "       FAT_TIPO_TRANSACAO TT     \n" +
                       "where  FMC.EMPRESA = FMI.EMPRESA \n" +
                       "and    FMC.REVENDA = FMI.REVENDA \n" +
                       "and    FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO \n" +
                       "and    FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL \n" +
                       "and    FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL \n" +
                       "and    FMC.CONTADOR = FMI.CONTADOR \n" +
                       "and    FMI.TIPO_TRANSACAO = TT.TIPO_TRANSACAO  ";

            // This is the same exclusion as in EstoqueDivergentes: the clause is added only when
            // TipoTransacao is not empty, and the list is split on commas for NOT IN.
            if (!string.IsNullOrEmpty(request.TipoTransacao))
            {
                sbMovimentoitem += " and FMI.TIPO_TRANSACAO NOT IN :ListaTransacao ";
            }

            sbMovimentoitem +=
                    "  and    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFim\n" +
                    "       and    FMC.STATUS = 'F'\n" +
                    "       and    FMC.EMPRESA = :Empresa\n" +
                    "       and    FMC.REVENDA = :Revenda\n" +
                    "       " + sqlItemEstoque + "\n" +
                    "       group by DTA_ENTRADA_SAIDA, TT.TIPO ";

            // A single query covers the whole month and returns sums per movement date and
            // transaction kind. It covers one item or all items, depending on the filter above.
            var listaMovimentoItem = this.DbContext.ObterLista<MovimentacaoItemModel>(sqlCommand: sbMovimentoitem,
                                                                                    parameters: new
                                                                                    {
                                                                                        Empresa = request.Empresa,
                                                                                        Revenda = request.Revenda,
                                                                                        dataInicio = dataInicio,
                                                                                        dataFim = dataTermino,
                                                                                        itemEstoque = pecItemEstoqueId,
                                                                                        ListaTransacao = request.TipoTransacao?.Split(",")
                                                                                    });


            // Each row's value goes into the entry or exit bucket for its day of the month. Rows
            // of kind 'E' count as entries, and every other kind counts as an exit.
            foreach (var movimentoItemModel in listaMovimentoItem)
            {
                if (movimentoItemModel.Tipo == 'E')
                {
                    custoMedioMes += movimentoItemModel.ValCustoMedio ?? 0;

                    qtdEntradaEstoque[movimentoItemModel.DtaEntradaSaida.Day] = qtdEntradaEstoque[movimentoItemModel.DtaEntradaSaida.Day] + (movimentoItemModel.ValCustoMedio ?? 0);
                }
                else
                {
                    custoMedioMes -= movimentoItemModel.ValCustoMedio ?? 0;
                    qtdSaidaEstoque[movimentoItemModel.DtaEntradaSaida.Day] = qtdSaidaEstoque[movimentoItemModel.DtaEntradaSaida.Day] + (movimentoItemModel.ValCustoMedio ?? 0);
                }
            }

            decimal vlrFinalFinanceiro = 0M;
            var comparacao = request.Comparacao;
            // The registered closing value comes from the item-revenda totals when Comparacao is
            // 0, or otherwise from next month's opening stock. ultimoDia starts at 0, so it ends
            // equal to that figure.
            if (comparacao == 0)
            {
                vlrFinalFinanceiro = itensRevendaModulo.ConsultaValorTotalItemRevenda(request.Empresa, request.Revenda, pecItemEstoqueId) ?? 0M;
            }
            else
            {
                vlrFinalFinanceiro = estoqueInicialModulo.ConsultaValorTotalEstoqueDiario(request.Empresa, request.Revenda, ano1, mes1, pecItemEstoqueId) ?? 0M;
            }
            ultimoDia += vlrFinalFinanceiro;

            // Each day after the first opens with the previous day's opening plus its entries
            // minus its exits, added to the slot's initial 0. For example, a day-1 opening of 100
            // with entries of 20 and exits of 5 gives a day-2 opening of 115.
            for (int i = 1; i <= dataFim.Day; i++)
            {
                if (i > 1)
                {
                    qtdContabilEstoqueArray[i] = qtdContabilEstoqueArray[i] + (qtdContabilEstoqueArray[i - 1] + qtdEntradaEstoque[i - 1] - qtdSaidaEstoque[i - 1]);
                }

                // SaldoFinalMes is filled only on the last day, so the registered closing value
                // sits next to that day's computed SaldoFinal for comparison. All other days get
                // 0.
                retorno.Add(new EstoqueDiarioModel()
                {
                    Dia = i,
                    SaldoInicial = qtdContabilEstoqueArray[i],
                    MovEntrada = qtdEntradaEstoque[i],
                    MovSaida = qtdSaidaEstoque[i],
                    SaldoFinal = qtdContabilEstoqueArray[i] + qtdEntradaEstoque[i] - qtdSaidaEstoque[i],
                    SaldoFinalMes = (i == dataFim.Day) ? ultimoDia : 0
                });
            }
            return retorno;
        }

        #endregion
    }
}
