/*
 * Looks up values that vehicle formula calculations need: a bonus total from an imported sheet,
 * the date of a vehicle's freight invoice, a reference date chosen by a formula line's Referencia
 * code, the periods of a subsidy, and the net internal-sale amount for a chassis. BuscaReferencia
 * treats the class-level Veiculo and FormulaLinha fields as a one-entry cache and calls LerVeiculo
 * or LerFormulaLinha only when the requested key differs from what they hold. BuscaVendaInterna
 * reads FormulaLinha without reloading it, so the field has to hold the intended formula line
 * before that call, usually after a BuscaReferencia call for the same line. Some lookups go
 * through DbContext with bound parameters; others build the SQL text with embedded values and run
 * it on Conexao.GetInstance(). Every method wraps any failure in BeltaroException, with a message
 * that ends with the original exception's message.
 */
namespace MelveLin.Veiculo.Modulo
{
    #region Includes
    using MelveLin.Infra.Modulos;
    using MelveLin.DTO.Models.Veiculo;
    using MelveLin.ExceptionManager;
    using System;
    using MelveLin.DTO.Models.Geral;
    using System.Collections.Generic;
    using MelveLin.Utils;
    using System.Data;
    using MelveLin.Utils.CNPComponentes;
    using System.Data.Common;
    using MelveLin.DTO.Models;
    using MelveLin.Infra.Utils;
    using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
    using MelveLin.DTO.Interfaces;
    #endregion

    public partial class VeiculoCompartilhadoModulo : BaseModulo, IVeiculoCompartilhadoModulo
    {
        #region Métodos

        #region Veiculo

        /// <summary>
        /// Sums all bonus rows for the vehicle and bonus code whose import date is on or before the
        /// processing date. The company, vehicle and code are bound parameters, but the date is
        /// written into the SQL text by CNPUtils.DataPSql, which is told which engine it is writing
        /// for.
        /// </summary>
        public decimal BuscaVeiBonusPlanilha(int pfEmpresa, string pfVeiculo, string pfCodBonus, DateTime pfDataProcessamento)
        {
            try
            {
                // Any engine that is not Oracle is given to the date formatter as SQL Server.
                string vBancoDados = DbContext.IsOracle() ? "ORACLE" : "SQLSERVER";
                string vsSql = @"select sum(VALOR_BONUS) VALOR_BONUS
                                  from VEI_PLANILHA_BONUS
                                 where EMPRESA    = :Empresa
                                   and VEICULO    = :Veiculo
                                   and COD_BONUS  = :CodBonus
                                   and DTA_IMPORTACAO <= " + CNPUtils.DataPSql(pfDataProcessamento, vBancoDados);

                // No transaction is passed, so this read does not take part in any transaction the
                // caller holds on DbContext.
                return DbContext.ExecuteScalar<decimal>(vsSql, new { Empresa = pfEmpresa, Veiculo = pfVeiculo, CodBonus = pfCodBonus });
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar valor do bonus na tabela VEI_PLANILHA_BONUS." + e.Message, (string)null);
            }
        }

        /// <summary>
        /// Returns the entry/exit date of the freight invoice whose full key (company, branch,
        /// number, series, transaction type and counter) is stored on the vehicle row.
        /// </summary>
        public DateTime BuscaDataNfFrete(int pfEmpresa, string pfVeiculo)
        {
            try
            {
                bool lSql = DbContext.IsOracle();
                // The left outer join keeps the vehicle row even when no invoice matches that key;
                // DTA_FRETE is then null.
                string vsSql = @"	select f.DTA_ENTRADA_SAIDA DTA_FRETE
                                     from VEI_VEICULO v
                                     left outer join FAT_MOVIMENTO_CAPA f
                                     on (f.EMPRESA = v.EMPRESA_NFFRETE and
                                         f.REVENDA = v.REVENDA_NFFRETE and
                                         f.NUMERO_NOTA_FISCAL = v.NUMERO_NOTA_FISCAL_NFFRETE and
                                         f.SERIE_NOTA_FISCAL = v.SERIE_NOTA_FISCAL_NFFRETE and
                                         f.TIPO_TRANSACAO = v.TIPO_TRANSACAO_NFFRETE and
                                         f.CONTADOR = v.CONTADOR_NFFRETE)
                                     where v.VEICULO = :Veiculo
                                         and v.EMPRESA = :Empresa";
                return DbContext.ExecuteScalar<DateTime>(vsSql, new { Empresa = pfEmpresa, Veiculo = pfVeiculo });
            }
            catch (Exception e)
            {
                throw new BeltaroException("Falha ao buscar data do frete na tabela FAT_MOVIMENTO_CAPA." + e.Message, (string)null);
            }
        }

        /// <summary>
        /// Returns a date picked by the Referencia code of one formula line. It starts from a fixed
        /// default and replaces it only in the cases below. The default is also returned when the
        /// vehicle or the formula line cannot be loaded, or when the code is not handled.
        /// </summary>
        public DateTime BuscaReferencia(string pfVeiculo, string pfFormula, int pfEmpresa, int pfLinha, DateTime pfDataProcessamento)
        {
            try
            {
                // Default returned whenever no branch below assigns a date.
                DateTime vlReferencia = new DateTimeBeltaro(30, 12, 1899, 12, 0, 0).ToDateTime();
                // Veiculo holds one cached vehicle and is dropped as soon as a different vehicle
                // code is requested.
                if (Veiculo != null && Veiculo.Veiculo != pfVeiculo)
                {
                    Veiculo = null;
                }
                if (Veiculo == null)
                {
                    // Loads the vehicle into the Veiculo field. If the field is still null
                    // afterwards, the switch is skipped and the default is returned.
                    LerVeiculo(pfEmpresa, pfVeiculo, true);
                }
                // The cached formula line is reused only when company, formula and line number all
                // match the request.
                if (FormulaLinha != null)
                {
                    if (FormulaLinha.Empresa != pfEmpresa || FormulaLinha.Formula != pfFormula || FormulaLinha.LinhaFormula != pfLinha)
                    {
                        FormulaLinha = null;
                    }
                }
                if (FormulaLinha == null)
                {
                    LerFormulaLinha(pfEmpresa, pfFormula, pfLinha);
                }
                if (Veiculo != null && FormulaLinha != null)
                {
                    switch (FormulaLinha.Referencia)
                    {
                        // These codes go straight to break and keep the default date, like any
                        // code not listed.
                        case 'D':
                        case 'E':
                        case 'T':
                        case 'U':
                            break;
                        // One month after the sale date, or after the processing date while the
                        // vehicle is unsold, on the configured day. For example, a sale on the
                        // 31st of a month that is followed by a 30-day month gives the 30th after
                        // AddMonths(1), and with Dia unset the day stays 30.
                        case 'S':
                            {
                                DateTime vlDtReferencia = Veiculo.DtaVenda ?? pfDataProcessamento;
                                vlDtReferencia = vlDtReferencia.AddMonths(1);
                                int vlpDia = vlDtReferencia.Day;
                                // Dia, when set, replaces the day of the month taken from the
                                // shifted date.
                                if (FormulaLinha.Dia != null)
                                {
                                    vlpDia = FormulaLinha.Dia.Value;
                                }
                                // Caps the day at UltimoDia().Day of the target month, so the
                                // constructor below is never given a larger day than that.
                                if (vlpDia > vlDtReferencia.UltimoDia().Day)
                                {
                                    vlpDia = vlDtReferencia.UltimoDia().Day;
                                }
                                // Built with zero hours, minutes and seconds, so any time part of
                                // the source date is dropped.
                                vlReferencia = new DateTimeBeltaro(vlpDia, vlDtReferencia.Month, vlDtReferencia.Year, 0, 0, 0).ToDateTime();
                                break;
                            }
                        // Same day rules as 'S', but in the month of the sale or processing date
                        // itself, with no month shift.
                        case 'C':
                            {
                                DateTime vlDtReferencia = Veiculo.DtaVenda ?? pfDataProcessamento;
                                int vlpDia = vlDtReferencia.Day;
                                if (FormulaLinha.Dia != null)
                                {
                                    vlpDia = FormulaLinha.Dia.Value;
                                }
                                if (vlpDia > vlDtReferencia.UltimoDia().Day)
                                {
                                    vlpDia = vlDtReferencia.UltimoDia().Day;
                                }
                                vlReferencia = new DateTimeBeltaro(vlpDia, vlDtReferencia.Month, vlDtReferencia.Year, 0, 0, 0).ToDateTime();
                                break;
                            }
                        case 'G':
                            {
                                // Unlike 'S', there is no fallback date. .Value throws when
                                // DtaFatFabrica is null, and the catch below rethrows that as
                                // BeltaroException.
                                DateTime vlDtReferencia = Veiculo.DtaFatFabrica.Value;
                                vlDtReferencia = vlDtReferencia.AddMonths(1);
                                int vlpDia = vlDtReferencia.Day;
                                if (FormulaLinha.Dia != null)
                                {
                                    vlpDia = FormulaLinha.Dia.Value;
                                }
                                if (vlpDia > vlDtReferencia.UltimoDia().Day)
                                {
                                    vlpDia = vlDtReferencia.UltimoDia().Day;
                                }
                                vlReferencia = new DateTimeBeltaro(vlpDia, vlDtReferencia.Month, vlDtReferencia.Year, 0, 0, 0).ToDateTime();
                                break;
                            }
                        // Same day rules as 'G', but in the month of the factory invoice date
                        // itself.
                        case 'H':
                            {
                                DateTime vlDtReferencia = Veiculo.DtaFatFabrica.Value;
                                int vlpDia = vlDtReferencia.Day;
                                if (FormulaLinha.Dia != null)
                                {
                                    vlpDia = FormulaLinha.Dia.Value;
                                }
                                if (vlpDia > vlDtReferencia.UltimoDia().Day)
                                {
                                    vlpDia = vlDtReferencia.UltimoDia().Day;
                                }
                                vlReferencia = new DateTimeBeltaro(vlpDia, vlDtReferencia.Month, vlDtReferencia.Year, 0, 0, 0).ToDateTime();
                                break;
                            }
                        case 'F':
                            {
                                // Returns the factory invoice date unchanged, time included, with
                                // no day adjustment.
                                vlReferencia = Veiculo.DtaFatFabrica.Value;
                                break;
                            }
                        case 'I':
                            {
                                // Also throws through .Value when the start date is null, which
                                // ends in the catch below.
                                vlReferencia = Veiculo.DtaInicioCorrecao.Value;
                                break;
                            }
                        case 'B':
                            {
                                // For 'B', 'R' and 'V', a null date keeps the default instead of
                                // raising an error.
                                if (Veiculo.DtaFimCorrecao != null)
                                    vlReferencia = Veiculo.DtaFimCorrecao.Value;

                                break;
                            }
                        case 'R':
                            {
                                if (Veiculo.DtaRecompra != null)
                                    vlReferencia = Veiculo.DtaRecompra.Value;

                                break;
                            }
                        case 'V':
                            {
                                if (Veiculo.DtaVenda != null)
                                    vlReferencia = Veiculo.DtaVenda.Value;

                                break;
                            }
                    }
                }
                return vlReferencia;
            }
            catch (Exception e)
            {
                // The original exception is not attached; only its message is appended to the
                // text.
                throw new BeltaroException("Falha ao buscar data de referência. " + e.Message, (string)null);
            }
        }
        #endregion

        #region Subsidio
        /// <summary>
        /// Lists the periods of one subsidy for a company, ordered by PERIODO. Both values are
        /// written into the SQL text: the company as a number, and the subsidy code inside quotes
        /// with each single quote doubled. For example, O'B becomes 'O''B'.
        /// </summary>
        public List<SubsidioPeriodoModel> ObterSubsidioPeriodo(int Empresa, string Subsidio)
        {
            try
            {
                string vsSql = $@"select EMPRESA,
                                       SUBSIDIO,
                                       PERIODO,
                                       INICIO,
                                       FINAL,
                                       PER_SUBSIDIO PerSubsidio
                                  from VEI_SUBSIDIO_PERIODO 
                                 where EMPRESA = {Empresa}
                                   and SUBSIDIO = '{Subsidio?.Replace("'", "''")}'
                                 order by PERIODO";

                // Runs on the Conexao singleton rather than on this module's DbContext.
                return Conexao.GetInstance().ObterLista<SubsidioPeriodoModel>(vsSql);
            }
            catch (Exception exc)
            {
                throw new BeltaroException("Falha ao buscar períodos do Subsídio: " + Subsidio + " tabela VEI_SUBSIDIO_PERIODO. " + exc.Message, (string)null);
            }
        }
        #endregion

        #region Venda Interna
        /// <summary>
        /// Builds the date-range condition that is appended to the internal-sale queries. 'N'
        /// filters on FMC1.DTA_ENTRADA_SAIDA, and any other value, including null, filters on
        /// CCO.DTA_CONTATO, so the calling query must define the alias the text names. Adding a
        /// zero TimeSpan leaves any time part of pfDataFabrica as it is. The end bound adds
        /// 23:59:59 to pfDataVenda, so it reaches the last second of the sale day only when
        /// pfDataVenda is at midnight.
        /// </summary>
        private string TrataDataOs(char? dtaInventarioVeiculo, DateTime pfDataFabrica, DateTime pfDataVenda, string BancoDados)
        {
            switch (dtaInventarioVeiculo)
            {
                case 'N':
                    {
                        return $@"  AND FMC1.DTA_ENTRADA_SAIDA between {CNPUtils.DataHoraPSql(pfDataFabrica + new TimeSpan(00, 00, 00), BancoDados)}
                                                    AND {CNPUtils.DataHoraPSql(pfDataVenda + new TimeSpan(23, 59, 59), BancoDados)}";
                    }
                default:
                    {
                        return $@" AND CCO.DTA_CONTATO between {CNPUtils.DataHoraPSql(pfDataFabrica + new TimeSpan(00, 00, 00), BancoDados)}
                                                    AND {CNPUtils.DataHoraPSql(pfDataVenda + new TimeSpan(23, 59, 59), BancoDados)}";
                    }
            }
        }

        /// <summary>
        /// Computes the net internal-sale amount for a chassis between the factory date and the
        /// sale date. It adds item totals of finalised internal-sale invoices and subtracts returns
        /// of those invoices. When the formula line asks for it, it also adds service totals,
        /// subtracts service returns and, depending on a workshop setting, includes internal
        /// service orders. Each part contributes rows to one UNION query; the rows are summed here
        /// and the sign is flipped before returning.
        /// </summary>
        public decimal BuscaVendaInterna(int pfEmpresa, string pfChassi, string pfTransVendaInterna, DateTime pfDataFabrica, DateTime pfDataVenda, char? tipoDataOs = null)
        {
            try
            {
                decimal vlVendaInterna = new decimal();
                // Engine name read from the connection, used to format every date literal below.
                string vBancoDados = Conexao.GetInstance().BancoDeDados;

                // With no transaction list the IN clauses become IN ( null ). Under SQL comparison
                // rules that matches no row, so every part filtered by the list contributes
                // nothing.
                if (string.IsNullOrEmpty(pfTransVendaInterna))
                {
                    pfTransVendaInterna = "null";
                }

                // Single quotes are doubled because the chassis is embedded in several query texts
                // as a quoted literal.
                pfChassi = pfChassi?.Replace("'", "''");

                // An explicit tipoDataOs takes precedence. Otherwise the DTA_INVENTARIO_VEICULO
                // parameter read through VeiParametroModulo decides which date TrataDataOs filters
                // on.
                var tipoDataDeFechamentoDaOS = tipoDataOs ?? new VeiParametroModulo().ObterParametro<char?>(pfEmpresa, 1, "DTA_INVENTARIO_VEICULO");

                var sql = $@"SELECT SERVICO_INTERNO
                                  FROM OFI_PARAMETRO
                                 WHERE EMPRESA = {pfEmpresa}
                                   AND REVENDA = 1";

                var data = Conexao.GetInstance().GetData(sql);
                // Rows[0] throws when OFI_PARAMETRO has no row for the company, and the catch
                // reports that failure. Only the value "S" counts as true.
                var considerarServicosInternosEmFat = data.Tables[0].Rows[0]["SERVICO_INTERNO"].ToString() == "S";

                // COALESCE makes a null setting read as 'N'. 'N' adds a condition that limits the
                // attendances to the given company.
                sql = $@"SELECT COALESCE(BUSCA_DESPESA_EMPRESAS,'N') BUSCA_DESPESA_EMPRESAS
                           FROM VEI_PARAMETRO
                          WHERE EMPRESA = {pfEmpresa}
                            AND REVENDA = 1";

                data = Conexao.GetInstance().GetData(sql);
                var buscaDespesaEmpresas = data.Tables[0].Rows[0]["BUSCA_DESPESA_EMPRESAS"].ToString();

                // First part: the sum of item value minus discount plus freight on finalised
                // invoices (STATUS 'F') of type 'S' whose transaction is in the internal-sale
                // list. Each invoice is linked to an attendance on this chassis through the
                // invoice's contact.
                sql = $@"SELECT SUM(COALESCE(FMI.VAL_TOTAL_REAL_ITEM,0) -
                                COALESCE(FMI.VAL_DESCONTO,0) +
                                COALESCE(FMI.VAL_FRETE,0)) VAL_INTERNA
                           FROM FAT_MOVIMENTO_ITEM FMI,
                                FAT_MOVIMENTO_CAPA FMC1,
                                OFI_ATENDIMENTO ATE,
                                FAT_TIPO_TRANSACAO TT,
                                CAC_CONTATO CCO
                          WHERE FMC1.EMPRESA            = FMI.EMPRESA
                            AND FMC1.REVENDA            = FMI.REVENDA
                            AND FMC1.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                            AND FMC1.SERIE_NOTA_FISCAL  = FMI.SERIE_NOTA_FISCAL
                            AND FMC1.TIPO_TRANSACAO     = FMI.TIPO_TRANSACAO
                            AND FMC1.CONTADOR           = FMI.CONTADOR
                            AND FMC1.EMPRESA            = ATE.EMPRESA
                            AND FMC1.REVENDA            = ATE.REVENDA
                            AND FMC1.CONTATO            = ATE.CONTATO
                            AND FMC1.EMPRESA            = CCO.EMPRESA
                            AND FMC1.REVENDA            = CCO.REVENDA
                            AND FMC1.CONTATO            = CCO.CONTATO 
                            {(buscaDespesaEmpresas == "N" ? $" AND ATE.EMPRESA = {pfEmpresa} " : "")}
                            AND ATE.CHASSI              =  '{pfChassi}'";
                // The date condition is inserted here, in the middle of the WHERE clause. Both
                // aliases it may name, FMC1 and CCO, are in this FROM list.
                sql += TrataDataOs(tipoDataDeFechamentoDaOS, pfDataFabrica, pfDataVenda, vBancoDados);
                // After a UNION, this adds one negated total per finalised invoice that has
                // FATOPERACAO_ORIGINAL set, of type 'E' and subtype 'D'. Its original invoice must
                // be finalised, in the internal-sale list, and linked to an attendance on this
                // chassis. This part always filters on CCO's contact date, whatever TrataDataOs
                // would choose.
                sql += $@"   AND FMC1.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO
                            AND FMC1.STATUS = 'F'
                            AND TT.TIPO     = 'S'
                            AND TT.TIPO_TRANSACAO IN ( {pfTransVendaInterna})
                         UNION
                         SELECT distinct FMI_NFDEV.VALOR
                           FROM FAT_MOVIMENTO_CAPA FMC_NFDEV
                          inner join (select FMI.EMPRESA,
                                             FMI.REVENDA,
                                             FMI.NUMERO_NOTA_FISCAL,
                                             FMI.SERIE_NOTA_FISCAL,
                                             FMI.TIPO_TRANSACAO,
                                             FMI.CONTADOR,
                                             sum(coalesce(FMI.VAL_TOTAL_REAL_ITEM, 0) - coalesce(FMI.VAL_DESCONTO, 0) + coalesce(FMI.VAL_FRETE, 0)) * -1 VALOR
                                        from FAT_MOVIMENTO_ITEM FMI
                                       group by FMI.EMPRESA,
                                                FMI.REVENDA,
                                                FMI.NUMERO_NOTA_FISCAL,
                                                FMI.SERIE_NOTA_FISCAL,
                                                FMI.TIPO_TRANSACAO,
                                                FMI.CONTADOR) FMI_NFDEV on (FMI_NFDEV.EMPRESA = FMC_NFDEV.EMPRESA
                                                                       and  FMI_NFDEV.REVENDA = FMC_NFDEV.REVENDA
                                                                       and  FMI_NFDEV.NUMERO_NOTA_FISCAL = FMC_NFDEV.NUMERO_NOTA_FISCAL
                                                                       and  FMI_NFDEV.SERIE_NOTA_FISCAL = FMC_NFDEV.SERIE_NOTA_FISCAL
                                                                       and  FMI_NFDEV.TIPO_TRANSACAO = FMC_NFDEV.TIPO_TRANSACAO
                                                                       and  FMI_NFDEV.CONTADOR = FMC_NFDEV.CONTADOR
                                                                       and  FMC_NFDEV.FATOPERACAO_ORIGINAL is not null
                                                                       and  FMC_NFDEV.STATUS = 'F')
                          inner join (select CC.EMPRESA,
                                             CC.REVENDA,
                                             CC.CONTATO,
                                             CC.DTA_CONTATO
                                        from CAC_CONTATO CC
                                       WHERE CC.DTA_CONTATO between {CNPUtils.DataHoraPSql(pfDataFabrica + new TimeSpan(00, 00, 00), vBancoDados)}
                                                                AND {CNPUtils.DataHoraPSql(pfDataVenda + new TimeSpan(23, 59, 59), vBancoDados)}) CC_NFDEV on (CC_NFDEV.EMPRESA = FMC_NFDEV.EMPRESA
                                                                                                                                                         and  CC_NFDEV.REVENDA = FMC_NFDEV.REVENDA
                                                                                                                                                         and  CC_NFDEV.CONTATO = FMC_NFDEV.CONTATO)
                          inner join (select FMC.EMPRESA,
                                             FMC.REVENDA,
                                             FMC.NUMERO_NOTA_FISCAL,
                                             FMC.SERIE_NOTA_FISCAL,
                                             FMC.TIPO_TRANSACAO,
                                             FMC.CONTADOR,
                                             FMC.FATOPERACAO,
                                             FMC.STATUS,
                                             FMC.CONTATO
                                        from FAT_MOVIMENTO_CAPA FMC) FMC_NFORI on (FMC_NFORI.EMPRESA = FMC_NFDEV.EMPRESA and
                                                                                   FMC_NFORI.REVENDA = FMC_NFDEV.REVENDA and
                                                                                   FMC_NFORI.FATOPERACAO = FMC_NFDEV.FATOPERACAO_ORIGINAL and
                                                                                   FMC_NFORI.STATUS = 'F' and
                                                                                   FMC_NFORI.TIPO_TRANSACAO IN ({pfTransVendaInterna}))
                          inner join (select FMI.EMPRESA,
                                             FMI.REVENDA,
                                             FMI.NUMERO_NOTA_FISCAL,
                                             FMI.SERIE_NOTA_FISCAL,
                                             FMI.TIPO_TRANSACAO,
                                             FMI.CONTADOR
                                        from FAT_MOVIMENTO_ITEM FMI) FMI_NFORI on (FMI_NFORI.EMPRESA = FMC_NFDEV.EMPRESA
                                                                              and  FMI_NFORI.REVENDA = FMC_NFDEV.REVENDA
                                                                              and  FMI_NFORI.NUMERO_NOTA_FISCAL = FMC_NFDEV.NUMERO_NOTA_FISCAL
                                                                              and  FMI_NFORI.SERIE_NOTA_FISCAL = FMC_NFDEV.SERIE_NOTA_FISCAL
                                                                              and  FMI_NFORI.TIPO_TRANSACAO = FMC_NFDEV.TIPO_TRANSACAO
                                                                              and  FMI_NFORI.CONTADOR = FMC_NFDEV.CONTADOR)
                          inner join (select OA.EMPRESA,
                                             OA.REVENDA,
                                             OA.CONTATO,
                                             OA.CHASSI
                                        from OFI_ATENDIMENTO OA
                                       WHERE OA.CHASSI =  '{pfChassi}'
                                       {(buscaDespesaEmpresas == "N" ? $" AND OA.EMPRESA = {pfEmpresa} " : "")}) OA on (OA.EMPRESA = FMC_NFORI.EMPRESA
                                                                                                                   and  OA.REVENDA = FMC_NFORI.REVENDA
                                                                                                                   and  OA.CONTATO = FMC_NFORI.CONTATO)
                          inner join (select FTT.TIPO_TRANSACAO,
                                             FTT.TIPO,
                                             FTT.SUBTIPO_TRANSACAO
                                        from FAT_TIPO_TRANSACAO FTT
                                       where FTT.TIPO = 'E'
                                         and FTT.SUBTIPO_TRANSACAO = 'D') FTT on (FTT.TIPO_TRANSACAO = FMC_NFDEV.TIPO_TRANSACAO) ";

                // The service parts are added only when the cached formula line has
                // SomaServicosVendaInterna set to 'S'. A null FormulaLinha throws here and ends in
                // the catch.
                if (FormulaLinha.SomaServicosVendaInterna == 'S')
                {
                    // Service totals: service value minus discount on finalised internal-sale
                    // invoices, tied to the chassis in the same way as the item sum.
                    sql += $@" UNION
                              SELECT SUM(COALESCE(FMS.VAL_REAL_TOTAL,0) -
                                     COALESCE(FMS.VAL_DESCONTO,0)) VAL_INTERNA
                                FROM FAT_MOVIMENTO_SERVICO FMS,
                                     FAT_MOVIMENTO_CAPA FMC1,
                                     OFI_ATENDIMENTO ATE,
                                     FAT_TIPO_TRANSACAO TT,
                                     CAC_CONTATO CCO
                               WHERE FMC1.EMPRESA            = FMS.EMPRESA
                                 AND FMC1.REVENDA            = FMS.REVENDA
                                 AND FMC1.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL
                                 AND FMC1.SERIE_NOTA_FISCAL  = FMS.SERIE_NOTA_FISCAL
                                 AND FMC1.TIPO_TRANSACAO     = FMS.TIPO_TRANSACAO
                                 AND FMC1.CONTADOR           = FMS.CONTADOR
                                 AND FMC1.EMPRESA            = ATE.EMPRESA
                                 AND FMC1.REVENDA            = ATE.REVENDA
                                 AND FMC1.CONTATO            = ATE.CONTATO
                                 AND FMC1.EMPRESA            = CCO.EMPRESA
                                 AND FMC1.REVENDA            = CCO.REVENDA
                                 AND FMC1.CONTATO            = CCO.CONTATO
                                 {(buscaDespesaEmpresas == "N" ? $" AND ATE.EMPRESA = {pfEmpresa} " : "")}
                                 AND ATE.CHASSI              = '{pfChassi}'";
                    sql += TrataDataOs(tipoDataDeFechamentoDaOS, pfDataFabrica, pfDataVenda, vBancoDados);
                    // Then a negated sum of services on finalised return invoices (type 'E',
                    // subtype 'D'). The original invoice is found through FATOPERACAO_ORIGINAL,
                    // and its attendance supplies the chassis.
                    sql += @" AND FMC1.TIPO_TRANSACAO     = TT.TIPO_TRANSACAO
                                 AND FMC1.STATUS = 'F'
                                 AND TT.TIPO     = 'S'
                                 AND TT.TIPO_TRANSACAO IN (" + pfTransVendaInterna + @")
                             UNION
                             SELECT SUM(COALESCE(FMS.VAL_REAL_TOTAL,0) -
                                        COALESCE(FMS.VAL_DESCONTO,0)) * -1
                               FROM FAT_MOVIMENTO_SERVICO FMS,
                                    FAT_MOVIMENTO_CAPA FMC1,
                                    FAT_MOVIMENTO_CAPA FMCORI,
                                    OFI_ATENDIMENTO ATE,
                                    FAT_TIPO_TRANSACAO TT,
                                    CAC_CONTATO CCO
                               WHERE FMC1.EMPRESA               = FMS.EMPRESA
                                 AND FMC1.REVENDA               = FMS.REVENDA
                                 AND FMC1.NUMERO_NOTA_FISCAL    = FMS.NUMERO_NOTA_FISCAL
                                 AND FMC1.SERIE_NOTA_FISCAL     = FMS.SERIE_NOTA_FISCAL
                                 AND FMC1.TIPO_TRANSACAO        = FMS.TIPO_TRANSACAO
                                 AND FMC1.CONTADOR              = FMS.CONTADOR
                                 AND FMC1.EMPRESA               = FMCORI.EMPRESA
                                 AND FMC1.REVENDA               = FMCORI.REVENDA
                                 AND FMC1.FATOPERACAO_ORIGINAL  = FMCORI.FATOPERACAO
                                 AND FMCORI.EMPRESA             = ATE.EMPRESA
                                 AND FMCORI.REVENDA             = ATE.REVENDA
                                 AND FMCORI.CONTATO             = ATE.CONTATO
                                 AND FMC1.EMPRESA               = CCO.EMPRESA
                                 AND FMC1.REVENDA               = CCO.REVENDA
                                 AND FMC1.CONTATO               = CCO.CONTATO";
                    // In this part FMC1 is the return invoice, so with 'N' the range applies to
                    // the return's own entry/exit date.
                    sql += TrataDataOs(tipoDataDeFechamentoDaOS, pfDataFabrica, pfDataVenda, vBancoDados);
                    sql += $@" {(buscaDespesaEmpresas == "N" ? $" AND ATE.EMPRESA = {pfEmpresa} " : "")}
                                 AND ATE.CHASSI                 = '{pfChassi}'
                                 AND FMC1.TIPO_TRANSACAO        = TT.TIPO_TRANSACAO
                                 AND FMC1.FATOPERACAO_ORIGINAL IS NOT NULL
                                 AND FMC1.STATUS = 'F'
                                 AND TT.TIPO    = 'E'
                                 AND TT.SUBTIPO_TRANSACAO = 'D' ";

                    // Internal service orders are summed directly only when the workshop setting
                    // does not already count internal services on invoices.
                    if (!considerarServicosInternosEmFat)
                    {
                        // For each order, T1 sums service value times quantity and T2 sums
                        // discounts, both over services whose solicitation has TIPO_SERVICO_OS
                        // 'I'. Their difference is summed across this chassis's orders, and an
                        // order with no such services adds 0.
                        sql += @"  UNION
                                      SELECT SUM(COALESCE(COALESCE((T1.VALOR), 0) - (T2.VALOR), 0)) VAL_TOTAL_SERVICOS
                                        FROM
		                                     OFI_ORDEM_SERVICO OS
                                        LEFT OUTER JOIN (
	                                        SELECT
		                                        OSO.NRO_OS,
		                                        OSO.REVENDA,
		                                        OSO.EMPRESA,
		                                        SUM(COALESCE(VAL_DESCONTO, 0)) VALOR
	                                        FROM
		                                        OFI_SERVICO_OS OSO
	                                        WHERE
		                                        OSO.NRO_SOLICITACAO IN (
		                                        SELECT
			                                        NRO_SOLICITACAO
		                                        FROM
			                                        OFI_SOLICITACAO
		                                        WHERE
			                                        EMPRESA = OSO.EMPRESA
			                                        AND REVENDA = OSO.REVENDA
			                                        AND CONTATO = OSO.CONTATO
			                                        AND TIPO_SERVICO_OS = 'I')
	                                        GROUP BY
		                                        OSO.EMPRESA,
		                                        OSO.REVENDA,
		                                        OSO.NRO_OS) T2 ON
	                                        ( T2.EMPRESA = OS.EMPRESA
		                                        AND T2.REVENDA = OS.REVENDA
		                                        AND T2.NRO_OS = OS.NRO_OS )
                                        LEFT OUTER JOIN (
	                                        SELECT
		                                        OSO.NRO_OS,
		                                        OSO.REVENDA,
		                                        OSO.EMPRESA,
		                                        SUM(VAL_SERVICO * QUANTIDADE) VALOR
	                                        FROM
		                                        OFI_SERVICO_OS OSO
	                                        WHERE
		                                        OSO.NRO_SOLICITACAO IN (
		                                        SELECT
			                                        NRO_SOLICITACAO
		                                        FROM
			                                        OFI_SOLICITACAO
		                                        WHERE
			                                        EMPRESA = OSO.EMPRESA
			                                        AND REVENDA = OSO.REVENDA
			                                        AND CONTATO = OSO.CONTATO
			                                        AND TIPO_SERVICO_OS = 'I')
	                                        GROUP BY
		                                        OSO.EMPRESA,
		                                        OSO.REVENDA,
		                                        OSO.NRO_OS) T1 ON
	                                        ( T1.EMPRESA = OS.EMPRESA
		                                        AND T1.REVENDA = OS.REVENDA
		                                        AND T1.NRO_OS = OS.NRO_OS ),
                                           CAC_CONTATO       CCO,
                                           OFI_ATENDIMENTO   ATE
                                     where ATE.EMPRESA = OS.EMPRESA
                                       and ATE.REVENDA = OS.REVENDA
                                       and ATE.CONTATO = OS.CONTATO
                                       and CCO.EMPRESA = OS.EMPRESA
                                       and CCO.REVENDA = OS.REVENDA
                                       and CCO.CONTATO = OS.CONTATO";
                        // This part has no FMC1 alias, so 'N' is passed as null to make
                        // TrataDataOs filter on CCO.DTA_CONTATO.
                        sql += TrataDataOs(tipoDataDeFechamentoDaOS == 'N' ? null : tipoDataDeFechamentoDaOS, pfDataFabrica, pfDataVenda, vBancoDados);
                        sql += $@" AND ATE.CHASSI = '{pfChassi}'
                                       and OS.SITUACAO_OS = 9
                                       and OS.SERVICO_INTERNO = 9
                                       and OS.TRANSACAO_INTERNA in ({pfTransVendaInterna}) ";
                    }
                }
                // Every part of the UNION takes its column name from the first SELECT, so each row
                // is read through VAL_INTERNA.
                data = Conexao.GetInstance().GetData(sql);
                if (data.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in data.Tables[0].Rows)
                    {
                        // Each row is one part's subtotal or one return total, and they are added
                        // up here.
                        vlVendaInterna += row["VAL_INTERNA"].ToString().ToDecimal();
                    }
                }
                // The sign is flipped at the end. For example, a sale row of 1000 and a return row
                // of -200 add up to 800, and the method returns -800.
                vlVendaInterna *= -1;
                return vlVendaInterna;
            }
            catch (Exception e)
            {
                // As in the other lookups, only the original message is kept, appended to a fixed
                // text.
                throw new BeltaroException("Falha ao buscar valor de venda interna. " + e.Message, (string)null);
            }
        }
        #endregion
        #endregion
    }
}
