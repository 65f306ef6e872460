/*
 * Validates EFD-Reinf payment events against billing and Reinf tables and repairs their stored
 * establishment data. The instance methods each run one query through the inherited DbContext, and
 * most of them log the SQL text through GravarLog first. Some report problems as message strings,
 * some return a boolean, and some throw BeltaroException with an REINFxxxx code. The static entry
 * point RetornarParametrosIniciais turns request dates and companies into ParametrosIniciais, then
 * calls AvaliarConsistencias. AvaliarConsistencias runs its period checks in a fixed order through
 * the shared static instance, which has no caller transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using System.Data;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using System.Transactions;

namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    /// <summary>
    /// Inherits DbContext from BaseModulo; every query method can join a caller's transaction
    /// through its optional IDbTransaction argument.
    /// </summary>
    public class FatEfdReinfConsistencias : BaseModulo
    {
        /// <summary>
        /// Database identifier read from ConexaoDat at construction; it is handed to CNPUtils and
        /// FatEfdReinfUtils so that date literals and year/month filters are generated in that
        /// database's SQL dialect.
        /// </summary>
        private readonly string BancoDeDados;
        /// <summary>
        /// Shared instance built with the parameterless constructor; the static
        /// AvaliarConsistencias method needs it to reach the instance query methods.
        /// </summary>
        private static readonly FatEfdReinfConsistencias EfdConsistencias = new FatEfdReinfConsistencias();

        /// <summary>
        /// Chains to the context constructor with null and then reads the database identifier
        /// again, so both constructors end with the same value.
        /// </summary>
        public FatEfdReinfConsistencias() : this(null)
        {
            BancoDeDados = ConexaoDat.BancoDados;
        }
        /// <summary>
        /// Field initializer, so the logger exists before either constructor body runs; every query
        /// below is logged through it before execution.
        /// </summary>
        private readonly FatEFDReinfLogs GravarLog = new FatEFDReinfLogs();

        public FatEfdReinfConsistencias(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            BancoDeDados = ConexaoDat.BancoDados;
        }

        #region Dao

        /// <summary>
        /// Looks up a natural-income code in the Reinf payment-code table;
        /// ConsisteNaturezaRendimento only uses whether a row comes back, not the PF/PJ flags.
        /// </summary>
        private const string sql_NatRend = @"select FCPR.BENEFICIARIO_PF as BeneficiarioPf, FCPR.BENEFICIARIO_PJ as BeneficiarioPj from FAT_CODIGO_PAGTO_REINF FCPR
 where FCPR.COD_RENDIMENTO = :natRend";

        /// <summary>
        /// Returns null when the code is acceptable and a message otherwise, so callers test for
        /// null rather than an empty string.
        /// </summary>
        public string ConsisteNaturezaRendimento(string natRend, string codigoEvento)
        {
            string sMsg = null;
            // Any event code first needs the nature code to exist in the table; the 4040
            // restriction below is applied only after that.
            var rend = DbContext.Obter<FatEfdEvtNaturezaRendimento>(sql_NatRend,
                new
                {
                    natRend = natRend
                });

            if (rend == null)
            {
                // Appending to a null string in C# yields just the literal, so the result is
                // exactly this message.
                sMsg += "Natureza de rendimento [" + natRend + "] não encontrada na tabela de Natureza de Rendimento (Tabela-01)";
                return sMsg;
            }
            else if (codigoEvento.Equals("4040"))
            {
                // For event 4040 only natures 19001 and 19009 pass; any other code that does exist
                // in the table still gets the incompatibility message.
                if (!natRend.Equals("19001") && !natRend.Equals("19009"))
                {
                    sMsg += "Natureza de rendimento [" + natRend + "] incompativel com o tipo de pessoa";
                }
            }
            return sMsg;
        }

        /// <summary>
        /// Returns an empty string when the nature code is valid on the generating date and a
        /// message naming the invoice otherwise; the invoice number and series are used only in
        /// that message.
        /// </summary>
        public string ConsisteVigenciaNaturezaRendimento(string dtFg, string natRend, string nroNfse, string serieNfse, IDbTransaction transaction = null)
        {
            // dtFg is parsed with the current culture's rules and then embedded three times as a
            // dialect-specific literal built by CNPUtils.DataHoraPSql.
            DateTime? dtfgConvert = Convert.ToDateTime(dtFg);
            // A code counts as valid when its validity starts on or before the date and either has
            // no end or ends on or after it; for example, a start before the date with a null end
            // passes.
            var sqlVigenciaNR = $@"  SELECT COUNT(*) as qtdReg
                             FROM FAT_CODIGO_PAGTO_REINF
                            WHERE((DTA_VALIDADE_INI <= ({CNPUtils.DataHoraPSql((DateTime?)dtfgConvert, BancoDeDados)}) 
                              AND DTA_VALIDADE_FIM IS NULL) OR
                                  (DTA_VALIDADE_INI <= ({CNPUtils.DataHoraPSql((DateTime?)dtfgConvert, BancoDeDados)}) 
                              AND DTA_VALIDADE_FIM >= ({CNPUtils.DataHoraPSql((DateTime?)dtfgConvert, BancoDeDados)})))
                              AND COD_RENDIMENTO = :natRend ";
            GravarLog.GravarLogSQLeJSON(sqlVigenciaNR, "VerificarSeEventoExiste");
            // Only natRend is referenced as a bind parameter; the date reaches the query through
            // the literals above.
            int existe = DbContext.ExecuteScalar<int>(sqlVigenciaNR, new { DtFg = dtfgConvert, natRend }, transaction);

            if (existe == 0)
            {
                return $"A nota fiscal {nroNfse} / {serieNfse} não permite utilizar o código de natureza de rendimento {natRend} devido a data de vigencia";
            }

            return "";
        }

        /// <summary>
        /// Builds the list of events to repair for a period. The first branch takes events recorded
        /// in efd_eventos with the establishment's own name. The second takes return rows with no
        /// efd_eventos record and pairs them with the matrix's name.
        /// </summary>
        private List<FatEFDReinfEventosModel> ListaEmpresasIDs(string periodoApuracao, string cnpjMatriz, IDbTransaction transaction = null)
        {
            var sql = @"SELECT
                            ee.nrinsc_ideestab CnpjEstab
                            ,ee.idevento IdEvento
                            ,gr.razao_social RazaoSocial
                        FROM
                            efd_eventos        ee
                            ,efd_evtret_retorno eer
                            ,ger_revenda gr
                        WHERE
                                ee.idevento = eer.id_evento
                            AND eer.perapur = :periodoApuracao
                            AND ee.nrinsc_ideestab = gr.cnpj
                        UNION
                        SELECT
                            eer.nr_insc_estab CnpjEstab
                            ,eer.id_evento IdEvento
                            ,gr.razao_social RazaoSocial
                        FROM
                            efd_evtret_retorno eer
                            ,ger_revenda gr
                        WHERE
                                eer.perapur = :periodoApuracao
                            AND gr.cnpj = :cnpjMatriz
                            AND NOT EXISTS (
                                SELECT
                                    ee.idevento
                                FROM
                                    efd_eventos ee
                                WHERE
                                    ee.idevento = eer.id_evento
                            )";
            // UNION removes duplicate rows between the two branches; in the second branch
            // CnpjEstab may be empty, and AtualizarEfdEvtRetRetorno then falls back to the matrix
            // CNPJ.
            var listaCnpjs = DbContext.ObterLista<FatEFDReinfEventosModel>(sql, new { periodoApuracao = periodoApuracao, cnpjMatriz = cnpjMatriz }, transaction);
            // An empty result is treated as an error, so callers never receive an empty list.
            if (listaCnpjs == null || listaCnpjs.Count <= 0)
            {
                throw new BeltaroException("[Erro REINF0013] Não encontrou nenhum CNPJ cadastro na tabela de clientes");
            }
            return listaCnpjs;
        }

        /// <summary>
        /// Rewrites the establishment identification of every return row in the period inside one
        /// transaction; either all rows are updated or none are.
        /// </summary>
        public void AtualizarEfdEvtRetRetorno(string periodoApuracao, string cnpjMatriz, string razaoSocialMatriz)
        {
            var trans = DbContext.BeginTrasaction();
            try
            {
                // The lookup runs on the same transaction, so its REINF0013 error also triggers
                // the rollback below and is rewrapped with this method's message.
                var empresasIDs = ListaEmpresasIDs(periodoApuracao, cnpjMatriz, trans);
                var nrInscEstab = "";
                var razaoSocial = "";
                var sql = "";

                foreach (var evento in empresasIDs)
                {
                    // Blank establishment data falls back to the matrix values passed in, so every
                    // row ends with a CNPJ and a name.
                    nrInscEstab = string.IsNullOrWhiteSpace(evento.CnpjEstab) ? cnpjMatriz : evento.CnpjEstab;
                    razaoSocial = string.IsNullOrWhiteSpace(evento.RazaoSocial) ? razaoSocialMatriz : evento.RazaoSocial;

                    #region AtualizarEfdEvtRetRetorno
                    // Inscription type is always set to 1, the CNPJ type, because the value
                    // written is always a CNPJ taken from the lists above.
                    sql = @"UPDATE efd_evtret_retorno
                            SET tp_insc_estab = 1
                                ,nr_insc_estab = :cnpj
                                ,nm_razao_estab = :razaoSocial
                            WHERE ID_EVENTO = :IdEvento";

                    GravarLog.GravarLogSQLeJSON(sql, "Consistencia-AtualizarEfdEvtRetRetorno");
                    DbContext.Execute(sql, new { cnpj = nrInscEstab, IdEvento = evento.IdEvento, razaoSocial = razaoSocial }, trans);
                    #endregion
                }
                // Commits through the context rather than through the local transaction object;
                // the rollback below follows the same pattern.
                DbContext.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Any failure, including one from the lookup, undoes all updates before the
                // exception is rewrapped, and the original message is kept.
                DbContext.RollbackTransaction();
                throw new BeltaroException($"Erro ao atualizar AtualizarEfdEvtRetRetorno.\n {ex.Message}");
            }
        }

        /// <summary>
        /// Counts return rows in the period; the optional filters apply only when an event code is
        /// given.
        /// </summary>
        public bool VerificarSeEvtRetRetornoTemConteudoNoPeriodo(string periodoApuracao, string evento = null, string centralizado = null, string nrInscEstab = null, IDbTransaction transaction = null)
        {
            var sql = @"SELECT COUNT(*)
                          FROM EFD_EVTRET_RETORNO EER
                        WHERE EER.PERAPUR = :periodoApuracao";

            if (!string.IsNullOrWhiteSpace(evento))
            {
                // For 4040 only rows with no beneficiary document are counted.
                if (evento.Equals("4040"))
                {
                    sql += $" AND EER.CNPJCPFBENEF IS NULL";
                }
                // The establishment filter applies only to the exact lowercase flag "n"; "N" or
                // any other value leaves every establishment in the count.
                if (!string.IsNullOrWhiteSpace(centralizado) && centralizado.Equals("n") && !string.IsNullOrWhiteSpace(nrInscEstab))
                {
                    sql += $" AND EER.NR_INSC_ESTAB = :nrInscEstab";
                }
            }
            GravarLog.GravarLogSQLeJSON(sql, "VerificarSeEvtRetRetornoTemConteudoNoPeriodo");
            // nrInscEstab is always bound, even when the SQL does not reference it.
            int existeEve = DbContext.ExecuteScalar<int>(sql, new { periodoApuracao, nrInscEstab }, transaction);

            return existeEve > 0;
        }

        /// <summary>
        /// True when an event already linked in EFD_EVENTOS exists for this period, beneficiary and
        /// establishment; rows without an EFD_EVENTOS record are ignored because of the inner join.
        /// </summary>
        public bool VerificarSeBeneficiarioEEstabelecimentoJaForamEnviados(string periodoApuracao, string nrInscEstab = null, string cnpjBenef = null, IDbTransaction transaction = null)
        {
            // The establishment is required and missing input fails early; a null beneficiary
            // simply matches nothing, because SQL equality with NULL is never true.
            if (string.IsNullOrWhiteSpace(nrInscEstab))
            {
                throw new BeltaroException("[Erro REINF0018] O campo de Número de inscrição do estabelecimento [NRINSCESTAB] não foi preenchido na tela do EFD-REINF. Favor, preencher e gravar o evento novamente.");
            }

            var sql = @"SELECT EER.ID_EVENTO
                          FROM EFD_EVTRET_RETORNO EER
                        INNER JOIN EFD_EVENTOS EE ON (EE.IDEVENTO = EER.ID_EVENTO)
                        WHERE EER.PERAPUR = :periodoApuracao
                        AND EER.CNPJCPFBENEF = :cnpjBenef
                        AND EER.NR_INSC_ESTAB = :nrInscEstab";

            GravarLog.GravarLogSQLeJSON(sql, "VerificarSeEvtRetRetornoTemConteudoNoPeriodo");
            // Takes the first ID returned; a null or blank result means nothing has been sent yet.
            string idEvento = DbContext.ExecuteScalar<string>(sql, new { periodoApuracao, nrInscEstab, cnpjBenef }, transaction);

            return !string.IsNullOrWhiteSpace(idEvento);
        }

        /// <summary>
        /// Detects return rows whose establishment is still empty; AvaliarConsistencias uses it to
        /// decide whether AtualizarEfdEvtRetRetorno must run.
        /// </summary>
        public bool VerificarSeEvtRetRetornoTemNrInscEstabVaziaNoPeriodo(string periodoApuracao, IDbTransaction transaction = null)
        {
            var sql = @"SELECT COUNT(*)
                          FROM EFD_EVTRET_RETORNO EER
                         WHERE EER.PERAPUR = :periodoApuracao
                           AND EER.NR_INSC_ESTAB IS NULL";
            GravarLog.GravarLogSQLeJSON(sql, "VerificarSeEvtRetRetornoTemNrInscEstabVaziaNoPeriodo");
            int existeRegVazio = DbContext.ExecuteScalar<int>(sql, new { periodoApuracao }, transaction);

            return existeRegVazio > 0;
        }

        /// <summary>
        /// True means there is nothing to check: either no retention block, or all four PCC values
        /// (aggregated, CSLL, PIS and COFINS) are blank.
        /// </summary>
        private static bool ValidarRetencoes(Retencoes ret)
        {
            if (ret == null)
            {
                return true;
            }
            if (!string.IsNullOrWhiteSpace(ret.VlrAgreg) ||
                !string.IsNullOrWhiteSpace(ret.VlrCSLL) ||
                !string.IsNullOrWhiteSpace(ret.VlrPP) ||
                !string.IsNullOrWhiteSpace(ret.VlrCofins))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks that the way PCC is reported matches the beneficiary's setting in
        /// FAT_PESSOA_JURIDICA. 'I' means individual values, and an aggregated value above zero is
        /// rejected. 'A' is the default when the column is null, and it needs a non-zero aggregated
        /// value.
        /// </summary>
        public bool VerificarValorPccAgregadoOuIndividual(string cnpjBenef, Retencoes ret, IDbTransaction transaction = null)
        {
            if (ValidarRetencoes(ret))
            {
                return true;
            }
            // coalesce makes a beneficiary with no setting behave as 'A'.
            var sql = @"SELECT coalesce(FPJ.FAT_AGREGAR_PCC_REINF,'A') 
                          FROM FAT_PESSOA_JURIDICA FPJ 
                         WHERE FPJ.CGC = :cnpjBenef";

            GravarLog.GravarLogSQLeJSON(sql, "VerificarValorPccAgregadoOuIndividual");
            var agregado = DbContext.Obter<string>(sql, new { cnpjBenef }, transaction);

            // Only the aggregated value decides the result; the individual CSLL, PIS and COFINS
            // values only trigger the check through ValidarRetencoes.
            var valor = FatEfdReinfUtils.ToDecimal(ret.VlrAgreg);

            // Example: setting 'I' with an aggregated value of 150 gives false; setting 'A' with a
            // blank aggregated value but a filled CSLL value gives false; setting 'A' with 150
            // gives true.
            if ("I".Equals(agregado) && valor > 0)
            {
                return false;
            }
            else if( "A".Equals(agregado) && (valor == null || valor == 0))
            {
                return false;
            }

            // Any other setting value, including a lookup that returns nothing, passes.
            return true;
        }

        /// <summary>
        /// Builds a query that returns the largest of three counts, so any one source with a match
        /// makes the result positive.
        /// </summary>
        private static string RetornarSqlBeneficiarioDistribuido(string evento, string bancoDeDados)
        {
            var sqlVerificarPossuiNFNoPeriodo = @"  SELECT max(X.CONTADOR) 
                             FROM (SELECT count(*) as CONTADOR
                                     FROM FAT_MOVIMENTO_CAPA FMC
                                    INNER JOIN GER_REVENDA GR ON (GR.CNPJ = :nrInscEstab)";

            // Event 4010 concerns individuals and joins by CPF; every other event joins legal
            // entities by CNPJ.
            if (evento.Equals("4010"))
                sqlVerificarPossuiNFNoPeriodo += " INNER JOIN FAT_PESSOA_FISICA F ON (F.CPF = :cnpjBenef)";
            else
                sqlVerificarPossuiNFNoPeriodo += " INNER JOIN FAT_PESSOA_JURIDICA F ON(F.CGC = :cnpjBenef)";

            // Counts billed invoices (STATUS F, CANCELAR E) of the establishment's company and
            // branch for the beneficiary in the year/month. The filter text comes from
            // FatEfdReinfUtils in the configured dialect, and only transaction types with
            // UTILIZA_DESPESAS = 'S' are included.
            sqlVerificarPossuiNFNoPeriodo += @" WHERE FMC.EMPRESA = GR.EMPRESA
                         AND FMC.REVENDA = GR.REVENDA
                         AND FMC.CLIENTE = F.CLIENTE
                         AND " + FatEfdReinfUtils.RetornarTipoAnoMes(bancoDeDados) + @"
                         AND FMC.STATUS = 'F'
		                 AND FMC.CANCELAR = 'E'
		                 AND FMC.TIPO_TRANSACAO = (
			                 SELECT TIPO_TRANSACAO
			                 FROM FAT_TIPO_TRANSACAO
			                 WHERE TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
			                 AND UTILIZA_DESPESAS = 'S'
		                 )";
            // For 4010 an invoice qualifies through income tax or a Reinf payment code; other
            // events also accept PIS, COFINS or CSLL withholding.
            if (evento.Equals("4010"))
                sqlVerificarPossuiNFNoPeriodo += @" AND (coalesce(FMC.VAL_IMPOSTO_RENDA,0) > 0
		                        OR  coalesce(FMC.CODIGOS_PAGTO_IR_REINF, 0) <> 0)";
            else
                sqlVerificarPossuiNFNoPeriodo += @" AND (coalesce(FMC.VAL_IMPOSTO_RENDA,0) > 0
		                        OR  coalesce(FMC.CODIGOS_PAGTO_IR_REINF, 0) <> 0
                                OR  coalesce(FMC.VAL_PIS_SUBST_TRIBUTARIA,0) > 0
		                        OR  coalesce(FMC.VAL_COFINS_SUBST_TRIBUTA,0) > 0 OR COALESCE(FMC.VAL_CSLL,0) > 0)";

            // The second count matches a payment already recorded in EFD_INFOPGTO by invoice
            // number, series and generating date. The third count matches return rows for the
            // beneficiary, establishment and period. UNION may merge equal counts, but MAX is
            // unaffected.
            sqlVerificarPossuiNFNoPeriodo += @" union
                             SELECT count(*) as CONTADOR 
                               FROM EFD_INFOPGTO EINF 
                              WHERE EINF.NRINSCESTAB = :nrInscEstab
                                AND EINF.NRONFSE = :nroNfse
                                AND EINF.SERIENFSE = :serieNfse
                                AND EINF.DTFG = :dtFg
                            union                
                            SELECT count(*) as CONTADOR
                              FROM EFD_EVTRET_RETORNO EER
                             WHERE EER.CNPJCPFBENEF  = :cnpjBenef
                               AND EER.NR_INSC_ESTAB = :nrInscEstab
                               AND EER.PERAPUR = :perApur) X ";
            return sqlVerificarPossuiNFNoPeriodo;
        }

        /// <summary>
        /// Same invoice count as the distributed query; the other two union members both count
        /// matching return rows. No EFD_INFOPGTO lookup is made, so invoice number, series and date
        /// play no part in this form.
        /// </summary>
        private static string RetornarSqlBeneficiarioCentralizado(string evento, string bancoDeDados)
        {
            var sqlVerificarPossuiNFNoPeriodo = @"  SELECT max(X.CONTADOR)
                             FROM (SELECT count(*) as CONTADOR
                                     FROM FAT_MOVIMENTO_CAPA FMC
                                    INNER JOIN GER_REVENDA GR ON (GR.CNPJ = :nrInscEstab)";

            if (evento.Equals("4010"))
                sqlVerificarPossuiNFNoPeriodo += " INNER JOIN FAT_PESSOA_FISICA F ON (F.CPF = :cnpjBenef)";
            else
                sqlVerificarPossuiNFNoPeriodo += " INNER JOIN FAT_PESSOA_JURIDICA F ON (F.CGC = :cnpjBenef)";
            sqlVerificarPossuiNFNoPeriodo += @" WHERE FMC.EMPRESA = GR.EMPRESA
                             AND FMC.REVENDA = GR.REVENDA
                             AND FMC.CLIENTE = F.CLIENTE
                             AND " + FatEfdReinfUtils.RetornarTipoAnoMes(bancoDeDados) + @"
                             AND FMC.STATUS = 'F'
		                     AND FMC.CANCELAR = 'E'
		                     AND FMC.TIPO_TRANSACAO = (
			                 SELECT TIPO_TRANSACAO
			                 FROM FAT_TIPO_TRANSACAO
			                 WHERE TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
			                 AND UTILIZA_DESPESAS = 'S'
		                     )";
            if (evento.Equals("4010"))
                sqlVerificarPossuiNFNoPeriodo += @" AND (coalesce(FMC.VAL_IMPOSTO_RENDA,0) > 0
		                        OR  coalesce(FMC.CODIGOS_PAGTO_IR_REINF, 0) <> 0)";
            else
                sqlVerificarPossuiNFNoPeriodo += @" AND (coalesce(FMC.VAL_IMPOSTO_RENDA,0) > 0
		                        OR  coalesce(FMC.CODIGOS_PAGTO_IR_REINF, 0) <> 0
                                OR  coalesce(FMC.VAL_PIS_SUBST_TRIBUTARIA,0) > 0
		                        OR  coalesce(FMC.VAL_COFINS_SUBST_TRIBUTA,0) > 0 OR COALESCE(FMC.VAL_CSLL,0) > 0)";

            sqlVerificarPossuiNFNoPeriodo += @" union
                             SELECT  count(*) as CONTADOR
                               FROM EFD_EVTRET_RETORNO EER 
                              WHERE EER.NR_INSC_ESTAB = :nrInscEstab
                                AND EER.CNPJCPFBENEF = :cnpjBenef
                                AND EER.PERAPUR = :perApur
                            union                
                            SELECT count(*) as CONTADOR
                              FROM EFD_EVTRET_RETORNO EER
                             WHERE EER.CNPJCPFBENEF  = :cnpjBenef
                               AND EER.NR_INSC_ESTAB = :nrInscEstab
                               AND EER.PERAPUR = :perApur) X";
            return sqlVerificarPossuiNFNoPeriodo;
        }

        /// <summary>
        /// Builds the parameters for event 4020, where the beneficiary is a legal entity. PerApur
        /// is expected as yyyy-MM: Ano drops the last three characters and Mes takes the two
        /// characters at index 5. The payment's establishment is kept apart from the event's
        /// establishment so that the check can choose between them.
        /// </summary>
        public static FatEfdReinfParamConsistencia MontarParamerosPossuiNfPeriodo(FatEvtPgtoCredPJRequest regEvento, string centralizaMatriz, string BancoDeDados, MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020.InfoPgto pgto)
        {
            string Ano, Mes, DtFG;
            Ano = regEvento.PerApur.Substring(0, regEvento.PerApur.Length - 3);
            Mes = regEvento.PerApur.Substring(5, 2);
            // The generating date is reformatted as yyyy/MM/dd; in .NET custom formats the slash
            // becomes the current culture's date separator.
            DtFG = Convert.ToDateTime(pgto.DtFG).ToString("yyyy/MM/dd").ToString();

            FatEfdReinfParamConsistencia param = new FatEfdReinfParamConsistencia
            {
                Ano = Ano,
                Mes = Mes,
                evento = "4020",
                DtFg = DtFG,
                CentralizaMatriz = centralizaMatriz,
                BancoDeDados = BancoDeDados,
                NroNfse = pgto.NroNfse,
                SerieNfse = pgto.SerieNfse,
                PgtoNrInscEstab = pgto.NrInscEstab,
                NrInscEstab = regEvento.NrInscEstab,
                PerApur = regEvento.PerApur,
                CpfCnpjBenef = regEvento.IdeBenef.CnpjBenef,
            };
            return param;
        }

        /// <summary>
        /// Same construction for event 4010, where the beneficiary is an individual identified by
        /// CPF; the payment DTO's property names differ from the 4020 version.
        /// </summary>
        public static FatEfdReinfParamConsistencia MontarParamerosPossuiNfPeriodo(FatEvtPgtoCredPFRequest regEvento, string centralizaMatriz, string BancoDeDados, MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010.InfoPgto pgto)
        {
            string Ano, Mes, DtFG;
            Ano = regEvento.PerApur.Substring(0, regEvento.PerApur.Length - 3);
            Mes = regEvento.PerApur.Substring(5, 2);
            DtFG = Convert.ToDateTime(pgto.DtFg).ToString("yyyy/MM/dd").ToString();

            FatEfdReinfParamConsistencia param = new FatEfdReinfParamConsistencia
            {
                Ano = Ano,
                Mes = Mes,
                evento = "4010",
                DtFg = DtFG,
                CentralizaMatriz = centralizaMatriz,
                BancoDeDados = BancoDeDados,
                NroNfse = pgto.NroNFSe,
                SerieNfse = pgto.SerieNFSe,
                PgtoNrInscEstab = pgto.NrInscEstab,
                NrInscEstab = regEvento.NrInscEstab,
                PerApur = regEvento.PerApur,
                CpfCnpjBenef = regEvento.IdeBenef.CPFBenef,
            };
            return param;
        }

        /// <summary>
        /// A lowercase comparison makes "S" and "s" both select centralized mode. Centralized mode
        /// checks the event's (matrix) establishment with the centralized query. Any other value
        /// checks the payment's establishment with the distributed query.
        /// </summary>
        public bool VerificarSeBeneficiarioPossuiNFNoPeriodo(FatEfdReinfParamConsistencia param, IDbTransaction transaction = null)
        {
            var nrInscEstab = param.CentralizaMatriz.ToLower().Equals("s") ? param.NrInscEstab : param.PgtoNrInscEstab;
            string sqlVerificarPossuiNFNoPeriodo;
            if (param.CentralizaMatriz.ToLower().Equals("s"))
                sqlVerificarPossuiNFNoPeriodo = RetornarSqlBeneficiarioCentralizado(param.evento, param.BancoDeDados);
            else
                sqlVerificarPossuiNFNoPeriodo = RetornarSqlBeneficiarioDistribuido(param.evento, param.BancoDeDados);

            GravarLog.GravarLogSQLeJSON(sqlVerificarPossuiNFNoPeriodo, "VerificarSeBeneficiarioPossuiNFNoPeriodo");

            // The anonymous object's property names must match the bind names in the generated
            // SQL, including Ano and Mes for the year/month filter; unused ones are harmless.
            int existe = DbContext.ExecuteScalar<int>(sqlVerificarPossuiNFNoPeriodo, new { nrInscEstab, cnpjBenef = param.CpfCnpjBenef, param.Ano, param.Mes, param.PerApur, param.NroNfse, param.SerieNfse, param.DtFg }, transaction);

            return existe > 0;
        }


        /// <summary>
        /// True when a return row with this event ID exists; a null ID matches nothing in SQL.
        /// </summary>
        public bool VerificarSeEventoExiste(string iD = null, IDbTransaction transaction = null)
        {
            var sql = @"SELECT COUNT(*)
                          FROM EFD_EVTRET_RETORNO EER
                        WHERE EER.ID_EVENTO = :iD";

            GravarLog.GravarLogSQLeJSON(sql, "VerificarSeEventoExiste");
            int existeEve = DbContext.ExecuteScalar<int>(sql, new { iD }, transaction);

            return existeEve > 0;
        }

        /// <summary>
        /// True when at least one return row in the period was prepared in centralized mode; the
        /// flag is compared as uppercase 'S' only.
        /// </summary>
        public bool ConsistirSeEventoEhCentralizadoOuNao(string periodoApuracao, IDbTransaction transaction = null)
        {
            var sql = @"SELECT COUNT(*)
                        FROM EFD_EVTRET_RETORNO EER
                        WHERE EER.PERAPUR = :periodoApuracao
                        AND EER.CENTRALIZA_MATRIZ = 'S'";

            GravarLog.GravarLogSQLeJSON(sql, "ConsistirSeEventoEhCentralizadoOuNao");
            int existeEve = DbContext.ExecuteScalar<int>(sql, new { periodoApuracao }, transaction);

            return existeEve > 0;
        }
        /// <summary>
        /// Returns the company name registered for the establishment CNPJ, or whatever Obter yields
        /// when no branch matches.
        /// </summary>
        public string BuscarRazaoSocialEstab(string nrInscEstab, IDbTransaction transaction = null)
        {
            var sql = @" SELECT GR.RAZAO_SOCIAL 
                           FROM GER_REVENDA GR
                          WHERE GR.CNPJ = :nrInscEstab";


            GravarLog.GravarLogSQLeJSON(sql, "BuscarRazaoSocialEstab");
            var razao_social = DbContext.Obter<string>(sql, new { nrInscEstab }, transaction);

            return razao_social;
        }
        /// <summary>
        /// The legal-entity query is the default; event 4010 switches to individuals by CPF. Both
        /// take the name from FAT_CLIENTE.
        /// </summary>
        public string BuscarNomeBeneficiario(string cnpjCpfBenef, string evento, IDbTransaction transaction = null)
        {
            var sql = @" SELECT FC.NOME
                           FROM FAT_PESSOA_JURIDICA FPJ 
                          INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = FPJ.CLIENTE)
                          WHERE FPJ.CGC = :cnpjCpfBenef";
            if (evento.Equals("4010"))
            {
                sql = @" SELECT FC.NOME
                           FROM FAT_PESSOA_FISICA FPF
                          INNER JOIN FAT_CLIENTE FC ON(FC.CLIENTE = FPF.CLIENTE)
                          WHERE FPF.CPF = :cnpjCpfBenef";
            }

            GravarLog.GravarLogSQLeJSON(sql, "BuscarNomeBeneficiario");
            var benef = DbContext.Obter<string>(sql, new { cnpjCpfBenef }, transaction);

            return benef;
        }

        /// <summary>
        /// Follows the same convention as ConsisteNaturezaRendimento: null when the beneficiary's
        /// name is found, a message when it is not.
        /// </summary>
        public string ConsisteNomeBeneficiario(string cnpjCpfBenef, string evento, IDbTransaction transaction = null)
        {
            string sMsg = null;
            if (BuscarNomeBeneficiario(cnpjCpfBenef, evento, transaction) == null)
            {
                sMsg += "Beneficiário [" + cnpjCpfBenef + "] não foi encontrado na tabela FAT-CLIENTE";
                return sMsg;
            }
            return sMsg;
        }

        #endregion

        #region consistir
        /// <summary>
        /// Checks run in order and the first failure throws. Duplicate CNPJs among branches are
        /// always checked, using the first eight digits of the matrix CNPJ. If the period has no
        /// return rows, the method stops there. Otherwise blank establishments are filled, and then
        /// the configured mode must match the existing rows.
        /// </summary>
        public static void AvaliarConsistencias(string dataPeriodo, GerRevendaModulo dadosDaEmpresa, string centralizaMatriz)
        {
            // Regra que consiste se existem empresas (de mesma empresa ou empresa diferente) com CNPJ igual no cadastro
            if (new GerRevendaModulo().ConsistirCnpjNaGerRevenda(dadosDaEmpresa.CnpjMatriz.Substring(0, 8)))
            {
                throw new BeltaroException("[Erro REINF0019] Identificado que no cadastro de Empresas e Revendas, existem revendas (de mesma empresa ou empresa diferente) com CNPJ igual. Favor, faça a correção do seu cadastro, pois, não podem haver revendas com mesmo CNPJ.");
            }

            // Regra que consiste se já foi gerado eventos(aberturas) para o período informado
            if (!EfdConsistencias.VerificarSeEvtRetRetornoTemConteudoNoPeriodo(dataPeriodo))
            {
                // With no events yet for the period there is nothing to compare the mode against,
                // so any setting is accepted.
                return;
            }

            // Regra que consiste se existe algum evento com NR_INSC_ESTAB vazio que deveria ser preenchido
            if (EfdConsistencias.VerificarSeEvtRetRetornoTemNrInscEstabVaziaNoPeriodo(dataPeriodo))
            {
                // Runs before the mode check so that repaired rows are present before the period
                // is examined further.
                EfdConsistencias.AtualizarEfdEvtRetRetorno(dataPeriodo, dadosDaEmpresa.CnpjMatriz, dadosDaEmpresa.RazaoSocial);
            }

            var evenCentral = EfdConsistencias.ConsistirSeEventoEhCentralizadoOuNao(dataPeriodo);
            // A setting of "s" conflicts when no existing row is centralized; a setting of "n"
            // conflicts when any existing row is. Values other than s or n pass either way.
            if (centralizaMatriz.ToLower().Equals("s") && !evenCentral)
            {
                throw new BeltaroException($"[Erro REINF0011] Para o período {dataPeriodo} já existe evento preparado na forma DISTRIBUÍDA por estabelecimento. Você deve alterar o cadastro em [APOIO -> PARÂMETROS DE COMUNICAÇÃO -> GERAL, campo 'Centraliza Informações na Matriz'] como N-NÃO");
            }
            else if (centralizaMatriz.ToLower().Equals("n") & evenCentral)
            {
                throw new BeltaroException($"[Erro REINF0012] Para o período {dataPeriodo} já existe evento preparado na forma CENTRALIZADA na matriz. Você deve alterar o cadastro em [APOIO -> PARÂMETROS DE COMUNICAÇÃO -> GERAL, campo 'Centraliza Informações na Matriz'] como S-SIM");
            }
        }

        /// <summary>
        /// Finds the EFD_NFS row matching ID, inscription type, beneficiary, invoice number and
        /// series; when one is found, ExisteRegEfdNfs is 1. The event code only labels the log
        /// entry.
        /// </summary>
        public VerificaSeExisteRegEfdNfs IdentificarEfdNfs(string id, string cnpjBenef, string nroNfse, string serieNfse, string tpInsc, string codEvento, IDbTransaction transaction)
        {
            var sql = @"select ENFS.ID,
                             case when ENFS.ID IS NOT NULL  then 1 else 0 end as ExisteRegEfdNfs
                           from EFD_NFS ENFS 
                         where ENFS.ID = :id
                           and ENFS.TPINSC = :tpInsc
                           and ENFS.NRINSC = :cnpjBenef
                           and ENFS.NUMDOCTO = :nroNfse
                           and ENFS.SERIE  = :serieNfse";

            GravarLog.GravarLogSQLeJSON(sql, "[" + codEvento + "]  - IdentificarEfdNfs");
            return DbContext.Obter<VerificaSeExisteRegEfdNfs>(sql, new { id = id, cnpjBenef = cnpjBenef, nroNfse = nroNfse, serieNfse = serieNfse, tpInsc = tpInsc }, transaction);
        }

        /// <summary>
        /// The first company in the list has priority. If the list is empty, the CNPJ root is taken
        /// from the event ID. Input that gives neither raises REINF0010.
        /// </summary>
        public static string RetornarCnpjDaRequest(List<Empresa> Empresas, string Id)
        {
            string cnpj = string.Empty;
            if (Empresas == null || Empresas.Count == 0)
            {
                if (string.IsNullOrWhiteSpace(Id))
                {
                    throw new BeltaroException("[Erro REINF0010] ID ou CNPJ(s) do(s) evento(s) não informado(s) pela aplicação EFD-REINF WEB.");
                }
            }

            // A list whose first CNPJ is blank is rejected even when an ID is also supplied.
            if (Empresas != null && Empresas.Count > 0 && string.IsNullOrWhiteSpace(Empresas[0].Cnpj))
            {
                throw new BeltaroException("[Erro REINF0010] ID ou CNPJ(s) do(s) evento(s) não informado(s) pela aplicação EFD-REINF WEB.");
            }

            if (Empresas != null && Empresas.Count > 0 && !string.IsNullOrWhiteSpace(Empresas[0].Cnpj))
            {
                cnpj = Empresas[0].Cnpj;
            }

            if (Empresas == null || Empresas.Count == 0)
            {
                if (!string.IsNullOrWhiteSpace(Id))
                {
                    // Takes the eight characters that follow the first three of the ID; an ID
                    // shorter than eleven characters makes Substring throw.
                    cnpj = Id.Substring(3, 8);
                }
            }

            if (string.IsNullOrWhiteSpace(cnpj))
            {
                throw new BeltaroException("[Erro REINF0010] ID ou CNPJ(s) do(s) evento(s) não informado(s) pela aplicação EFD-REINF WEB.");
            }

            return cnpj;
        }

        /// <summary>
        /// Expects dataInicial as dd/MM/yyyy. The year is read from index 6 and the month from
        /// index 3, so DataPeriodo comes out as yyyy-MM, the same form that PerApur has elsewhere.
        /// </summary>
        public static ParametrosIniciais RetornarParametrosIniciais(string dataInicial, string dataFinal, List<Empresa> Empresas)
        {
            ParametrosIniciais parametros = new ParametrosIniciais
            {
                DataInicial = Convert.ToDateTime(dataInicial).PrimeiroDia()
            };

            if (!string.IsNullOrEmpty(dataFinal)) 
            {
                parametros.DataFinal = Convert.ToDateTime(dataFinal).UltimoDia();
            }

            if (Empresas != null && Empresas.Count > 0)
            {
                // Produces the inside of a quoted SQL IN list: CNPJs A and B become A','B, with
                // embedded quotes doubled; the caller must supply the outer quotes. A null CNPJ
                // becomes an empty entry.
                parametros.CnpjEmpresas = string.Join("','", Empresas.Select(mod => mod.Cnpj?.Replace("'", "''")));
            }

            if (!string.IsNullOrWhiteSpace(dataInicial))
            {
                string ano = dataInicial[6..];
                string mes = dataInicial.Substring(3, 2);
                parametros.DataPeriodo = $"{ano}-{mes}";
                // Consistency checks run only when companies are given; they use the first
                // company's matrix and its contributor setting for centralization, and any failure
                // throws out of this method.
                if(Empresas != null && Empresas.Count > 0) 
                {
                    var dadosDaEmpresa = new GerRevendaModulo(Empresas[0].Cnpj);
                    var dadosDaMatrizMsg = new FatEfdEvtinfocontriModulo().ConsultarDadosDoContribuinteCnpjRaiz(dadosDaEmpresa.CnpjMatriz.Substring(0, 8));
                    AvaliarConsistencias(parametros.DataPeriodo, dadosDaEmpresa, dadosDaMatrizMsg.CentralizaMatriz);
                }
            }

            return parametros;
        }
        #endregion
    }
}
