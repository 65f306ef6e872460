/*
 * Measures how much receivable credit a customer, or the customer's group, has in use and returns
 * a status code, while filling two ref totals: one for titles in the credit period and one for
 * overdue titles. Financial parameters are read first. They decide which title types count,
 * whether the limit and titles come from the customer group, whether totals are built per
 * installment month, and whether unbilled sales are added. The limit and block flag are read next,
 * then the totals are summed by SQL, with vehicle-origin amounts deducted. The comma list of title
 * types is appended to nearly every query. When the total exceeds the limit the block code is
 * returned; otherwise, or when pStatus is 4, the result of VerificaCreditoClienteA decides.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.Text.Json;
using MelveLin.SisLog;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Infra.Utils;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Both ref totals are assigned before they are read on every path, so whatever the caller
        /// passes in is ignored and they act purely as outputs. The return value is 0, 14, or a
        /// value taken from VerificaCreditoClienteA.
        /// </summary>
        public static int VerificaCreditoClienteB(int pEmpresa, int pRevenda, long pContato, int pContador, int pNroOS, int pCliente, int pStatus, string pTipoServicoOS, DateTime pDataProcessamento, ref decimal? dPfTotPrazo, ref decimal? dPfTotVencido, List<ParcelaCondicaoPagamento> parcelas = null, bool consideraContatoAtual = false)
        {
            #region "Uso no Console"

            int retorno = 0;
            int grupoCliente = 0;
            // Nullable because the limit column may be NULL; every comparison treats a missing
            // limit as zero, so any positive total then exceeds it.
            decimal? limiteCreditoData = decimal.Zero;
            decimal creditoClienteGrupoData = 0;
            decimal pfTotTitulosAbertos = 0;
            // Despite being decimal, this accumulates money amounts from vehicle-origin titles,
            // with the same sign used when they are deducted; it is added back to the overdue
            // total at the end only in one return case.
            decimal iQtdDevVeiculos = 0;
            string slBloqueioCredito;
            // Built as a quoted, comma-separated list for a TIPO IN (...) filter; while it stays
            // empty, no type filter is added and every type except BC and CX is counted.
            string _slcTitulosCredito = "";
            string valStr = string.Empty;
            string strBDSQL;

            bool bLcUtilizarLimiteGrupo = false;
            bool bLcLimiteCreditoMensal = false;
            // The 'N' default means unbilled values are added only when the parameter row exists
            // and holds 'S'.
            char cSomarVendasNaoRealizadas = 'N';

            #endregion

            #region "Uso no Console"

            // When no parameter row exists, all defaults above stay: no type filter, no group
            // mode, no monthly mode and no unbilled values.
            FinParametroModel finParametro = ObterDadosFinParametro(pEmpresa, pRevenda);
            if (finParametro != null)
            {
                //Identifica se deve liberar credito no cartao
                if (finParametro.ConsLimitecredCartao == 83)
                {
                    // Each append leaves a trailing comma, which is trimmed once all three checks
                    // are done.
                    _slcTitulosCredito += "'CT',";
                }

                //Identifica se deve liberar credito no cheque
                if (finParametro.ConsLimitecredCheque == 83)
                {
                    _slcTitulosCredito += "'CH',";
                }

                //Identifica se deve liberar credito na conta a receber
                if (finParametro.ConsLimitecredCtareceber == 83)
                {
                    _slcTitulosCredito += "'CR',";
                }

                // Fixed types are prepended only when at least one optional type was enabled; with
                // none enabled the fixed types are not filtered on either.
                if (_slcTitulosCredito.Trim() != "")
                {
                    // Takes length minus one characters from index zero, dropping the trailing
                    // comma, e.g. "'CT','CR'," becomes "'CT','CR'".
                    _slcTitulosCredito = CNPUtils.Copy(_slcTitulosCredito.ToString(), 0, _slcTitulosCredito.ToString().Length - 1);
                    // With 'CT' and 'CR' enabled, the final list is 'CF','AD','CP','CT','CR'.
                    _slcTitulosCredito = "'CF','AD','CP'," + _slcTitulosCredito;
                }

                //Identifica se deve utilizar o limite de credito do grupo do cliente
                if (finParametro.UtilizarLimiteGrupo == 83)
                {
                    bLcUtilizarLimiteGrupo = true;
                }

                //Identifica se deve utilizar o limite de credito mensal
                if (finParametro.LimiteCreditoMensal == 83)
                {
                    bLcLimiteCreditoMensal = true;
                }
                else
                {
                    bLcLimiteCreditoMensal = false;
                }

                //Identifca se deve somar vendas nao realizadas no atendimento
                cSomarVendasNaoRealizadas = finParametro.SomarVendasNaorealizadas ?? 'N';
            }

            //Identifca o grupo do cliente
            if (bLcUtilizarLimiteGrupo)
            {
                // Group mode needs the customer's group number before the limit can be read from
                // the group table.
                strBDSQL = @$"SELECT GRUPO_CLIENTE FROM FAT_CLIENTE
                             WHERE CLIENTE = {pCliente}";

                // A NULL column gives a nullable with no value, whose ToString is an empty string,
                // so the TryParse below fails in that case.
                valStr = Conexao.GetInstance().GetScalar<int?>(strBDSQL, typeof(int)).ToString();

                if (valStr != null && int.TryParse(valStr, out int novoValor))
                {
                    grupoCliente = novoValor;
                }
                else
                {
                    // Without a usable group number, group mode is switched off, and every later
                    // query falls back to the single customer.
                    bLcUtilizarLimiteGrupo = false;
                }
            }


            //Verificando se o Cliente e o Grupo
            if (bLcUtilizarLimiteGrupo)
            {
                // Group mode reads the limit and block flag from the group row, so members share
                // one limit measured against their combined titles.
                strBDSQL = " SELECT LIMITE_CREDITO as LimiteCredito, BLOQUEIO_CREDITO as BloqueioCredito FROM FAT_GRUPO_CLIENTE WHERE GRUPO_CLIENTE = " + grupoCliente.ToString();
            }
            else
            {
                strBDSQL = " SELECT LIMITE_CREDITO as LimiteCredito, BLOQUEIO_CREDITO as BloqueioCredito FROM FAT_CLIENTE WHERE CLIENTE = " + pCliente.ToString();
            }
            LimiteCreditoModel limiteCredito = Conexao.GetInstance().Obter<LimiteCreditoModel>(strBDSQL, false);

            // The limit and block flag read here are used both for the early break in the monthly
            // loop and for the final block decision.
            limiteCreditoData = limiteCredito.LimiteCredito;
            slBloqueioCredito = limiteCredito.BloqueioCredito;

            // Monthly mode runs only when the parameter asks for it and at least one installment
            // is supplied; otherwise the aggregate helpers in the else branch are used.
            if (bLcLimiteCreditoMensal && parcelas != null && parcelas.Count > 0)
            {
                foreach (ParcelaCondicaoPagamento dia in parcelas)
                {
                    // Each installment's due day is projected from the processing date, and only
                    // the month it lands in matters for the window.
                    DateTime din = pDataProcessamento.AddDays(dia.Dias);

                    // First day of the month in which the projected date falls.
                    DateTime dataInicio = new DateTimeBeltaro(1, din.Month, din.Year, 0, 0, 0).ToDateTime();

                    // One month ahead minus one day gives the last day of that month; a start in a
                    // 30-day month gives a window of day 1 to day 30.
                    DateTime dataTermino = dataInicio.AddMonths(1).AddDays(-1);

                    // TOTAL A RECEBER NO PRAZO

                    strBDSQL = $@"Select SUM(VAL_TITULO) TOT_CREDITO  
                       from FIN_TITULO ";
                    // Every query below repeats this choice: one customer, or all customers
                    // sharing grupoCliente through a subquery.
                    if (!bLcUtilizarLimiteGrupo)
                    {
                        strBDSQL += " WHERE CLIENTE = " + pCliente.ToString();
                    }
                    else
                    {
                        strBDSQL += @"WHERE CLIENTE in (Select CLIENTE from FAT_CLIENTE
                    where GRUPO_CLIENTE = " + grupoCliente.ToString() + ")";
                    }
                    // Receivable titles with status EM and types other than BC and CX whose due
                    // date falls inside the month window, restricted to positive company, branch
                    // and title keys.
                    strBDSQL += @"
                   AND PAGAR_RECEBER = 'R' 
                   AND STATUS = 'EM' 
                   AND TIPO <> 'BC' 
                   AND TIPO <> 'CX' 
                   AND DTA_VENCIMENTO 
                  between " + CNPUtils.DataPSql(dataInicio, Conexao.BancoDados()) + @"
                  and " + CNPUtils.DataPSql(dataTermino, Conexao.BancoDados()) + @"
                   AND EMPRESA > 0 
                   AND REVENDA > 0 
                   AND TITULO  > 0 ";
                    // The optional type list narrows every query the same way; when it is empty,
                    // no IN clause is added.
                    if (!string.IsNullOrEmpty(_slcTitulosCredito.Trim()))
                    {
                        strBDSQL += "and TIPO IN (" + _slcTitulosCredito + ")";
                    }

                    // Reassigned on each iteration, so the value kept after the loop is the one
                    // from the last month processed, and a NULL sum counts as zero.
                    dPfTotPrazo = Conexao.GetInstance().GetScalar<decimal?>(strBDSQL, typeof(decimal)) ?? decimal.Zero;


                    if (cSomarVendasNaoRealizadas == 'S')
                    {
                        // Unbilled values are added on every iteration, using the processing date
                        // rather than the month window.
                        dPfTotPrazo += BuscaValoresNaoFaturados(pEmpresa, pRevenda, pContato, pCliente, grupoCliente, pDataProcessamento, consideraContatoAtual);
                    }

                    // TOTAL A ABATER NO PRAZO - VEICULOS

                    strBDSQL =
                    @"SELECT SUM(FTI.VAL_TITULO) TOT_ABATER 
                  FROM FIN_TITULO FTI 
                INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FTI.EMPRESA = FMC.EMPRESA) AND (FTI.REVENDA = FMC.REVENDA) AND (FTI.OPERACAO = FMC.OPERACAO) 
                INNER JOIN CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA) AND (FMC.REVENDA = CCO.REVENDA) AND (FMC.CONTATO = CCO.CONTATO) 
               WHERE CCO.ORIGEM = 'V' ";
                    // Vehicle-origin titles are found by linking the title's operation to the
                    // movement header and its contact, keeping only contacts with ORIGEM 'V'.
                    if (!bLcUtilizarLimiteGrupo)
                    {
                        strBDSQL += " AND CCO.CLIENTE = " + pCliente.ToString();
                    }
                    else
                    {
                        strBDSQL += @" AND CCO.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                      where GRUPO_CLIENTE = " + grupoCliente.ToString() + ")";
                    }

                    // Unlike the later vehicle queries, this one also requires the movement
                    // header's customer to match the contact's customer.
                    strBDSQL +=
                 @"   AND FTI.CLIENTE = CCO.CLIENTE 
                AND FMC.CLIENTE = CCO.CLIENTE 
                AND FTI.PAGAR_RECEBER = 'R' 
                AND FTI.STATUS = 'EM' 
                AND FTI.TIPO <> 'BC' 
                AND FTI.TIPO <> 'CX' 
                AND FTI.DTA_VENCIMENTO between " + CNPUtils.DataPSql(dataInicio, Conexao.BancoDados()) + @"
                and " + CNPUtils.DataPSql(dataTermino, Conexao.BancoDados()) + @"
                AND FTI.EMPRESA > 0 
                AND FTI.REVENDA > 0 
                AND FTI.TITULO  > 0 ";
                    if (!string.IsNullOrEmpty(_slcTitulosCredito.Trim()))
                    {
                        strBDSQL += "and FTI.TIPO IN (" + _slcTitulosCredito + ")";
                    }


                    // Removes vehicle-origin EM titles in the window from the in-period total,
                    // leaving non-vehicle exposure.
                    dPfTotPrazo -= Conexao.GetInstance().GetScalar<decimal?>(strBDSQL, typeof(decimal)) ?? decimal.Zero;

                    //DEVOLUCAO

                    strBDSQL = @"select SUM(FD.VAL_DEVOLUCAO) TOT_DEVOLUCAO
                  from FIN_DEVOLUCAO FD, FIN_TITULO FTI";

                    // Returns are matched to their titles by company, branch, title, duplicate,
                    // customer and type, and are summed over EM titles due in the window.
                    if (!bLcUtilizarLimiteGrupo)
                    {
                        strBDSQL += " where FTI.CLIENTE = " + pCliente.ToString();
                    }
                    else
                    {
                        strBDSQL += @" where FTI.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                       where GRUPO_CLIENTE = " + grupoCliente.ToString() + ")";
                    }
                    strBDSQL +=
                 @"   AND FTI.PAGAR_RECEBER = 'R' 
                   AND FTI.STATUS = 'EM' 
                   AND FTI.TIPO <> 'BC' 
                   AND FTI.TIPO <> 'CX' 
                   AND FTI.EMPRESA   = FD.EMPRESA 
                   AND FTI.REVENDA   = FD.REVENDA 
                   AND FTI.TITULO    = FD.TITULO 
                   AND FTI.DUPLICATA = FD.DUPLICATA 
                   AND FTI.CLIENTE   = FD.CLIENTE 
                   AND FTI.TIPO      = FD.TIPO 
                   AND FTI.DTA_VENCIMENTO between " + CNPUtils.DataPSql(dataInicio, Conexao.BancoDados()) + @"
                   AND " + CNPUtils.DataPSql(dataTermino, Conexao.BancoDados()) + @"
                   AND FTI.EMPRESA   > 0 
                   AND FTI.REVENDA   > 0 
                   AND FTI.TITULO    > 0 ";
                    if (!string.IsNullOrEmpty(_slcTitulosCredito.Trim()))
                    {
                        strBDSQL += "and FTI.TIPO IN (" + _slcTitulosCredito + ")";
                    }

                    // Return values reduce the in-period total because they already offset part of
                    // those titles.
                    dPfTotPrazo -= Conexao.GetInstance().GetScalar<decimal?>(strBDSQL, typeof(decimal)) ?? decimal.Zero;

                    //TOTAL A RECEBER TITULOS PAGO PARCIALMENTE PRAZO

                    strBDSQL = @"SELECT SUM(VAL_TITULO) TOT_CREDITO
                  FROM FIN_TITULO";

                    // Status PP titles in the window are summed separately so that the amount
                    // already paid on them can be removed.
                    if (!bLcUtilizarLimiteGrupo)
                    {
                        strBDSQL += " WHERE CLIENTE = " + pCliente.ToString();
                    }
                    else
                    {
                        strBDSQL += @" WHERE CLIENTE in (Select CLIENTE from FAT_CLIENTE
                    where GRUPO_CLIENTE = " + grupoCliente.ToString() + ")";
                    }


                    strBDSQL += @"   AND PAGAR_RECEBER = 'R' 
                   AND TIPO   <> 'BC' 
                   AND TIPO   <> 'CX' 
                   AND STATUS  = 'PP' 
                   AND DTA_VENCIMENTO between " + CNPUtils.DataPSql(dataInicio, Conexao.BancoDados()) + @"
                   and " + CNPUtils.DataPSql(dataTermino, Conexao.BancoDados()) + @"
                   AND EMPRESA > 0 
                   AND REVENDA > 0 
                   AND TITULO  > 0 ";
                    if (!string.IsNullOrEmpty(_slcTitulosCredito.Trim()))
                    {
                        strBDSQL += "and TIPO IN (" + _slcTitulosCredito + ")";
                    }

                    // Gross value of partly paid titles in the month, before vehicle and payment
                    // deductions.
                    pfTotTitulosAbertos = Conexao.GetInstance().GetScalar<decimal?>(strBDSQL, typeof(decimal)) ?? decimal.Zero;

                    strBDSQL = @"SELECT SUM(FTI.VAL_TITULO) TOT_ABATER
                  FROM FIN_TITULO FTI
                INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FTI.EMPRESA = FMC.EMPRESA) 
                AND (FTI.REVENDA = FMC.REVENDA) AND (FTI.OPERACAO = FMC.OPERACAO) 
                INNER JOIN CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA) 
                AND (FMC.REVENDA = CCO.REVENDA) AND (FMC.CONTATO = CCO.CONTATO) 
               WHERE CCO.ORIGEM = 'V' ";
                    if (!bLcUtilizarLimiteGrupo)
                    {
                        strBDSQL += " AND CCO.CLIENTE = " + pCliente.ToString();
                    }
                    else
                    {
                        strBDSQL += @" AND CCO.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                       where GRUPO_CLIENTE = " + grupoCliente.ToString() + ")";
                    }

                    strBDSQL += @"   AND FTI.CLIENTE = CCO.CLIENTE 
                   AND FTI.PAGAR_RECEBER = 'R' 
                   AND FTI.STATUS = 'PP' 
                   AND FTI.TIPO <> 'BC' 
                   AND FTI.TIPO <> 'CX' 
                   AND FTI.DTA_VENCIMENTO between " + CNPUtils.DataPSql(dataInicio, Conexao.BancoDados()) + @"
                   and " + CNPUtils.DataPSql(dataTermino, Conexao.BancoDados()) + @"
                   AND FTI.EMPRESA > 0 
                   AND FTI.REVENDA > 0 
                   AND FTI.TITULO  > 0 ";
                    if (!string.IsNullOrEmpty(_slcTitulosCredito.Trim()))
                    {
                        strBDSQL += "and FTI.TIPO IN (" + _slcTitulosCredito + ")";
                    }

                    // Removes vehicle-origin partly paid titles from that gross value.
                    pfTotTitulosAbertos = pfTotTitulosAbertos -
                        (Conexao.GetInstance().GetScalar<decimal?>(strBDSQL, typeof(decimal)) ?? decimal.Zero);


                    // Sums the payments recorded against the partly paid titles in the window,
                    // matched on the same six key columns used for returns.
                    strBDSQL = @"SELECT SUM(FP.VAL_PAGAMENTO) TOT_PAGTO
                  FROM FIN_TITULO_PAGAMENTO FP, FIN_TITULO FTI";
                    if (!bLcUtilizarLimiteGrupo)
                    {
                        strBDSQL += " WHERE FTI.CLIENTE = " + pCliente.ToString();
                    }
                    else
                    {
                        strBDSQL += @" WHERE FTI.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                       where GRUPO_CLIENTE = " + grupoCliente.ToString() + ")";
                    }


                    strBDSQL += @"   AND FTI.PAGAR_RECEBER = 'R' 
                   AND FTI.STATUS = 'PP' 
                   AND FTI.TIPO <> 'BC' 
                   AND FTI.TIPO <> 'CX' 
                   AND FTI.EMPRESA   = FP.EMPRESA 
                   AND FTI.REVENDA   = FP.REVENDA
                  AND FTI.TITULO     = FP.TITULO 
                   AND FTI.DUPLICATA = FP.DUPLICATA 
                   AND FTI.TIPO      = FP.TIPO 
                   AND FTI.CLIENTE   = FP.CLIENTE 
                   AND FTI.DTA_VENCIMENTO between " + CNPUtils.DataPSql(dataInicio, Conexao.BancoDados()) + @"
                   and " + CNPUtils.DataPSql(dataTermino, Conexao.BancoDados()) + @"
                   AND FTI.EMPRESA   > 0 
                   AND FTI.REVENDA   > 0 
                   AND FTI.TITULO    > 0 ";
                    if (!string.IsNullOrEmpty(_slcTitulosCredito.Trim()))
                    {
                        strBDSQL += "and FTI.TIPO IN (" + _slcTitulosCredito + ")";
                    }


                    // Holds the amount already paid on in-window partial titles, before vehicle
                    // payments are removed.
                    creditoClienteGrupoData = Conexao.GetInstance().GetScalar<decimal?>(strBDSQL, typeof(decimal)) ?? decimal.Zero;

                    strBDSQL = @"SELECT SUM(FP.VAL_PAGAMENTO) TOT_ABATER
                  FROM FIN_TITULO FTI
                INNER JOIN FIN_TITULO_PAGAMENTO FP ON (FTI.EMPRESA = FP.EMPRESA) AND (FTI.REVENDA = FP.REVENDA) AND (FTI.TITULO = FP.TITULO) AND (FTI.DUPLICATA = FP.DUPLICATA) AND (FTI.CLIENTE = FP.CLIENTE) AND (FTI.TIPO = FP.TIPO)
                INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FTI.EMPRESA = FMC.EMPRESA) AND (FTI.REVENDA = FMC.REVENDA) AND (FTI.OPERACAO = FMC.OPERACAO) 
                INNER JOIN CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA) AND (FMC.REVENDA = CCO.REVENDA) AND (FMC.CONTATO = CCO.CONTATO) 
               WHERE CCO.ORIGEM = 'V' ";
                    if (!bLcUtilizarLimiteGrupo)
                    {
                        strBDSQL += " AND CCO.CLIENTE = " + pCliente.ToString();
                    }
                    else
                    {
                        strBDSQL += @" AND CCO.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                       where GRUPO_CLIENTE = " + grupoCliente.ToString() + ")";
                    }
                    strBDSQL += @"   AND FTI.CLIENTE = CCO.CLIENTE 
                   AND FTI.PAGAR_RECEBER = 'R' 
                   AND FTI.STATUS = 'PP' 
                   AND FTI.TIPO <> 'BC' 
                   AND FTI.TIPO <> 'CX' 
                   AND FTI.DTA_VENCIMENTO between " + CNPUtils.DataPSql(dataInicio, Conexao.BancoDados()) + @"
                   and " + CNPUtils.DataPSql(dataTermino, Conexao.BancoDados()) + @"
                   AND FTI.EMPRESA > 0 
                   AND FTI.REVENDA > 0 
                   AND FTI.TITULO  > 0 ";
                    if (!string.IsNullOrEmpty(_slcTitulosCredito.Trim()))
                    {
                        strBDSQL += "and FTI.TIPO IN (" + _slcTitulosCredito + ")";
                    }


                    // Payments on vehicle-origin partial titles are excluded, matching the
                    // exclusion of those titles above.
                    creditoClienteGrupoData -= Conexao.GetInstance().GetScalar<decimal>(strBDSQL, null);

                    // Payments are subtracted only when they do not exceed the open value: open
                    // 500 and paid 200 leaves 300, while open 100 and paid 200 leaves 100.
                    if (pfTotTitulosAbertos >= creditoClienteGrupoData)
                    {
                        pfTotTitulosAbertos -= creditoClienteGrupoData;
                    }

                    //INICIO C_TITULOS_ABERTOS

                    dPfTotPrazo = (dPfTotPrazo ?? decimal.Zero) + pfTotTitulosAbertos;

                    //FIM C_TITULOS_ABERTOS

                    //INICIO CTITULOSVENCIDOS

                    strBDSQL = @"SELECT SUM(VAL_TITULO) TOT_CREDITO
                  FROM FIN_TITULO";

                    if (!bLcUtilizarLimiteGrupo)
                    {
                        strBDSQL += " WHERE CLIENTE = " + pCliente.ToString();
                    }
                    else
                    {
                        strBDSQL += @" WHERE CLIENTE in (Select CLIENTE from FAT_CLIENTE
                      where GRUPO_CLIENTE = " + grupoCliente.ToString() + ")";
                    }

                    // The overdue window runs from the first day of the month up to and including
                    // the processing date, and counts titles with status EM or CD.
                    strBDSQL += @"   AND PAGAR_RECEBER = 'R' 
                   AND STATUS IN ('EM', 'CD') 
                   AND TIPO <> 'BC' 
                   AND TIPO <> 'CX' 
                   AND DTA_VENCIMENTO  between " + CNPUtils.DataPSql(dataInicio, Conexao.BancoDados()) + @"
                   and " + CNPUtils.DataPSql(pDataProcessamento, Conexao.BancoDados()) + @"
                   AND EMPRESA > 0 
                   AND REVENDA > 0 
                   AND TITULO  > 0 ";
                    if (!string.IsNullOrEmpty(_slcTitulosCredito.Trim()))
                    {
                        strBDSQL += "and TIPO IN (" + _slcTitulosCredito + ")";
                    }

                    // Reassigned on each iteration, like the in-period total.
                    dPfTotVencido = Conexao.GetInstance().GetScalar<decimal>(strBDSQL, null);

                    strBDSQL = @"SELECT SUM(FTI.VAL_TITULO) TOT_ABATER
                  FROM FIN_TITULO FTI
                  INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FTI.EMPRESA = FMC.EMPRESA) AND (FTI.REVENDA = FMC.REVENDA) AND (FTI.OPERACAO = FMC.OPERACAO) 
                  INNER JOIN CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA) AND (FMC.REVENDA = CCO.REVENDA) AND (FMC.CONTATO = CCO.CONTATO) 
              WHERE CCO.ORIGEM = 'V' ";

                    if (!bLcUtilizarLimiteGrupo)
                    {
                        strBDSQL += " AND CCO.CLIENTE = " + pCliente.ToString();
                    }
                    else
                    {
                        strBDSQL += @" AND CCO.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                      where GRUPO_CLIENTE = " + grupoCliente.ToString() + ")";
                    }


                    strBDSQL += @"   AND FTI.CLIENTE = CCO.CLIENTE 
                                     AND FTI.PAGAR_RECEBER = 'R' 
                                     AND FTI.STATUS IN ('EM', 'CD') 
                                     AND FTI.TIPO <> 'BC' 
                                     AND FTI.TIPO <> 'CX' 
                                     AND FTI.DTA_VENCIMENTO between " + CNPUtils.DataPSql(dataInicio, Conexao.BancoDados()) + @"
                                     and " + CNPUtils.DataPSql(pDataProcessamento, Conexao.BancoDados()) + @"
                                     AND FTI.EMPRESA > 0 
                                     AND FTI.REVENDA > 0 
                                     AND FTI.TITULO  > 0 ";
                    if (!string.IsNullOrEmpty(_slcTitulosCredito.Trim()))
                    {
                        strBDSQL += "and FTI.TIPO IN (" + _slcTitulosCredito + ")";
                    }


                    // The vehicle portion is kept in a local so it can be both deducted from the
                    // overdue total and accumulated.
                    var tituloCreditoClienteData2 = Conexao.GetInstance().GetScalar<decimal?>(strBDSQL, typeof(decimal)) ?? decimal.Zero;

                    dPfTotVencido -= tituloCreditoClienteData2;

                    // Accumulated across iterations, while the totals above are reassigned.
                    iQtdDevVeiculos += tituloCreditoClienteData2;

                    // Stops scanning further installment months as soon as one month's in-period
                    // total exceeds the limit, leaving that month's values in both ref totals.
                    if ((dPfTotPrazo ?? decimal.Zero) > (limiteCreditoData ?? decimal.Zero))
                    {
                        break;
                    }

                    // FIM C_TITULOS_VENCIDOS

                }
            }
            else
            {

                //TOTAL A RECEBER NO PRAZO

                dPfTotPrazo = ObterValorCalculoTituloAReceber(bLcUtilizarLimiteGrupo, pCliente, pDataProcessamento, _slcTitulosCredito, grupoCliente);

                // In the aggregate path, the in-period total comes from helper sums: the base
                // receivable total, plus unbilled values when enabled, minus vehicle amounts and
                // minus returns.
                if (cSomarVendasNaoRealizadas == 'S')
                {
                    dPfTotPrazo += BuscaValoresNaoFaturados(pEmpresa, pRevenda, pContato, pCliente, grupoCliente, pDataProcessamento, consideraContatoAtual);
                }

                //TOTAL A ABATER NO PRAZO - VEICULOS
                dPfTotPrazo -= ObterValorAAbaterReferenteAVeiculosVencimentoHoje(pCliente, grupoCliente, pDataProcessamento, bLcUtilizarLimiteGrupo, _slcTitulosCredito);

                //TOTAL A ABATER NO PRAZO - DEVOLUCAO
                dPfTotPrazo -= ObterValorAAbaterDevolucoes(pCliente, grupoCliente, bLcUtilizarLimiteGrupo, _slcTitulosCredito);
            }

            //TOTAL A RECEBER TITULOS PAGO PARCIALMENTE PRAZO

            pfTotTitulosAbertos = ObterValorTitulosComPagamentoParcial(pCliente, grupoCliente, bLcUtilizarLimiteGrupo, _slcTitulosCredito);

            //TOTAL A ABATER NO PRAZO - VEICULOS

            var pfTotTitulosAbertosQtdVeiculosAbater = ObterValorAAbaterReferenteAVeiculos(pCliente, grupoCliente, bLcUtilizarLimiteGrupo, _slcTitulosCredito);

            // This runs on both paths and overwrites the partial-title figure left by the monthly
            // loop.
            pfTotTitulosAbertos -= pfTotTitulosAbertosQtdVeiculosAbater;

            // Tracks the vehicle deduction with the opposite sign to its effect on the
            // partial-title total.
            iQtdDevVeiculos += pfTotTitulosAbertosQtdVeiculosAbater;

            //TOTAL PAGO DOS TITULOS PAGOS PARCIALMENTE
            creditoClienteGrupoData = ObterValorTotalPagamentoParcial(pCliente, grupoCliente, bLcUtilizarLimiteGrupo, _slcTitulosCredito);

            //TOTAL A ABATER NO PRAZO - VEICULOS
            var creditoClienteGrupoDataAbater = ObterValorAAbaterRefAVeiculosPorFinTitPag(pCliente, grupoCliente, bLcUtilizarLimiteGrupo, _slcTitulosCredito);

            // Vehicle-origin payments are taken out of the paid total, as in the monthly loop.
            creditoClienteGrupoData -= creditoClienteGrupoDataAbater;

            // Subtracted here because removing vehicle payments raises the net open value, so the
            // running amount stays the net vehicle effect.
            iQtdDevVeiculos -= creditoClienteGrupoDataAbater;

            // Same rule as in the loop: payments reduce the open value only when they do not
            // exceed it.
            if (pfTotTitulosAbertos >= creditoClienteGrupoData)
            {
                pfTotTitulosAbertos -= creditoClienteGrupoData;
            }

            // Added to whichever in-period total the branch above left; in monthly mode that is
            // the last processed month's value.
            dPfTotPrazo = dPfTotPrazo + pfTotTitulosAbertos;

            //TOTAL A RECEBER TITULOS VENCIDOS

            dPfTotVencido = ObterValorTitulosVencidos(pCliente, grupoCliente, bLcUtilizarLimiteGrupo, _slcTitulosCredito, pDataProcessamento);

            //TOTAL A ABATER NO VENCIDO - VEICULOS

            var tituloCreditoClienteDataAbater = ObterValorAAbaterReferenteAVeiculos(pCliente, grupoCliente, bLcUtilizarLimiteGrupo, _slcTitulosCredito, pDataProcessamento);

            // Overdue vehicle-origin titles are removed from the overdue total and recorded in the
            // running vehicle amount below.
            dPfTotVencido -= tituloCreditoClienteDataAbater;

            iQtdDevVeiculos += tituloCreditoClienteDataAbater;

            retorno = 0;
            // Any flag value other than "0", including null, lets the limit block apply; e.g. a
            // limit of 1000 against a total of 1200 with flag "N" yields 14.
            if (slBloqueioCredito != "0" &&
                (dPfTotPrazo ?? decimal.Zero) > (limiteCreditoData ?? decimal.Zero))
            {
                retorno = 14;
                //'BLOQUEIA CREDITO
            }

            // The second check runs when this method did not block, or always when pStatus is 4,
            // so a status of 4 can replace a block.
            if (retorno != 14 || pStatus == 4)
            {
                var iQtdDiaAux = VerificaCreditoClienteA(pEmpresa, pRevenda, pContato, pContador, pNroOS, pCliente, pStatus, pTipoServicoOS, pDataProcessamento, parcelas);

                // The vehicle amount is kept only when both the status and the second check's
                // result are 4.
                if (iQtdDiaAux != 4 || pStatus != 4)
                {
                    iQtdDevVeiculos = 0;
                }

                // With status 4, a result of 4 overrides every other outcome, including a block
                // code of 14.
                if (pStatus == 4 && iQtdDiaAux == 4)
                {
                    //RETORNO S0 CANCELA ATENDIMENTO NAO VAI FINALIZAR
                    retorno = iQtdDiaAux;
                }
                else if (retorno == 0 && iQtdDiaAux > 0)
                {
                    // Otherwise the second check's positive result is used only when this method
                    // found no block; a 14 from here is kept.
                    retorno = iQtdDiaAux;
                }
            }

            // Equivalent to "not both retorno and pStatus equal 4"; the amount survives only in
            // that single combination.
            if (retorno != 4 || retorno == 4 && pStatus != 4)
            {
                iQtdDevVeiculos = 0;
            }

            // In that case, the vehicle amounts deducted above are added back into the overdue
            // total; otherwise zero is added.
            dPfTotVencido += iQtdDevVeiculos;

            #endregion

            return retorno;
        }

        /// <summary>
        /// Sums receivable titles with status EM or CD due strictly before the processing date, for
        /// one customer or the whole group. Types BC and CX are excluded, and the optional type
        /// list applies. A NULL sum is returned as zero.
        /// </summary>
        private static decimal ObterValorTitulosVencidos(int cliente, int grupoCliente, bool bLcUtilizarLimiteGrupo, string slcTitulosCredito, DateTime dataProcessamento)
        {
            string sql = @"SELECT SUM(VAL_TITULO) TOT_CREDITO FROM FIN_TITULO ";

            if (!bLcUtilizarLimiteGrupo)
            {
                // The int is concatenated straight into the SQL text, as the other filters are.
                sql += " WHERE CLIENTE = " + cliente;
            }
            else
            {
                sql += @" WHERE CLIENTE in (Select CLIENTE from FAT_CLIENTE
                          where GRUPO_CLIENTE = " + grupoCliente.ToString() + ")";
            }

            // Uses a strict less-than on the due date, so titles due on the processing date itself
            // are not counted as overdue here, unlike the inclusive BETWEEN in the monthly loop.
            sql += @" AND PAGAR_RECEBER = 'R' 
                             AND STATUS IN ('EM', 'CD') 
                             AND TIPO <> 'BC' 
                             AND TIPO <> 'CX' 
                             AND DTA_VENCIMENTO < " + CNPUtils.DataPSql(dataProcessamento, Conexao.BancoDados()) + @"
                             AND EMPRESA > 0 
                             AND REVENDA > 0
                             AND TITULO  > 0 ";
            // Same optional type restriction as the main method; an empty list adds no IN clause.
            if (!string.IsNullOrEmpty(slcTitulosCredito.Trim()))
            {
                sql += " and TIPO  IN (" + slcTitulosCredito + ")";
            }

            // A NULL from SUM, which happens when no row matches, becomes zero so callers can
            // subtract from it directly.
            return Conexao.GetInstance().GetScalar<decimal?>(sql, typeof(decimal)) ?? decimal.Zero;
        }
    }
}
