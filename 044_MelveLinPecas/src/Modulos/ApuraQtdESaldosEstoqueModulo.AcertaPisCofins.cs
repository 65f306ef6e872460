/*
 * Recalculates PIS and COFINS on invoice lines and invoice headers one calendar month at a time,
 * starting at the month of the given date and ending either at that same month or at the current
 * month. Within each month up to four optional passes run in a fixed order: parts lines through
 * AcertaPecas followed by stock readjustment and optional accounting reintegration, then service
 * lines, free-text lines and vehicle lines. The service, free-text and vehicle passes read rows
 * sorted by invoice key, write new values to each line, and use a control break to write summed
 * totals to the invoice header whenever the key changes. When a header is closed, values already
 * stored in other line tables of that invoice are added, so each later pass reads what earlier
 * passes wrote. The lists itensAcertados and AcertaPisCofinsModels live for the whole call and are
 * shared by ref with AcertaPecas.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Pecas.Modulos;
using MelveLin.Financeiro.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;

namespace MelveLin.Pecas.Modulos
{
    public partial class ApuraQtdESaldosEstoqueModulo : BaseModulo
    {

        /// <summary>
        /// A notaFiscal of 0 selects every matching invoice of each month; any other value
        /// restricts every pass to invoices with that number. codigoItem is consulted only in the
        /// parts pass when notaFiscal is 0, where 0 means every item. Each recalcula flag switches
        /// one pass on, recalculaQtd only reaches AcertaPecas, and reintegraContabil only acts
        /// inside the parts pass. Nothing is returned; all results are written through the module
        /// objects.
        /// </summary>
        public void AcertaPisCofins(int empresa, int revenda, int usuario, long notaFiscal, DateTime data, int codigoItem, bool recalculaNotaPecas, bool recalculaNotaServico, bool recalculaQtd, bool recalculaNotaVeiculos, bool recalculaNotaDescLivre, bool reintegraContabil)
        {

            // One instance of each module is created per call and reused by every month and every
            // pass below.
            var pecParametroModulo = new PecParametroModulo();
            var gerRevendaModulo = new GerRevendaModulo();
            var pecItemRevendaModulo = new PecItemRevendaModulo();
            var contabilidadeModulo = new ContabilidadeModulo();
            var fatOperacaoCondicaoModulo = new FatOperacaoCondicaoModulo();
            var fatMovimentoCapaModulo = new FatMovimentoCapaModulo();
            var fatMovimentoVeiculoModulo = new FatMovimentoVeiculoModulo();
            var fatMovimentoServicoModulo = new FatMovimentoServicoModulo();
            var fatMovimentoDescLivreModulo = new FatMovimentoDescLivreModulo();

            // Both lists are created once and never cleared, so entries accumulate across all
            // months and passes. The service, free-text and vehicle passes add Tipo 'S', 'D' and
            // 'V' entries here, and the parts pass reads the 'I' entries. Indice is always Count +
            // 1, giving 1-based running numbers. Neither list is read after the loop ends.
            List<AcertaPisCofinsItemModel> itensAcertados = new List<AcertaPisCofinsItemModel>();
            List<AcertaPisCofinsModel> AcertaPisCofinsModels = new List<AcertaPisCofinsModel>();

            // anoProcessado/mesProcessado is the month being processed and moves forward each pass.
            // anoFinal/mesFinal is the last month to process and stays fixed.
            int mesProcessado, anoProcessado, mesFinal, anoFinal;
            // The parts parameters supply two things used below: TransacoesNaoMovimenta, handed to
            // AcertaPecas and to every AcertaEstoque call, and AcertaEstoqueMesAtual, which picks
            // the last month to process.
            var parametrosItem = pecParametroModulo.ObterRegistroPecParametro(empresa, revenda);
            var TransNaoMov = parametrosItem.TransacoesNaoMovimenta;
            // Only the year and month of data are kept and the day is discarded, so any day in a
            // month starts processing at that month's first day.
            DateTimeExtensions.DecodeDate(data, out anoProcessado, out mesProcessado, out _);
            // The requested item is held in codigoItemP1, which is read but never reassigned in
            // the loop.
            var codigoItemP1 = codigoItem;
            // The revenda's PIS/COFINS settings are read once per call, so every month in the
            // range is recalculated with the rates stored now rather than different ones per
            // month. PctPis and PctCofins are percentages, divided by 100 where used; the Usados
            // rates are used only in the vehicle pass, for rows whose NovoUsado is not 'N'.
            var consultaParametrosPisCofinsModel = gerRevendaModulo.ConsultaParametrosPisCofins(empresa, revenda);
            var pctPisUsados = consultaParametrosPisCofinsModel.PctPisUsados;
            var pctCofinsUsados = consultaParametrosPisCofinsModel.PctCofinsUsados;
            double pctPis = consultaParametrosPisCofinsModel.PctPis;
            double pctCofins = consultaParametrosPisCofinsModel.PctCofins;
            var ipiBasePis = consultaParametrosPisCofinsModel.IpiBasePis;
            var marca = consultaParametrosPisCofinsModel.Marca;
            // Each flag is true only for the character 'S'. These three flags, ipiBasePis and
            // marca are used only as arguments to AcertaPecas.
            var PisCofinsFrete = consultaParametrosPisCofinsModel.SomaFretepfIcmret == 'S';
            var PisCofinsSt = consultaParametrosPisCofinsModel.EstpecasSt == 'S';
            var PisCofinsLucroPresumido = consultaParametrosPisCofinsModel.LucroPresumido == 'S';
            // Chooses the end month. With 'S' the loop runs from data's month up to today's month,
            // e.g. data in 2023/10 and today in 2024/01 gives four passes (10, 11, 12 and 1); with
            // any other value only data's month is processed. If data lies in a month after the
            // current one and the flag is 'S', the start is already past the end and the loop does
            // not run at all.
            if (parametrosItem.AcertaEstoqueMesAtual == 'S')
            {
                DateTimeExtensions.DecodeDate(DateTime.Now, out anoFinal, out mesFinal, out _);
            }
            else
            {
                DateTimeExtensions.DecodeDate(data, out anoFinal, out mesFinal, out _);
            }

            // Months are compared through the date built for day 1 of each month, so the day part
            // of data or of today cannot change the number of passes.
            while (new DateTimeBeltaro(1, mesProcessado, anoProcessado).ToDateTime() <= new DateTimeBeltaro(1, mesFinal, anoFinal).ToDateTime())
            {
                // DataIni and DataFim bound every BETWEEN filter on DTA_ENTRADA_SAIDA in this
                // month's queries; DataFim comes from UltimoDia applied to DataIni.
                DateTime DataIni = new DateTimeBeltaro(1, mesProcessado, anoProcessado).ToDateTime();

                DateTime DataFim = DateTimeExtensions.UltimoDia(DataIni);

                // Ano/Mes is the month after the one being processed. It is passed to AcertaPecas
                // next to anoProcessado/mesProcessado, for example anoProcessado/mesProcessado =
                // 2023/12 gives Ano/Mes = 2024/1.
                DateTime DataAux = DataIni.AddMonths(1);
                int Mes = DataAux.Month, Ano = DataAux.Year;

                // The parts pass has two modes: notaFiscal 0 works on the whole month, optionally
                // narrowed to one item, while any other notaFiscal works on the items found on
                // that invoice number.
                if (recalculaNotaPecas)
                {
                    if ( notaFiscal == 0)
                    {
                        // The two lists go by ref, so whatever AcertaPecas adds is seen by the
                        // readjustment step below, by the later passes and by later months.
                        AcertaPecas(empresa, revenda, anoProcessado, mesProcessado, Ano, Mes, notaFiscal, codigoItemP1, DataIni, DataFim, pctPis, pctCofins, PisCofinsSt, PisCofinsFrete, recalculaQtd, marca, TransNaoMov, ipiBasePis, PisCofinsLucroPresumido, ref AcertaPisCofinsModels, ref itensAcertados);

                        // Item code 0 triggers one stock readjustment for every item in the month.
                        // A specific item readjusts only the parts lines ('I') that AcertaPecas
                        // recorded. If no parts line was recorded, it readjusts the requested item
                        // itself.
                        if (codigoItemP1 == 0)
                            pecItemRevendaModulo.AcertaEstoque(empresa, revenda, usuario, $"{DataIni}", $"{DataFim}",
                                    true, true, true, true, TransNaoMov, true, false, false, false, 0, true);
                        else
                        {
                            // Since itensAcertados is never cleared, this loop also visits 'I'
                            // entries recorded in earlier months, and an item listed more than
                            // once is readjusted once per entry. Entries of other types and item
                            // codes of zero or less are skipped.
                            foreach (var itemAcertado in itensAcertados)
                            {
                                if (itemAcertado.Item > 0 && itemAcertado.Tipo == 'I')
                                {
                                    // The dates are turned into text with the current culture,
                                    // parsed back and turned into text again, so AcertaEstoque
                                    // receives the same text form as in the item-0 call above.
                                    pecItemRevendaModulo.AcertaEstoque(empresa, revenda, usuario, $"{DateTime.Parse(DataIni.ToString())}", $"{DateTime.Parse(DataFim.ToString())}",
                                        true, true, true, true, TransNaoMov, true, false, false, false, itemAcertado.Item, true);
                                }
                            }
                            // Any() applies the same filter as the loop, so in one month either
                            // the loop acts or this single call does, never both.
                            if (!itensAcertados.Any(x => x.Item > 0 && x.Tipo == 'I'))
                            {
                                pecItemRevendaModulo.AcertaEstoque(empresa, revenda, usuario, $"{DateTime.Parse(DataIni.ToString())}", $"{DateTime.Parse(DataFim.ToString())}",
                                    true, true, true, true, TransNaoMov, true, false, false, false, codigoItemP1, true);
                            }
                        }

                        // Reintegration runs only after the stock readjustment of the month. The
                        // query returns one row per header with STATUS 'F' dated in the month that
                        // has at least one FAT_MOVIMENTO_ITEM row, and, when an item was
                        // requested, a row for that item.
                        if (reintegraContabil)
                        {
                            // COALESCE makes a null NF_DESPESA_ABATEU_PCC read as 'S'; the other
                            // selected columns are taken as stored.
                            var sql = @"select 
                                    FMC.EMPRESA Empresa
                                  ,FMC.REVENDA Revenda
                                  ,FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal 
                                  ,FMC.SERIE_NOTA_FISCAL SerieNotaFiscal
                                  ,FMC.TIPO_TRANSACAO TipoTransacao
                                  ,FMC.CONTADOR Contador
                                  ,FMC.OPERACAO Operacao
                                  ,FMC.NF_DESPESA_VAL_LIQUIDO NfDespesaValLiquido 
                                  ,FMC.NF_DESPESA_ABATEU_ISSQN NfDespesaAbateuIssqn
                                  ,COALESCE(FMC.NF_DESPESA_ABATEU_PCC , 'S') NfDespesaAbateuPcc
                                  ,FMC.USUARIO Usuario
                                  ,FMC.FATOPERACAO Fatoperacao
                              from FAT_MOVIMENTO_CAPA FMC ";

                            // FM1 counts, per EMPRESA, REVENDA and OPERACAO, the distinct year and
                            // month pairs found across the whole FAT_MOVIMENTO_CAPA table, and
                            // CONTADOR <= 1 keeps only operations whose invoices fall in a single
                            // month. For example, an operation with invoices dated in 2024/01 and
                            // 2024/02 counts 2 and its invoices are left out.
                            sql += " inner join (select EMPRESA, REVENDA, OPERACAO, count(EMPRESA) CONTADOR ";
                            // Only the date-part syntax differs, extract for Oracle and DATEPART
                            // for SQL Server; the rest of the text is shared by both.
                            if (DbContext.IsOracle())
                            {
                                sql += " from (select distinct extract(year from DTA_ENTRADA_SAIDA) ANO, extract(month from DTA_ENTRADA_SAIDA) MES, EMPRESA, REVENDA, OPERACAO ";
                            }
                            else
                            {
                                sql += " from (select distinct DATEPART(year,DTA_ENTRADA_SAIDA) ANO, DATEPART(month,DTA_ENTRADA_SAIDA) MES, EMPRESA, REVENDA, OPERACAO ";
                            }
                            // The comma after the join adds FAT_MOVIMENTO_ITEM as an implicit join
                            // whose conditions sit in the where clause; the group by below then
                            // folds the item rows back into one row per header.
                            sql += @" from FAT_MOVIMENTO_CAPA) FM2 
                             group by EMPRESA, REVENDA, OPERACAO) FM1 on 
                                          (FM1.EMPRESA  = FMC.EMPRESA 
                                     and   FM1.REVENDA  = FMC.REVENDA 
                                     and   FM1.OPERACAO = FMC.OPERACAO 
                                     and   FM1.CONTADOR <= 1),
                                     FAT_MOVIMENTO_ITEM FMI 
                             where FMC.EMPRESA = FMI.EMPRESA 
                               and FMC.REVENDA = FMI.REVENDA 
                               and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                               and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                               and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                               and FMC.CONTADOR = FMI.CONTADOR 
                               and FMC.EMPRESA = :empresa
                               and FMC.REVENDA = :revenda
                               and FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio
                                                                and :dataFim
                               and FMC.STATUS = 'F' ";

                            // With no requested item this filter is left out and every qualifying
                            // header with any item row is returned; itemEstoque is still present
                            // in the parameter object.
                            if (codigoItemP1 != 0)
                            {
                                sql += " and FMI.ITEM_ESTOQUE = :itemEstoque ";
                            }
                            sql += @"  group by FMC.EMPRESA 
                                                ,FMC.REVENDA 
                                                ,FMC.NUMERO_NOTA_FISCAL 
                                                ,FMC.SERIE_NOTA_FISCAL 
                                                ,FMC.TIPO_TRANSACAO 
                                                ,FMC.CONTADOR 
                                                ,FMC.OPERACAO 
                                                ,FMC.NF_DESPESA_VAL_LIQUIDO 
                                                ,FMC.NF_DESPESA_ABATEU_ISSQN 
                                                ,FMC.NF_DESPESA_ABATEU_PCC 
                                                ,FMC.FATOPERACAO 
                                                ,FMC.USUARIO ";

                            foreach (var notaContabilidade in DbContext.ObterLista<NotaReintegracaoContabilModel>(sql,
                                new { empresa, revenda, dataInicio = DataIni, dataFim = DataFim, itemEstoque = codigoItemP1 },
                                transaction: null, buffered: true))
                            {
                                // Each header first gets a "C" call; only when that call returns
                                // status 0 is a second call made. A null Operacao becomes 0 before
                                // the cast to long.
                                if (contabilidadeModulo.IntegraContabilidade(empresa, revenda, usuario, (long)(notaContabilidade.Operacao ?? 0), "C").status == 0)
                                {
                                    List<FatOperacaoCondicaoModel> condicoesOperacao = fatOperacaoCondicaoModulo.ObterOperacoesNotaFiscal(empresa, revenda, notaContabilidade.Fatoperacao ?? 0);
                                    // Series AJII or AJIG, or a Fatoperacao with no conditions
                                    // (null is looked up as 0), take the "A" call without invoice
                                    // details; every other header takes the "N" call with the
                                    // invoice number and the NF_DESPESA flags compared to 'S'.
                                    if (notaContabilidade.SerieNotaFiscal == "AJII" ||
                                        notaContabilidade.SerieNotaFiscal == "AJIG" || condicoesOperacao.Count == 0)
                                    {
                                        contabilidadeModulo.IntegraContabilidade(empresa, revenda, usuario, (long)(notaContabilidade.Operacao ?? 0), "A");
                                    }
                                    else
                                        contabilidadeModulo.IntegraContabilidade(empresa, revenda, usuario, (long)(notaContabilidade.Operacao ?? 0), "N", 0, notaContabilidade.NumeroNotaFiscal, notaContabilidade.NfDespesaValLiquido == 'S', notaContabilidade.NfDespesaAbateuIssqn == 'S');
                                }
                            }
                        }
                    }
                    else
                    {
                        // Single-invoice mode. Rows are matched by invoice number and the month's
                        // date range only, so every series, transaction type and contador carrying
                        // that number contributes, and no STATUS filter applies here. An item that
                        // appears on several rows is returned, and passed to AcertaPecas, once per
                        // row. codigoItem plays no part in this branch.
                        string sql = @"SELECT ITEM_ESTOQUE 
                          FROM FAT_MOVIMENTO_ITEM FMI, 
                               FAT_MOVIMENTO_CAPA FMC  
                          WHERE  FMI.EMPRESA = FMC.EMPRESA 
                          AND    FMI.REVENDA = FMC.REVENDA 
                          AND    FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL 
                          AND    FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL 
                          AND    FMI.CONTADOR = FMC.CONTADOR 
                          AND    FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO 
                          AND    FMC.EMPRESA = :empresa
                          AND    FMC.REVENDA = :revenda
                          AND    FMC.NUMERO_NOTA_FISCAL = :notaFiscal
                          AND    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFim ";

                        foreach (var codigoItemNota in DbContext.ObterListaScalar<int>(sql, new { empresa, revenda, notaFiscal, dataInicio = DataIni, dataFim = DataFim }))
                        {
                            // Each call receives the item code read from the invoice instead of
                            // codigoItemP1 and appends to the same shared lists.
                            AcertaPecas(empresa, revenda, anoProcessado, mesProcessado, Ano, Mes, notaFiscal, codigoItemNota, DataIni, DataFim, pctPis, pctCofins, PisCofinsSt, PisCofinsFrete, recalculaQtd, marca, TransNaoMov, ipiBasePis, PisCofinsLucroPresumido, ref AcertaPisCofinsModels, ref itensAcertados);
                        }

                        // Unlike the month mode there is no fallback here: if no 'I' entry exists,
                        // no readjustment runs. As in the month mode, 'I' entries from earlier
                        // months are included and duplicates are readjusted once per entry.
                        foreach (var itemAcertado in itensAcertados)
                        {
                            if (itemAcertado.Item > 0 && itemAcertado.Tipo == 'I')
                            {
                                // Here the dates are interpolated directly, with the current
                                // culture's default format.
                                pecItemRevendaModulo.AcertaEstoque(empresa, revenda, usuario, $"{DataIni}", $"{DataFim}",
                                    true, true, true, true, TransNaoMov, true, false, false, false, itemAcertado.Item, true);
                            }
                        }

                        // Same reintegration rules as the month mode, but the query is narrowed to
                        // the given invoice number instead of to an item.
                        if (reintegraContabil)
                        {
                            sql = @"select 
                                    FMC.EMPRESA Empresa
                                  ,FMC.REVENDA Revenda
                                  ,FMC.NUMERO_NOTA_FISCAL NumeroNotaFiscal 
                                  ,FMC.SERIE_NOTA_FISCAL SerieNotaFiscal
                                  ,FMC.TIPO_TRANSACAO TipoTransacao
                                  ,FMC.CONTADOR Contador
                                  ,FMC.OPERACAO Operacao
                                  ,FMC.NF_DESPESA_VAL_LIQUIDO NfDespesaValLiquido 
                                  ,FMC.NF_DESPESA_ABATEU_ISSQN NfDespesaAbateuIssqn
                                  ,COALESCE(FMC.NF_DESPESA_ABATEU_PCC , 'S') NfDespesaAbateuPcc
                                  ,FMC.USUARIO Usuario
                                  ,FMC.FATOPERACAO Fatoperacao
                              from FAT_MOVIMENTO_CAPA FMC ";

                            // FM1 is the same single-month-per-operation filter as in the month
                            // mode, built with the same dialect switch.
                            sql += " inner join (select EMPRESA, REVENDA, OPERACAO, count(EMPRESA) CONTADOR ";
                            if (DbContext.IsOracle())
                            {
                                sql += " from (select distinct extract(year from DTA_ENTRADA_SAIDA) ANO, extract(month from DTA_ENTRADA_SAIDA) MES, EMPRESA, REVENDA, OPERACAO ";
                            }
                            else
                            {
                                sql += " from (select distinct DATEPART(year,DTA_ENTRADA_SAIDA) ANO, DATEPART(month,DTA_ENTRADA_SAIDA) MES, EMPRESA, REVENDA, OPERACAO ";
                            }
                            sql += @" from FAT_MOVIMENTO_CAPA) FM2 
                              group by EMPRESA, REVENDA, OPERACAO) FM1 on 
                                           (FM1.EMPRESA  = FMC.EMPRESA 
                                      and   FM1.REVENDA  = FMC.REVENDA 
                                      and   FM1.OPERACAO = FMC.OPERACAO 
                                      and   FM1.CONTADOR <= 1), ";

                            // The where clause is the one of the month query plus the invoice
                            // number, and the group by again yields one row per header.
                            sql += @"  FAT_MOVIMENTO_ITEM FMI 
                             where FMC.EMPRESA = FMI.EMPRESA 
                               and FMC.REVENDA = FMI.REVENDA 
                               and FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                               and FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                               and FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                               and FMC.CONTADOR = FMI.CONTADOR 
                               and FMC.EMPRESA = :empresa
                               and FMC.REVENDA = :revenda
                               and FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio and :dataFim
                               and FMC.STATUS = 'F'
                               and FMC.NUMERO_NOTA_FISCAL = :notaFiscal
                            group by FMC.EMPRESA 
                                    ,FMC.REVENDA 
                                    ,FMC.NUMERO_NOTA_FISCAL 
                                    ,FMC.SERIE_NOTA_FISCAL
                                    ,FMC.TIPO_TRANSACAO
                                    ,FMC.CONTADOR 
                                    ,FMC.OPERACAO 
                                    ,FMC.NF_DESPESA_VAL_LIQUIDO 
                                    ,FMC.NF_DESPESA_ABATEU_ISSQN
                                    ,FMC.NF_DESPESA_ABATEU_PCC 
                                    ,FMC.FATOPERACAO
                                    ,FMC.USUARIO ";

                            foreach (var notaContabilidade in DbContext.ObterLista<NotaReintegracaoContabilModel>(sql, new { empresa, revenda, notaFiscal, dataInicio = DataIni, dataFim = DataFim }, buffered: true))
                            {
                                // Same rule as the month mode: a "C" call first, and only on
                                // status 0 a second call in "A" or "N" form.
                                if (contabilidadeModulo.IntegraContabilidade(empresa, revenda, usuario, (long)(notaContabilidade.Operacao ?? 0), "C").status == 0)
                                {
                                    List<FatOperacaoCondicaoModel> condicoesOperacao = fatOperacaoCondicaoModulo.ObterOperacoesNotaFiscal(empresa, revenda, notaContabilidade.Fatoperacao ?? 0);
                                    if (notaContabilidade.SerieNotaFiscal == "AJII" ||
                                        notaContabilidade.SerieNotaFiscal == "AJIG" || condicoesOperacao.Count == 0)
                                    {
                                        contabilidadeModulo.IntegraContabilidade(empresa, revenda, usuario, (long)(notaContabilidade.Operacao ?? 0), "A");
                                    }
                                    else

                                        contabilidadeModulo.IntegraContabilidade(empresa, revenda, usuario, (long)(notaContabilidade.Operacao ?? 0), "N",
                                                                                 0, notaContabilidade.NumeroNotaFiscal,
                                                                                 notaContabilidade.NfDespesaValLiquido == 'S',
                                                                                 notaContabilidade.NfDespesaAbateuIssqn == 'S',
                                                                                 notaContabilidade.NfDespesaAbateuPcc == 'S');
                                }
                            }
                        }
                    }
                }

                // Service pass: reads every service line of the month's invoices with STATUS 'F',
                // optionally of one invoice number. The ORDER BY keeps the lines of each invoice
                // adjacent, which the control break below relies on; EMPRESA and REVENDA are fixed
                // by the where clause, so they need not be in the sort.
                if (recalculaNotaServico)
                {
                    // SubtraiValIssBasePiscofins is a revenda setting fetched for every row by a
                    // subquery on GER_REVENDA and read as 'N' when null.
                    var sql = @"  select FMS.VAL_PIS ValPis,       
                                FMS.VAL_COFINS ValCofins,      
                                FMS.BASE_PIS BasePis,        
                                FMS.BASE_COFINS BaseCofins,     
                                COALESCE(( SELECT gr.subtrai_val_iss_base_piscofins FROM GER_REVENDA GR 
                                   where GR.EMPRESA = FMC.EMPRESA and GR.REVENDA = FMC.REVENDA ),'N') 
                                     SubtraiValIssBasePiscofins, 
                                FMS.VAL_ISSQN ValIssqn,       
                                FMS.EMPRESA Empresa,         
                                FMS.REVENDA Revenda,         
                                FMS.TIPO_TRANSACAO TipoTransacao,  
                                FMS.NUMERO_NOTA_FISCAL NumeroNotaFiscal, 
                                FMS.SERIE_NOTA_FISCAL SerieNotaFiscal,  
                                FMS.CONTADOR Contador,           
                                FMS.ORDEM Ordem,              
                                FMS.VAL_NOTA_TOTAL ValNotaTotal,     
                                FMS.VAL_DESCONTO ValDesconto,       
                                FMC.TOT_MERCADORIA TotMercadoria,    
                                FMC.VAL_BASE_PIS ValBasePis,     
                                TT.TIPO Tipo,              
                                TT.SUBTIPO_TRANSACAO SubtipoTransacao, 
                                TT.CALCULA_PIS_COFINS CalculaPisCofins, 
                                TT.ISENTO_PIS_COFINS_PECAS IsentoPisCofinsPecas, 
                                TT.EXCLUIR_FCP_BASE_PIS_COFINS ExcluirFcpBasePisCofins, 
                                TT.EXCLUIR_ICMS_BASE_PIS_COFINS ExcluirIcmsBasePisCofins
                         from   FAT_MOVIMENTO_SERVICO FMS, 
                                FAT_MOVIMENTO_CAPA FMC, 
                                FAT_TIPO_TRANSACAO TT     
                         where  FMC.EMPRESA = FMS.EMPRESA 
                         and    FMC.REVENDA = FMS.REVENDA 
                         and    FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO 
                         and    FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL 
                         and    FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL 
                         and    FMC.CONTADOR = FMS.CONTADOR 
                         and    FMS.TIPO_TRANSACAO = TT.TIPO_TRANSACAO 
                         and    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFim
                         and    FMC.STATUS = 'F'
                         and    FMC.EMPRESA = :empresa
                         and    FMC.REVENDA = :revenda ";

                    // The notaFiscal parameter is always supplied to the query, even when this
                    // filter is not appended.
                    if (notaFiscal != 0)
                        sql += " AND FMC.NUMERO_NOTA_FISCAL = :notaFiscal ";

                    sql += " ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.TIPO_TRANSACAO, FMC.CONTADOR ";

                    var notaFiscalServicos = DbContext.ObterLista<NotaFiscalServicoModel>(sql, new { empresa, revenda, dataInicio = DataIni, dataFim = DataFim, notaFiscal = notaFiscal });

                    // An empty result yields a blank model and the loop below never runs, so no
                    // line and no header is written by this pass.
                    var notaFiscalServico = notaFiscalServicos.ElementAtOrDefault(0) ?? new NotaFiscalServicoModel();

                    // Key fields of the invoice whose header is being totaled; each next row is
                    // compared against them to detect the break.
                    long notaFiscalAcertaPisCofins = notaFiscalServico.NumeroNotaFiscal;
                    int empresaNota = notaFiscalServico.Empresa;
                    int revendaNota = notaFiscalServico.Revenda;
                    string tipoTransacao = notaFiscalServico.TipoTransacao;
                    string serieNotaFiscal = notaFiscalServico.SerieNotaFiscal;
                    int contador = notaFiscalServico.Contador;

                    // Running header totals for the current invoice, reset after each header
                    // write.
                    double acertaPisNota = 0, ValCofinsAcerta = 0, BasePisAcerta = 0, BaseCofinsAcerta = 0;
                    bool isentoPisCofinsPecas = false;

                    //Calcular se a nota de serviço é venda de mercadoria, se for recalcula Pis e Cofins da nota.
                    double valNota, valPis, ValCofins, BasePis, BaseCofins;

                    // A header with TotMercadoria above zero (null counts as 0) also gets its
                    // FAT_MOVIMENTO_ITEM sums added when it closes; otherwise isentoPisCofinsPecas
                    // is true and only the service lines count.
                    if (notaFiscalServico.TotMercadoria.GetValueOrDefault(0) > 0)
                    {
                        isentoPisCofinsPecas = false;
                    }
                    else
                    {
                        isentoPisCofinsPecas = true;
                    }

                    valNota = 0;
                    valPis = 0;
                    ValCofins = 0;
                    BasePis = 0;
                    BaseCofins = 0;
                    int i = 0;
                    while (i < notaFiscalServicos.Count)
                    {
                        // Transaction types with CalculaPisCofins 'N' have their lines written
                        // with zero bases and values and add nothing to the header; any other
                        // value recalculates.
                        if (notaFiscalServico.CalculaPisCofins == 'N')
                        {
                            valNota = 0;
                            valPis = 0;
                            ValCofins = 0;
                            BasePis = 0;
                            BaseCofins = 0;
                        }
                        else
                        {
                            // Worked example: ValNotaTotal 900, ValDesconto null (read as 0),
                            // ValIssqn 100 with the flag 'S' and pctPis 1.65 give a base of 800
                            // and PIS of 13.20; with pctCofins 7.6 COFINS is 60.80. The PIS and
                            // COFINS bases are computed the same way and are always equal.
                            valNota = CNPUtils.RoundToCNP((double)(notaFiscalServico.ValNotaTotal - (notaFiscalServico.ValDesconto ?? 0)), -2);
                            BaseCofins = CNPUtils.RoundToCNP((double)(notaFiscalServico.ValNotaTotal - (notaFiscalServico.ValDesconto ?? 0)), -2);

                            // ISS comes off both bases only when the revenda flag is 'S', and the
                            // result is not passed through RoundToCNP again.
                            if (notaFiscalServico.SubtraiValIssBasePiscofins == 'S')
                            {
                                valNota -= (double)notaFiscalServico.ValIssqn;
                            }

                            if (notaFiscalServico.SubtraiValIssBasePiscofins == 'S')
                            {
                                BaseCofins -= (double)notaFiscalServico.ValIssqn;
                            }
                            // The rates are percentages, hence the division by 100; the value then
                            // goes through RoundToCNP with -2, the same step used on the bases.
                            valPis = valNota * (pctPis / 100);
                            valPis = CNPUtils.RoundToCNP(valPis, -2);

                            ValCofins = BaseCofins * (pctCofins / 100);
                            ValCofins = CNPUtils.RoundToCNP(ValCofins, -2);

                            // Only recalculated lines add to the header totals; zeroed lines leave
                            // them unchanged.
                            acertaPisNota += valPis;
                            ValCofinsAcerta += ValCofins;
                            BasePisAcerta += valNota;
                            BaseCofinsAcerta += BaseCofins;
                        }

                        // Recorded from the current row, before i advances.
                        itensAcertados.Add(new AcertaPisCofinsItemModel
                        {
                            Indice = itensAcertados.Count + 1,
                            NotaFiscal = notaFiscalServico.NumeroNotaFiscal,
                            Item = notaFiscalServico.Ordem,
                            Tipo = 'S'
                        });

                        // Written for every line, including those of a non-calculating transaction
                        // type, which are set to zero.
                        fatMovimentoServicoModulo.AtualizaImpostoServico(new AtualizaImpostoServicoModel
                        {
                            Empresa = notaFiscalServico.Empresa,
                            Revenda = notaFiscalServico.Revenda,
                            TipoTransacao = notaFiscalServico.TipoTransacao,
                            NumeroNotaFiscal = notaFiscalServico.NumeroNotaFiscal,
                            SerieNotaFiscal = notaFiscalServico.SerieNotaFiscal,
                            Contador = notaFiscalServico.Contador,
                            Ordem = notaFiscalServico.Ordem,
                            ValPis = valPis,
                            ValCofins = ValCofins,
                            BasePis = valNota,
                            BaseCofins = BaseCofins
                        });

                        // Advancing first and fetching the next row, or a blank model past the
                        // end, lets the break test compare the next row against the stored key.
                        i++;

                        notaFiscalServico = notaFiscalServicos.ElementAtOrDefault(i) ?? new NotaFiscalServicoModel();

                        // This message is added once per service line, not once per invoice.
                        AcertaPisCofinsModels.Add(new AcertaPisCofinsModel
                        {
                            Indice = AcertaPisCofinsModels.Count + 1,
                            Operacao = "Recalculando capa notas ficais de Serviços.",
                            NotaFiscal = notaFiscalServico.NumeroNotaFiscal
                        });

                        // Control break: the header is written when any key field of the next row
                        // differs or when no rows remain. With rows A1, A2, B1, nothing is written
                        // after A1; after A2 the next row is B, so header A gets A1 plus A2; after
                        // B1 i equals the count and header B is written.
                        if (notaFiscalServico.NumeroNotaFiscal != notaFiscalAcertaPisCofins ||
                            notaFiscalServico.TipoTransacao != tipoTransacao ||
                            notaFiscalServico.SerieNotaFiscal != serieNotaFiscal ||
                            notaFiscalServico.Contador != contador ||
                            notaFiscalServico.Empresa != empresaNota ||
                            notaFiscalServico.Revenda != revendaNota ||
                            i >= notaFiscalServicos.Count)
                        {
                            // The sum uses the stored key, that is the invoice being closed, not
                            // the row just fetched. An aggregate over no matching rows returns
                            // nulls, which the ?? 0 turns into no change.
                            if (isentoPisCofinsPecas == false)
                            {
                                sql = @"select sum(VAL_PIS)     ValPis,
                                  sum(VAL_COFINS)  ValCofins,
                                  sum(BASE_PIS)    BasePis,
                                  sum(BASE_COFINS) BaseCofins
                             from FAT_MOVIMENTO_ITEM  
                             where EMPRESA = :empresaNota
                            AND   REVENDA = :revendaNota
                            AND   TIPO_TRANSACAO = :tipoTransacao
                            AND   NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                            AND   SERIE_NOTA_FISCAL =  :serieNotaFiscal
                            AND   CONTADOR = :contadorNota ";

                                var totalImpostoItem = DbContext.Obter<TotalImpostoItemModel>(sql, new { empresaNota = empresaNota, revendaNota = revendaNota, tipoTransacao = tipoTransacao, numeroNotaFiscal = notaFiscalAcertaPisCofins, serieNotaFiscal = serieNotaFiscal, contadorNota = contador });

                                if (totalImpostoItem != null)
                                {
                                    acertaPisNota += (double)(totalImpostoItem.ValPis ?? 0);
                                    ValCofinsAcerta += (double)(totalImpostoItem.ValCofins ?? 0);
                                    BasePisAcerta += (double)(totalImpostoItem.BasePis ?? 0);
                                    BaseCofinsAcerta += (double)(totalImpostoItem.BaseCofins ?? 0);
                                }
                            }

                            // In this pass the header receives the service lines plus, for
                            // invoices with merchandise, the parts lines; the free-text and
                            // vehicle passes that run later rewrite the same header with their own
                            // sums included.
                            fatMovimentoCapaModulo.AtualizaImpostoNota(new AtualizaImpostoNotaModel
                            {
                                Empresa = empresaNota,
                                Revenda = revendaNota,
                                TipoTransacao = tipoTransacao,
                                NumeroNotaFiscal = notaFiscalAcertaPisCofins,
                                SerieNotaFiscal = serieNotaFiscal,
                                Contador = contador,
                                ValPis = acertaPisNota,
                                ValCofins = ValCofinsAcerta,
                                ValBasePis = BasePisAcerta,
                                ValBaseCofins = BaseCofinsAcerta
                            });

                            // Totals are reset and the next invoice's key and merchandise test are
                            // taken; past the end they take the blank model's values, which the
                            // loop does not use again.
                            acertaPisNota = 0;
                            ValCofinsAcerta = 0;
                            BasePisAcerta = 0;
                            BaseCofinsAcerta = 0;
                            notaFiscalAcertaPisCofins = notaFiscalServico.NumeroNotaFiscal;
                            empresaNota = notaFiscalServico.Empresa;
                            revendaNota = notaFiscalServico.Revenda;
                            tipoTransacao = notaFiscalServico.TipoTransacao;
                            serieNotaFiscal = notaFiscalServico.SerieNotaFiscal;
                            contador = notaFiscalServico.Contador;

                            if (notaFiscalServico.TotMercadoria.GetValueOrDefault(0) > 0)
                            {
                                isentoPisCofinsPecas = false;
                            }
                            else
                            {
                                isentoPisCofinsPecas = true;
                            }
                        }
                    }
                }

                // Free-text pass. BASE_CALCULADA_PIS_COFINS is each line's total minus discount.
                // The left join to PEC_ITEM_ESTOQUE through ITEM_ESTOQUE_PUB leaves ITEM_ESTOQUE
                // null for codes that are not stock items, and their base settings read as 0.
                if (recalculaNotaDescLivre)
                {
                    string Sql = @"  select FMD.EMPRESA,                                                                          
                           FMD.REVENDA,                                                                          
                           FMD.NUMERO_NOTA_FISCAL,                                                               
                           FMD.SERIE_NOTA_FISCAL,                                                                
                           FMD.TIPO_TRANSACAO,                                                                   
                           FMD.CONTADOR,                                                                         
                           FMD.ORDEM,                                                                            
                           FMD.CODIGO_ITEM,                                                                      
                           FMC.ORIGEM,                                                                           
                           FMC.DEPARTAMENTO,                                                                     
                           FMD.VAL_TOTAL_NOTA_ITEM,                                                              
                           FMD.VAL_DESCONTO,                                                                     
                           (FMD.VAL_TOTAL_NOTA_ITEM - VAL_DESCONTO) BASE_CALCULADA_PIS_COFINS,                   
                           FMD.BASE_PIS,                                                                         
                           FMD.PCT_PIS,                                                                          
                           FMD.VAL_PIS,                                                                          
                           FMD.BASE_COFINS,                                                                      
                           FMD.PCT_COFINS,                                                                       
                           FMD.VAL_COFINS,                                                                       
                           FTT.TIPO,                                                                             
                           FTT.SUBTIPO_TRANSACAO,                                                                
                           FTT.CALCULA_PIS_COFINS,                                                               
                           FTT.EXCLUIR_FCP_BASE_PIS_COFINS,                                                      
                           FTT.EXCLUIR_ICMS_BASE_PIS_COFINS,                                                     
                           PIE.ITEM_ESTOQUE,                                                                     
                           coalesce(PIE.BASE_PIS,0) BASE_CALCULO_PIS,                                            
                           coalesce(PIE.BASE_COFINS,0) BASE_CALCULO_COFINS                                       
                      from FAT_MOVIMENTO_CAPA FMC                                                                
                           inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL,           
                                              TIPO_TRANSACAO, CONTADOR, ORDEM, CODIGO_ITEM, VAL_TOTAL_NOTA_ITEM, 
                                              VAL_DESCONTO, BASE_PIS, PCT_PIS, VAL_PIS, BASE_COFINS, PCT_COFINS, 
                                              VAL_COFINS                                                         
                                         from FAT_MOVIMENTO_DESC_LIVRE) FMD                                      
                                           on (FMD.EMPRESA            = FMC.EMPRESA                              
                                           and FMD.REVENDA            = FMC.REVENDA                              
                                           and FMD.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL                   
                                           and FMD.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL                    
                                           and FMD.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO                       
                                           and FMD.CONTADOR           = FMC.CONTADOR)                            
                           inner join (select TIPO_TRANSACAO, TIPO, SUBTIPO_TRANSACAO, CALCULA_PIS_COFINS,       
                                              EXCLUIR_FCP_BASE_PIS_COFINS, EXCLUIR_ICMS_BASE_PIS_COFINS          
                                         from FAT_TIPO_TRANSACAO) FTT                                            
                                           on (FTT.TIPO_TRANSACAO = FMD.TIPO_TRANSACAO)                          
                           left join  (select EMPRESA, ITEM_ESTOQUE_PUB, ITEM_ESTOQUE, BASE_PIS, BASE_COFINS     
                                         from PEC_ITEM_ESTOQUE) PIE                                              
                                           on (PIE.EMPRESA          = FMD.EMPRESA                                
                                           and PIE.ITEM_ESTOQUE_PUB = FMD.CODIGO_ITEM) 
                         WHERE  FMC.EMPRESA = :empresa
                         and    FMC.REVENDA = :revenda
                         and    FMC.STATUS = 'F'
                         and    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFim";

                    // As in the service pass, notaFiscal is always passed and the sort keeps each
                    // invoice's lines together for the control break.
                    if (notaFiscal != 0)
                        Sql += " AND FMC.NUMERO_NOTA_FISCAL = :notaFiscal ";

                    Sql += " ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.TIPO_TRANSACAO, FMC.CONTADOR ";

                    var notaFiscalPisCofinsModels = DbContext.ObterLista<NotaFiscalPisCofinsModel>(Sql, new { empresa, revenda, dataInicio = DataIni, dataFim = DataFim, notaFiscal = notaFiscal });

                    // An empty result yields a blank model and the loop never runs, so this pass
                    // writes nothing.
                    var notaFiscalPisCofins = notaFiscalPisCofinsModels.ElementAtOrDefault(0) ?? new NotaFiscalPisCofinsModel();

                    long notaFiscalAcertaPisCofins = notaFiscalPisCofins.NumeroNotaFiscal;
                    int empresaNota = notaFiscalPisCofins.Empresa;
                    int revendaNota = notaFiscalPisCofins.Revenda;
                    string tipoTransacao = notaFiscalPisCofins.TipoTransacao;
                    string serieNotaFiscal = notaFiscalPisCofins.SerieNotaFiscal;
                    int contador = notaFiscalPisCofins.Contador;

                    // Running header totals for the current invoice; the n-prefixed variables hold
                    // the single line's results.
                    double vlBasePis = 0, vlBaseCofins = 0, acertaPisCofins = 0, acertaCofins = 0;
                    double nBasePis, nPctPis, nVlPis, nBaseCofins, nPctCofins, nVlCofins;
                    int i = 0;

                    while (i < notaFiscalPisCofinsModels.Count)
                    {
                        // The per-line results are reset for every row, so a line that is not
                        // recalculated is written with zero base, rate and value.
                        nBasePis = 0;
                        nPctPis = 0;
                        nVlPis = 0;
                        nBaseCofins = 0;
                        nPctCofins = 0;
                        nVlCofins = 0;

                        bool DepartamentoDiferenciado = false;


                        // RetornaDepartamentoOrigem is consulted only when both Origem and
                        // Departamento are present; a true result forces recalculation even when
                        // the transaction type does not calculate PIS/COFINS.
                        if (notaFiscalPisCofins.Origem != null && notaFiscalPisCofins.Departamento != null)
                        {
                            DepartamentoDiferenciado = RetornaDepartamentoOrigem(empresaNota, revendaNota, notaFiscalPisCofins.Origem, notaFiscalPisCofins.Departamento);
                        }
                        else
                            DepartamentoDiferenciado = false;

                        // Unlike the service and vehicle passes, which recalculate unless the flag
                        // is 'N', this pass recalculates only on 'S' or a differentiated
                        // department.
                        if (notaFiscalPisCofins.CalculaPisCofins == 'S' || DepartamentoDiferenciado == true)
                        {
                            // For a stock item each tax is recalculated only if that item's own
                            // base setting is non-zero, compared with a tolerance of 0.001; e.g.
                            // BASE_PIS 0 and BASE_COFINS 1 leave PIS at zero and recalculate
                            // COFINS. Lines that are not stock items always recalculate both
                            // taxes.
                            if (notaFiscalPisCofins.ItemEstoque.HasValue)
                            {
                                if (CNPUtils.CompareValue((decimal)(notaFiscalPisCofins.BaseCalculoPis ?? 0), 0m, 0.001) != 0)
                                    RecalculaNotaDescLivre(notaFiscalPisCofins.BasePis, notaFiscalPisCofins.BaseCalculadaPisCofins, notaFiscalPisCofins.PctPis, pctPis, ref nBasePis, ref nPctPis, ref nVlPis);

                                if (CNPUtils.CompareValue((decimal)(notaFiscalPisCofins.BaseCalculoCofins ?? 0), 0m, 0.001) != 0)
                                    RecalculaNotaDescLivre(notaFiscalPisCofins.BaseCofins, notaFiscalPisCofins.BaseCalculadaPisCofins, notaFiscalPisCofins.PctCofins, pctCofins, ref nBaseCofins, ref nPctCofins, ref nVlCofins);
                            }
                            else
                            {
                                RecalculaNotaDescLivre(notaFiscalPisCofins.BasePis, notaFiscalPisCofins.BaseCalculadaPisCofins, notaFiscalPisCofins.PctPis, pctPis, ref nBasePis, ref nPctPis, ref nVlPis);
                                RecalculaNotaDescLivre(notaFiscalPisCofins.BaseCofins, notaFiscalPisCofins.BaseCalculadaPisCofins, notaFiscalPisCofins.PctCofins, pctCofins, ref nBaseCofins, ref nPctCofins, ref nVlCofins);
                            }

                            // Only lines that passed the test above add to the header totals.
                            acertaPisCofins += nVlPis;
                            acertaCofins += nVlCofins;
                            vlBasePis += nBasePis;
                            vlBaseCofins += nBaseCofins;
                        }

                        // Written for every row, with the rate as well as base and value, so lines
                        // that failed the test are stored as zeros.
                        fatMovimentoDescLivreModulo.AtualizaImpostoDescLivre(new AtualizaImpostoDescLivreModel
                        {
                            Empresa = notaFiscalPisCofins.Empresa,
                            Revenda = notaFiscalPisCofins.Revenda,
                            TipoTransacao = notaFiscalPisCofins.TipoTransacao,
                            NumeroNotaFiscal = notaFiscalPisCofins.NumeroNotaFiscal,
                            SerieNotaFiscal = notaFiscalPisCofins.SerieNotaFiscal,
                            Contador = notaFiscalPisCofins.Contador,
                            Ordem = notaFiscalPisCofins.Ordem,
                            BasePis = nBasePis,
                            BaseCofins = nBaseCofins,
                            ValPis = nVlPis,
                            ValCofins = nVlCofins,
                            PctPis = nPctPis,
                            PctCofins = nPctCofins
                        });

                        i++;
                        notaFiscalPisCofins = notaFiscalPisCofinsModels.ElementAtOrDefault(i) ?? new NotaFiscalPisCofinsModel();

                        itensAcertados.Add(new AcertaPisCofinsItemModel
                        {
                            Indice = itensAcertados.Count + 1,
                            NotaFiscal = notaFiscalPisCofins.NumeroNotaFiscal,
                            Item = notaFiscalPisCofins.Ordem,
                            Tipo = 'D'
                        });

                        // Same invoice-break rule as the services section. The header holds the
                        // free-text lines plus the parts and service lines already stored.
                        if (notaFiscalPisCofins.NumeroNotaFiscal != notaFiscalAcertaPisCofins ||
                            notaFiscalPisCofins.TipoTransacao != tipoTransacao ||
                            notaFiscalPisCofins.SerieNotaFiscal != serieNotaFiscal ||
                            notaFiscalPisCofins.Contador != contador ||
                            notaFiscalPisCofins.Empresa != empresaNota ||
                            notaFiscalPisCofins.Revenda != revendaNota ||
                            i >= notaFiscalPisCofinsModels.Count)
                        {
                            // Parts-line sums are added here whatever the header's merchandise
                            // total, unlike the service pass. Both lookups use the key of the
                            // invoice being closed.
                            SomaImpostoOutrasLinhas("FAT_MOVIMENTO_ITEM", empresaNota, revendaNota, tipoTransacao, notaFiscalAcertaPisCofins, serieNotaFiscal, contador, ref acertaPisCofins, ref acertaCofins, ref vlBasePis, ref vlBaseCofins);
                            SomaImpostoOutrasLinhas("FAT_MOVIMENTO_SERVICO", empresaNota, revendaNota, tipoTransacao, notaFiscalAcertaPisCofins, serieNotaFiscal, contador, ref acertaPisCofins, ref acertaCofins, ref vlBasePis, ref vlBaseCofins);

                            // This header write replaces any totals the service pass stored for
                            // the same invoice.
                            fatMovimentoCapaModulo.AtualizaImpostoNota(new AtualizaImpostoNotaModel
                            {
                                Empresa = empresaNota,
                                Revenda = revendaNota,
                                TipoTransacao = tipoTransacao,
                                NumeroNotaFiscal = notaFiscalAcertaPisCofins,
                                SerieNotaFiscal = serieNotaFiscal,
                                Contador = contador,
                                ValPis = acertaPisCofins,
                                ValCofins = acertaCofins,
                                ValBasePis = vlBasePis,
                                ValBaseCofins = vlBaseCofins
                            });

                            AcertaPisCofinsModels.Add(new AcertaPisCofinsModel
                            {
                                Indice = AcertaPisCofinsModels.Count + 1,
                                Operacao = "Recalculando capa notas ficais de descrição livre.",
                                NotaFiscal = notaFiscalPisCofins.NumeroNotaFiscal
                            });

                            // Totals are reset and the next invoice's key is taken, or the blank
                            // model's values once the rows are exhausted.
                            acertaPisCofins = 0;
                            acertaCofins = 0;
                            vlBasePis = 0;
                            vlBaseCofins = 0;
                            notaFiscalAcertaPisCofins = notaFiscalPisCofins.NumeroNotaFiscal;
                            empresaNota = notaFiscalPisCofins.Empresa;
                            revendaNota = notaFiscalPisCofins.Revenda;
                            tipoTransacao = notaFiscalPisCofins.TipoTransacao;
                            serieNotaFiscal = notaFiscalPisCofins.SerieNotaFiscal;
                            contador = notaFiscalPisCofins.Contador;
                        }
                    }
                }

                // Vehicle pass. The join to VEI_VEICULO supplies NovoUsado, ValFcp is the sum of
                // four FCP columns with nulls as 0, and TotCustoMedio is read from the invoice
                // header, not from the vehicle line.
                if (recalculaNotaVeiculos)
                {
                    string Sql = @" select FMV.VAL_PIS ValPis,                                    
                                  FMV.VAL_COFINS ValCofins,   
                                  FMV.VAL_BASE_PIS ValBasePis,
                                  FMV.VAL_BASE_COFINS ValBaseCofins,                            
                                  FMV.EMPRESA Empresa,                                    
                                  FMV.REVENDA Revenda,                                    
                                  FMV.TIPO_TRANSACAO TipoTransacao,                             
                                  FMV.NUMERO_NOTA_FISCAL NumeroNotaFiscal,                         
                                  FMV.SERIE_NOTA_FISCAL SerieNotaFiscal,                          
                                  FMV.CONTADOR Contador,                                  
                                  FMV.ORDEM Ordem,                                      
                                  FMV.VAL_TOTAL ValTotal,                                  
                                  FMV.VAL_DESCONTO ValDesconto,                               
                                  FMV.VAL_ICMS ValIcms,                                   
                                  COALESCE(FMV.VAL_ICMS_COMB_POBREZA,0)+          
                                  COALESCE(FMV.VAL_FCP_EFETIVO,0)+COALESCE(FMV.VAL_FCP_OUTROS,0)+COALESCE(FMV.VAL_FCP_DIFERIDO,0) AS ValFcp, 
                                  FMC.TOT_MERCADORIA TotMercadoria,                             
                                  FMC.VAL_BASE_PIS ValBasePis,                               
                                  FMC.TOT_CUSTO_MEDIO TotCustoMedio,                            
                                  VEI.NOVO_USADO NovoUsado,                                 
                                  TT.TIPO Tipo,                                        
                                  TT.SUBTIPO_TRANSACAO SubtipoTransacao,                           
                                  TT.CALCULA_PIS_COFINS CalculaPisCofins,                          
                                  TT.EXCLUIR_FCP_BASE_PIS_COFINS ExcluirFcpBasePisCofins,                 
                                  TT.EXCLUIR_ICMS_BASE_PIS_COFINS ExcluirIcmsBasePisCofins                 
                           from   FAT_MOVIMENTO_VEICULO FMV,                      
                                  FAT_MOVIMENTO_CAPA FMC,                         
                                  VEI_VEICULO  VEI ,                              
                                  FAT_TIPO_TRANSACAO TT                           
                           where  FMC.EMPRESA = FMV.EMPRESA                       
                           and    FMC.REVENDA = FMV.REVENDA                       
                           and    FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO         
                           and    FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL 
                           and    FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL   
                           and    FMC.CONTADOR = FMV.CONTADOR                     
                           and    VEI.EMPRESA = FMV.EMPRESA                       
                           and    VEI.VEICULO = FMV.VEICULO                       
                           and    FMV.TIPO_TRANSACAO = TT.TIPO_TRANSACAO          
                           and    FMC.DTA_ENTRADA_SAIDA BETWEEN :dataInicio AND :dataFim                
                           and    FMC.STATUS = 'F'
                           and    FMC.EMPRESA = :empresa
                           and    FMC.REVENDA =  :revenda ";

                    if (notaFiscal != 0)
                        Sql += " AND FMC.NUMERO_NOTA_FISCAL = :notaFiscal ";

                    Sql += " ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.TIPO_TRANSACAO, FMC.CONTADOR ";

                    var notaFiscalVeiculoModels = DbContext.ObterLista<NotaFiscalVeiculoModel>(Sql, new { empresa, revenda, dataInicio = DataIni, dataFim = DataFim, notaFiscal = notaFiscal });

                    var notaFiscalVeiculo = notaFiscalVeiculoModels.ElementAtOrDefault(0) ?? new NotaFiscalVeiculoModel();

                    // Key fields of the invoice being totaled, compared with each next row to
                    // detect the break.
                    long notaFiscalAcertaPisCofins = notaFiscalVeiculo.NumeroNotaFiscal;
                    int empresaNota = notaFiscalVeiculo.Empresa;
                    int revendaNota = notaFiscalVeiculo.Revenda;
                    string tipoTransacao = notaFiscalVeiculo.TipoTransacao;
                    string serieNotaFiscal = notaFiscalVeiculo.SerieNotaFiscal;
                    int contador = notaFiscalVeiculo.Contador;

                    double acertaPisNota = 0, ValCofinsAcerta = 0, BasePisAcerta = 0, BaseCofinsAcerta = 0;
                    double valPis, valCofins, basePis, baseCofins;
                    int i = 0;

                    while (i < notaFiscalVeiculoModels.Count)
                    {
                        // Transaction types with CalculaPisCofins 'N' are written as zeros and add
                        // nothing to the header.
                        if (notaFiscalVeiculo.CalculaPisCofins == 'N')
                        {
                            valPis = 0;
                            valCofins = 0;
                            basePis = 0;
                            baseCofins = 0;
                        }
                        else
                        {
                            // NovoUsado 'N' uses total minus discount and the revenda's PctPis and
                            // PctCofins, with no ICMS or FCP exclusion and no floor at zero.
                            if (notaFiscalVeiculo.NovoUsado == 'N')
                            {
                                basePis = CNPUtils.RoundToCNP((double)(notaFiscalVeiculo.ValTotal - (notaFiscalVeiculo.ValDesconto ?? 0)), -2);
                                baseCofins = CNPUtils.RoundToCNP((double)(notaFiscalVeiculo.ValTotal - (notaFiscalVeiculo.ValDesconto ?? 0)), -2);
                                valPis = basePis * (pctPis / 100);
                                valPis = CNPUtils.RoundToCNP(valPis, -2);

                                valCofins = baseCofins * (pctCofins / 100);
                                valCofins = CNPUtils.RoundToCNP(valCofins, -2);
                            }
                            else
                            {
                                // Other NovoUsado values also subtract the header's TotCustoMedio
                                // and use the Usados rates. Example: ValTotal 50000, TotCustoMedio
                                // 45000 and ValDesconto 1000 give 4000; with ExcluirIcms 'S',
                                // ValIcms 500, ExcluirFcp 'S' and ValFcp 100 the base becomes
                                // 3400, and pctPisUsados 1.65 gives PIS of 56.10.
                                basePis = CNPUtils.RoundToCNP((double)(notaFiscalVeiculo.ValTotal - (notaFiscalVeiculo.TotCustoMedio ?? 0) - (notaFiscalVeiculo.ValDesconto ?? 0)), -2);
                                baseCofins = CNPUtils.RoundToCNP((double)(notaFiscalVeiculo.ValTotal - (notaFiscalVeiculo.TotCustoMedio ?? 0) - (notaFiscalVeiculo.ValDesconto ?? 0)), -2);
                                // FCP is subtracted only inside this branch, so it is excluded
                                // only when both the ICMS and FCP flags are 'S'; the FCP
                                // subtraction is not passed through RoundToCNP again.
                                if (notaFiscalVeiculo.ExcluirIcmsBasePisCofins == 'S')
                                {
                                    basePis = CNPUtils.RoundToCNP(basePis - (double)(notaFiscalVeiculo.ValIcms ?? 0), -2);
                                    basePis -= notaFiscalVeiculo.ExcluirFcpBasePisCofins == 'S' ? (double)(notaFiscalVeiculo.ValFcp ?? 0) : 0;
                                    baseCofins = CNPUtils.RoundToCNP(baseCofins - (double)(notaFiscalVeiculo.ValIcms ?? 0), -2);
                                    baseCofins -= notaFiscalVeiculo.ExcluirFcpBasePisCofins == 'S' ? (double)(notaFiscalVeiculo.ValFcp ?? 0) : 0;
                                }
                                // Negative bases become 0, e.g. when cost plus discount exceed the
                                // total, which also makes both values 0.
                                basePis = Math.Max(basePis, 0);
                                baseCofins = Math.Max(baseCofins, 0);

                                // A null Usados rate reads as 0, which gives a value of 0 on a
                                // non-zero base.
                                valPis = CNPUtils.RoundToCNP(basePis * ((pctPisUsados ?? 0) / 100), -2);
                                valCofins = CNPUtils.RoundToCNP(baseCofins * ((pctCofinsUsados ?? 0) / 100), -2);
                            }
                            acertaPisNota += valPis;
                            ValCofinsAcerta += valCofins;
                            BasePisAcerta += basePis;
                            BaseCofinsAcerta += baseCofins;
                        }

                        // Written for every line, including zeroed ones.
                        fatMovimentoVeiculoModulo.AtualizaImpostoVeiculo(new AtualizaImpostoVeiculoModel
                        {
                            Empresa = notaFiscalVeiculo.Empresa,
                            Revenda = notaFiscalVeiculo.Revenda,
                            TipoTransacao = notaFiscalVeiculo.TipoTransacao,
                            NumeroNotaFiscal = notaFiscalVeiculo.NumeroNotaFiscal,
                            SerieNotaFiscal = notaFiscalVeiculo.SerieNotaFiscal,
                            Contador = notaFiscalVeiculo.Contador,
                            Ordem = notaFiscalVeiculo.Ordem,
                            ValPis = valPis,
                            ValCofins = valCofins,
                            ValBasePis = basePis,
                            ValBaseCofins = baseCofins
                        });
                        i++;
                        notaFiscalVeiculo = notaFiscalVeiculoModels.ElementAtOrDefault(i) ?? new NotaFiscalVeiculoModel();

                        itensAcertados.Add(new AcertaPisCofinsItemModel
                        {
                            Indice = itensAcertados.Count + 1,
                            NotaFiscal = notaFiscalVeiculo.NumeroNotaFiscal,
                            Item = notaFiscalVeiculo.Ordem,
                            Tipo = 'V'
                        });

                        // Same invoice-break rule as services. The header holds the vehicle lines
                        // plus the parts, service and free-text lines already stored.
                        if (notaFiscalVeiculo.NumeroNotaFiscal != notaFiscalAcertaPisCofins ||
                            notaFiscalVeiculo.TipoTransacao != tipoTransacao ||
                            notaFiscalVeiculo.SerieNotaFiscal != serieNotaFiscal ||
                            notaFiscalVeiculo.Contador != contador ||
                            notaFiscalVeiculo.Empresa != empresaNota ||
                            notaFiscalVeiculo.Revenda != revendaNota ||
                            i >= notaFiscalVeiculoModels.Count)
                        {
                            // All three lookups use the key of the invoice being closed, not the
                            // row just fetched, and add to the vehicle totals gathered so far.
                            SomaImpostoOutrasLinhas("FAT_MOVIMENTO_ITEM", empresaNota, revendaNota, tipoTransacao, notaFiscalAcertaPisCofins, serieNotaFiscal, contador, ref acertaPisNota, ref ValCofinsAcerta, ref BasePisAcerta, ref BaseCofinsAcerta);
                            SomaImpostoOutrasLinhas("FAT_MOVIMENTO_SERVICO", empresaNota, revendaNota, tipoTransacao, notaFiscalAcertaPisCofins, serieNotaFiscal, contador, ref acertaPisNota, ref ValCofinsAcerta, ref BasePisAcerta, ref BaseCofinsAcerta);
                            SomaImpostoOutrasLinhas("FAT_MOVIMENTO_DESC_LIVRE", empresaNota, revendaNota, tipoTransacao, notaFiscalAcertaPisCofins, serieNotaFiscal, contador, ref acertaPisNota, ref ValCofinsAcerta, ref BasePisAcerta, ref BaseCofinsAcerta);

                            // This write replaces the totals the earlier passes stored on the same
                            // header.
                            fatMovimentoCapaModulo.AtualizaImpostoNota(new AtualizaImpostoNotaModel
                            {
                                Empresa = empresaNota,
                                Revenda = revendaNota,
                                TipoTransacao = tipoTransacao,
                                NumeroNotaFiscal = notaFiscalAcertaPisCofins,
                                SerieNotaFiscal = serieNotaFiscal,
                                Contador = contador,
                                ValPis = acertaPisNota,
                                ValCofins = ValCofinsAcerta,
                                ValBasePis = BasePisAcerta,
                                ValBaseCofins = BaseCofinsAcerta
                            });
                            // Totals are reset and the next invoice's key is taken, or the blank
                            // model's values once the rows are exhausted.
                            acertaPisNota = 0;
                            ValCofinsAcerta = 0;
                            BasePisAcerta = 0;
                            BaseCofinsAcerta = 0;
                            notaFiscalAcertaPisCofins = notaFiscalVeiculo.NumeroNotaFiscal;
                            empresaNota = notaFiscalVeiculo.Empresa;
                            revendaNota = notaFiscalVeiculo.Revenda;
                            tipoTransacao = notaFiscalVeiculo.TipoTransacao;
                            serieNotaFiscal = notaFiscalVeiculo.SerieNotaFiscal;
                            contador = notaFiscalVeiculo.Contador;
                        }
                    }

                    // Runs once per month whenever this pass is on, including when no rows were
                    // found. By then the key fields and totals hold what the last break left in
                    // them, or the blank model's values and zeros when the list was empty.
                    AcertaPisCofinsModels.Add(new AcertaPisCofinsModel
                    {
                        Indice = AcertaPisCofinsModels.Count + 1,
                        Operacao = "Recalculando capa notas ficais de Veículos.",
                        NotaFiscal = notaFiscalVeiculo.NumeroNotaFiscal
                    });

                    fatMovimentoCapaModulo.AtualizaImpostoNota(new AtualizaImpostoNotaModel
                    {
                        Empresa = empresaNota,
                        Revenda = revendaNota,
                        TipoTransacao = tipoTransacao,
                        NumeroNotaFiscal = notaFiscalAcertaPisCofins,
                        SerieNotaFiscal = serieNotaFiscal,
                        Contador = contador,
                        ValPis = acertaPisNota,
                        ValCofins = ValCofinsAcerta,
                        ValBasePis = BasePisAcerta,
                        ValBaseCofins = BaseCofinsAcerta
                    });
                }
                // IncrementaAnoMes advances anoProcessado/mesProcessado by one month, which is what
                // ends the while loop.
                // The mes argument is set to 0 before each call.
                int mes = 0;
                IncrementaAnoMes(ref anoProcessado, ref mesProcessado, ref mes);
            }
        }

        // Adds the PIS/COFINS already stored on one invoice's lines in the given table.
        private void SomaImpostoOutrasLinhas(string tabela, int empresaNota, int revendaNota, string tipoTransacao, long numeroNotaFiscal, string serieNotaFiscal, int contadorNota, ref double valPis, ref double valCofins, ref double basePis, ref double baseCofins)
        {
            // The table name is placed into the SQL text as is, since a table name cannot be a
            // bind parameter; every caller passes one of three fixed table names. The filters
            // select exactly one invoice by its full key.
            var sql = @"select sum(VAL_PIS)     ValPis,
                               sum(VAL_COFINS)  ValCofins,
                               sum(BASE_PIS)    BasePis,
                               sum(BASE_COFINS) BaseCofins
                          from " + tabela + @"
                         where EMPRESA = :empresaNota
                         AND   REVENDA = :revendaNota
                         AND   TIPO_TRANSACAO = :tipoTransacao
                         AND   NUMERO_NOTA_FISCAL = :numeroNotaFiscal
                         AND   SERIE_NOTA_FISCAL = :serieNotaFiscal
                         AND   CONTADOR = :contadorNota ";

            // The aggregate returns a single row even when no line matches, with nulls that the ??
            // 0 below turns into no change; the null check covers Obter returning nothing.
            var total = DbContext.Obter<TotalImpostoItemModel>(sql, new { empresaNota, revendaNota, tipoTransacao, numeroNotaFiscal, serieNotaFiscal, contadorNota });

            // Adds to the caller's totals rather than replacing them, so the caller must pass the
            // totals it has gathered for the same invoice whose key it passes.
            if (total != null)
            {
                valPis += (double)(total.ValPis ?? 0);
                valCofins += (double)(total.ValCofins ?? 0);
                basePis += (double)(total.BasePis ?? 0);
                baseCofins += (double)(total.BaseCofins ?? 0);
            }
        }
    }
}
