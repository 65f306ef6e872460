/*
 * Builds a SQL query over financial titles, runs it, and turns the rows into receivable and
 * payable totals with interest on overdue balances, for a screen and its printed report.
 * MovimentacaoFinanceiraConsulta normalises the request and converts it into a parameter
 * dictionary. It then calls MontaComando, which stacks text lines in a fixed order: the column
 * list from CriaIniComando and CriaDiasSit, the aggregated payment and return joins,
 * MontaWhereBase with MontaFiltroTipo, the company/reseller filter, and, in cash regime for CX or
 * BC, a UNION from MontaUnionRegimeCaixa. The returned rows then pass through PopulaCalcs, which
 * asks VeiculoCompartilhadoModulo for present values and feeds PopulaTotais before ArredondaTotais
 * rounds everything. MontaTela, RelatorioMovimentacaoFinanceira and MenuPorTipo reuse the same
 * tipo codes for screen setup, the report and menu lookup.
 */
namespace MelveLin.Financeiro.Modulos
{
    #region

    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using MelveLin.DTO.Models.Financeiro;
    using MelveLin.DTO.Models.Geral;
    using MelveLin.Geral.Modulos;
    using MelveLin.Infra.Extensions;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Seguranca.Interfaces;
    using MelveLin.Utils.CNPComponentes;
    using MelveLin.Utils.Model;
    using MelveLin.Faturamento.Modulo;
    using MelveLin.Veiculo.Modulo;
    using Models;
    using Newtonsoft.Json;
    using System;

    #endregion

    /// <summary>
    /// Keeps no per-request state apart from two helper modules, so every public call builds its
    /// SQL text and parameter dictionary from scratch.
    /// </summary>
    public class MovimentacaoFinanceiraModulo : BaseModulo
    {
        /// <summary>
        /// Matches a Situacao that starts with EM, PP or CD, then optional spaces, then a character
        /// from the class that includes the '-', '=' and '+' suffixes CriaDiasSit appends, e.g. "EM
        /// -" or "PP +". A bare status, as produced when Linha is 3, never matches.
        /// </summary>
        private static readonly Regex RgCalValor = new Regex("(EM|PP|CD) *?[+-=]", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
        /// <summary>
        /// Any Status containing LP or PT skips the interest calculation in PopulaCalcs.
        /// </summary>
        private static readonly Regex RgStatus = new Regex("(LP|PT)", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
        /// <summary>
        /// Flags rows for highlighting: EM or PP only with the '-' suffix, CD with any suffix in
        /// the class, so "EM +" is not highlighted but "CD +" is.
        /// </summary>
        private static readonly Regex RgPintarLinha = new Regex("(EM|PP) *?-|CD *?[+-=]", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));

        /// <summary>
        /// Read once per query in MontaComando to decide whether the reseller comparison uses
        /// REVENDA_COMPROMISSO.
        /// </summary>
        private readonly GerRevendaModulo GerRevendaModulo;

        /// <summary>
        /// Provides BuscaValorPresente, the source of ValPrevio and therefore of Juro for each
        /// overdue row.
        /// </summary>
        private readonly VeiculoCompartilhadoModulo VeiCompartilhado;

        /// <summary>
        /// Chains to the context constructor with null, so both helper modules are built from
        /// whatever DbContext the base class exposes in that case.
        /// </summary>
        public MovimentacaoFinanceiraModulo() : this(null)
        {
        }

        public MovimentacaoFinanceiraModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
            // Both helpers receive this instance's DbContext (base.DbContext and DbContext are the
            // same property), so their queries go through the same context as this module's.
            GerRevendaModulo = new GerRevendaModulo(base.DbContext);
            VeiCompartilhado = new VeiculoCompartilhadoModulo(DbContext);
        }

        /// <summary>
        /// Returns the TI.STATUS predicate from the Tipo list and the three status flags. A quoted
        /// 'CD' in Tipo overrides the flags and selects only status CD.
        /// </summary>
        private static string MontaCondcaoStatus(MovimentacaoFinanceiraRequestModel request)
        {
            if (request.Tipo.Contains("'CD'"))
                return "TI.STATUS = 'CD'";

            var sST = new List<string>();
            if (request.Emitidas)
            {
                // One of the two groups is always empty, so concatenating them yields the quoted
                // code found, with 'CH' rewritten to 'EM'. Example: Tipo "'CR','CH'" adds only
                // 'EM'; Tipo "'CR'" fails the match and adds 'EM' and 'CD'.
                var m2 = Regex.Match(request.Tipo, "^.*('CD').*$|^.*('CH').*$", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1));
                if (m2.Success)
                    sST.Add(m2.Groups[1].Value + m2.Groups[2].Value.Replace("CH", "EM"));
                else
                    sST.AddRange(new[] { "'EM'", "'CD'" });
            }

            if (request.PagasParcial) sST.Add("'PP'");
            if (request.PagasTotal) sST.AddRange(new[] { "'PT'", "'LP'" });

            // Example: PagasParcial and PagasTotal without Emitidas gives "TI.STATUS IN ('PP',
            // 'PT', 'LP')". With no flag set, the 'XX' comparison keeps the WHERE complete while
            // excluding every status listed here.
            return sST.Any() ? $"TI.STATUS IN ({string.Join(", ", sST.ToArray())})" : "TI.STATUS = 'XX'";
        }

        /// <summary>
        /// Writes the leading SELECT columns. Every line ends in a comma, so callers must append
        /// more columns, ending with CriaDiasSit. An empty revendaComp just adds a blank line,
        /// which SQL ignores. DesOrigem stays NULL when ORIGEM is NULL.
        /// </summary>
        private static void CriaIniComando(List<string> comando, string revendaComp)
        {
            comando.Add("SELECT TI.EMPRESA Empresa,");
            comando.Add("       TI.REVENDA Revenda,");
            comando.Add(revendaComp);
            comando.Add("       TI.CLIENTE Cliente,");
            comando.Add("       TI.TITULO Titulo,");
            comando.Add("       TI.DUPLICATA Duplicata,");
            comando.Add("       TI.TIPO Tipo,");
            comando.Add("       TI.DTA_EMISSAO DtaEmissao,");
            comando.Add("       TI.DTA_VENCIMENTO DtaVencimento,");
            comando.Add("       TI.STATUS Status,");
            comando.Add("       TI.PAGAR_RECEBER PagarReceber,");
            comando.Add("       TI.INDICE Indice,");
            comando.Add("       TI.TIPO_INDICE TipoIndice,");
            comando.Add("       TI.VAL_TITULO ValTitulo,");
            comando.Add("       TI.ORIGEM Origem,");
            comando.Add("       CASE");
            comando.Add("           WHEN TI.ORIGEM IS NOT NULL THEN");
            comando.Add("               CONCAT(CONCAT(TI.ORIGEM, '-'),FO.DES_ORIGEM)");
            comando.Add("       END DesOrigem,");
            comando.Add("       TI.BANCO Banco,");
            comando.Add("       TIBC.DES_BANCO DesBanco,");
            comando.Add("       TI.CAIXA Caixa,");
        }

        /// <summary>
        /// Appends the last two columns, Dias and Situacao. Situacao has no trailing comma, so FROM
        /// must follow directly. SQL Server gets CAST/DATEDIFF/GETDATE; any other provider gets
        /// TRUNC and date subtraction, and both forms compare whole days.
        /// </summary>
        private void CriaDiasSit(List<string> comando)
        {
            string diasUn, diasDois;

            string Valor1;
            string Valor2;
            string Valor3;

            if (DbContext.IsSqlServer())
            {
                Valor1 = "CAST(TI.DTA_VENCIMENTO AS DATE)";
                Valor2 = "CAST(TI.DTA_EMISSAO AS DATE)";
                Valor3 = "CAST(GETDATE() AS DATE)";

                diasUn = $"              Abs(DATEDIFF(DAY, {Valor1}, {Valor2}))";
                diasDois = $"              Abs(DATEDIFF(DAY, {Valor1}, {Valor3}))";
            }
            else
            {
                Valor1 = "TRUNC(TI.DTA_VENCIMENTO)";
                Valor2 = "TRUNC(TI.DTA_EMISSAO)";
                Valor3 = "TRUNC(CURRENT_DATE)";

                diasUn = $"              Abs({Valor2} - {Valor1})";
                diasDois = $"              Abs({Valor3} - {Valor1})";
            }

            // Dias is the absolute day gap from the due date to the emission date for PT non-CX
            // titles, otherwise to today. Example: due on the 10th, today the 15th, status EM
            // gives 5.
            comando.Add("       CASE");
            comando.Add("          WHEN TI.STATUS = 'PT'");
            comando.Add("          AND TI.TIPO <> 'CX' THEN");
            comando.Add(diasUn);
            comando.Add("          ELSE");
            comando.Add(diasDois);
            comando.Add("       END Dias,");

            // Situacao is the status plus ' -', ' =' or ' +' by comparing the due date with the
            // emission date (PT non-CX) or today (all others). Example: EM due yesterday gives "EM
            // -", which PopulaTotais counts as overdue.
            comando.Add("       CASE");
            comando.Add("           WHEN TI.STATUS = 'PT'");
            comando.Add("           AND TI.TIPO <> 'CX' THEN");
            comando.Add("               CASE");

            // :Linha is bound from the request's own Linha property. When it is 3, the bare status
            // is returned, so RgCalValor and RgPintarLinha match nothing and no overdue or pending
            // totals are built.
            comando.Add("                   WHEN :Linha = 3 THEN");
            comando.Add("                       TI.STATUS");

            comando.Add($"                   WHEN {Valor1} < {Valor2} THEN");
            comando.Add("                       CONCAT(TI.STATUS, ' -')");
            comando.Add($"                   WHEN {Valor1} = {Valor2} THEN");
            comando.Add("                       CONCAT(TI.STATUS, ' =')");
            comando.Add("                   ELSE");
            comando.Add("                       CONCAT(TI.STATUS, ' +')");
            comando.Add("               END");
            comando.Add("           ELSE");
     
            comando.Add("               CASE");

            comando.Add("                   WHEN :Linha = 3 THEN");
            comando.Add("                       TI.STATUS");

            comando.Add($"                   WHEN {Valor1} < {Valor3} THEN");
            comando.Add("                       CONCAT(TI.STATUS, ' -')");
            comando.Add($"                   WHEN {Valor1} = {Valor3} THEN");
            comando.Add("                       CONCAT(TI.STATUS, ' =')");
            comando.Add("                   ELSE");
            comando.Add("                       CONCAT(TI.STATUS, ' +')");
            comando.Add("               END");


            comando.Add("       END Situacao");
        }

        /// <summary>
        /// Builds the second half of the cash-regime UNION. It selects titles emitted in the period
        /// that have no payment, cheque return, history row, cheque number or bordero number, and
        /// reports their full value as paid on the emission date through their own bank. Its column
        /// list must match MontaComando's SELECT in count and order, which is why it reuses
        /// CriaIniComando and CriaDiasSit.
        /// </summary>
        private List<string> MontaUnionRegimeCaixa(MovimentacaoFinanceiraRequestModel request, string revendaComp, string whereRevendas)
        {
            // Linha 2 selects payables ('P'); any other Linha selects receivables ('R').
            var pr = request.Linha.Equals(2) ? "'P'" : "'R'";

            // Missing dates default to today by mutating the request. MontaComando copies them
            // into the parameter dictionary afterwards, because that dictionary was serialised
            // before these defaults existed.
            if (!request.DataInicial.HasValue)
                request.DataInicial = DateTime.Now.Date;
            if (!request.DataFim.HasValue)
                request.DataFim = DateTime.Now.Date;

            var comando = new List<string>();

            CriaIniComando(comando, revendaComp);

            comando.Add("       TI.VAL_TITULO ValPagamento,");
            comando.Add("       0 ValAcrescimo,");
            comando.Add("       0 ValDesconto,");
            comando.Add("       0 ValDevolucao,");

            comando.Add("       TI.DTA_EMISSAO DtaPagamento,");
            comando.Add("       TIBC.BANCO BancoPagamento,");
            comando.Add("       TIBC.DES_BANCO DesBancoPagamento,");
            CriaDiasSit(comando);
            comando.Add("FROM   FIN_TITULO TI");
            comando.Add("LEFT   JOIN FIN_BANCO TIBC");
            comando.Add("ON     TIBC.BANCO = TI.BANCO");
            comando.Add("AND    TIBC.EMPRESA = TI.EMPRESA");
            comando.Add("AND    TIBC.REVENDA = TI.REVENDA");
            comando.Add("LEFT   JOIN FIN_ORIGEM FO");
            comando.Add("ON     TI.EMPRESA = FO.EMPRESA");
            comando.Add("AND    TI.REVENDA = FO.REVENDA");
            comando.Add("AND    TI.ORIGEM = FO.ORIGEM");
            comando.Add("WHERE  TI.PAGAR_RECEBER = " + pr);
            comando.Add("AND    TI.TIPO IN :ListaTipo");
            comando.Add("AND    " + MontaCondcaoStatus(request));
            comando.Add("AND    TI.DTA_EMISSAO BETWEEN :DataInicial AND :DataFim");
            // Unused filters add empty strings rather than being skipped, which only leaves blank
            // lines in the SQL.
            comando.Add(request.Cliente > 0 ? "AND    TI.CLIENTE = :Cliente" : "");
            comando.Add(request.Departamento > 0 ? "AND    TI.DEPARTAMENTO = :Departamento" : "");
            comando.Add(!string.IsNullOrWhiteSpace(request.Origem) ? "AND    TI.ORIGEM IN :ListaOrigem" : "");
            // Reuses the reseller filter text from the main query; its parameters are already in
            // the dictionary.
            comando.Add(whereRevendas);
            // COALESCE treats a NULL cheque or bordero number as 0, so titles without either still
            // qualify.
            comando.Add("AND    COALESCE(TI.NUMERO_CHEQUE, 0) = 0");
            comando.Add("AND    COALESCE(TI.NUMERO_BORDERO, 0) = 0");
            comando.Add("AND    NOT EXISTS( SELECT  1");
            comando.Add("                   FROM    FIN_TITULO_PAGAMENTO FP");
            comando.Add("                   WHERE   TI.EMPRESA = FP.EMPRESA");
            comando.Add("                   AND     TI.REVENDA = FP.REVENDA");
            comando.Add("                   AND     TI.TITULO = FP.TITULO");
            comando.Add("                   AND     TI.DUPLICATA = FP.DUPLICATA");
            comando.Add("                   AND     TI.CLIENTE = FP.CLIENTE");
            comando.Add("                   AND     TI.TIPO = FP.TIPO");
            comando.Add("                   AND     TI.OPERACAO = FP.OPERACAO)");
            comando.Add("AND    NOT EXISTS( SELECT  1");
            comando.Add("                   FROM    FIN_DEVOLUCAO_CHEQUE FD");
            comando.Add("                   WHERE   TI.EMPRESA = FD.EMPRESA");
            comando.Add("                   AND     TI.REVENDA = FD.REVENDA");
            comando.Add("                   AND     TI.OPERACAO = FD.OPERACAO)");
            comando.Add("AND    NOT EXISTS( SELECT  1");
            comando.Add("                   FROM    FIN_HISTORICO_TITULO FH");
            comando.Add("                   WHERE   TI.REVENDA = FH.REVENDA");
            comando.Add("                   AND     TI.EMPRESA = FH.EMPRESA");
            comando.Add("                   AND     TI.TITULO = FH.TITULO");
            comando.Add("                   AND     TI.DUPLICATA = FH.DUPLICATA");
            comando.Add("                   AND     TI.CLIENTE = FH.CLIENTE");
            comando.Add("                   AND     TI.TIPO = FH.TIPO)");
            return comando;
        }

        /// <summary>
        /// Adds a due-date bound. A non-zero Departamento caps it at DataFim and ignores
        /// Vencimentos. Otherwise Vencimentos 0 keeps titles due today or later, 1 keeps those due
        /// before today, and 2 or more adds no bound.
        /// </summary>
        private static void AddVencimento(MovimentacaoFinanceiraRequestModel request, List<string> comando)
        {
            if (request.Departamento != 0)
            {
                comando.Add("AND    TI.DTA_VENCIMENTO <= :DataFim");
            }
            else if (request.Vencimentos < 2)
            {
                comando.Add("AND    TI.DTA_VENCIMENTO " + (request.Vencimentos.Equals(0) ? ">=" : "<") + " :DataAtual");
            }
        }

        /// <summary>
        /// Adds the type restriction. In cash regime it keeps only listed non-CX/BC titles with a
        /// BN or EN payment dated in the period whose _PGTO link columns are all NULL; CX and BC
        /// come from the UNION instead.
        /// </summary>
        private static void MontaFiltroTipo(MovimentacaoFinanceiraRequestModel request, List<string> comando)
        {
            if (request.RegimeCaixa)
            {
                comando.Add("AND    TI.TIPO IN :ListaTipo");
                comando.Add("AND    TI.TIPO NOT IN ('CX', 'BC')");
                comando.Add("AND    EXISTS (SELECT  1");
                comando.Add("               FROM    FIN_TITULO_PAGAMENTO FP");
                comando.Add("               WHERE   TI.EMPRESA = FP.EMPRESA");
                comando.Add("               AND     TI.REVENDA = FP.REVENDA");
                comando.Add("               AND     TI.TITULO = FP.TITULO");
                comando.Add("               AND     TI.DUPLICATA = FP.DUPLICATA");
                comando.Add("               AND     TI.TIPO = FP.TIPO");
                comando.Add("               AND     TI.CLIENTE = FP.CLIENTE");
                comando.Add("               AND     FP.TIPO_TRANSACAO IN ('BN','EN')");
                comando.Add("               AND     FP.DTA_PAGAMENTO BETWEEN :DataInicial AND :DataFim");
                comando.Add("               AND     FP.EMPRESA_PGTO IS NULL");
                comando.Add("               AND     FP.REVENDA_PGTO IS NULL");
                comando.Add("               AND     FP.TITULO_PGTO IS NULL");
                comando.Add("               AND     FP.DUPLICATA_PGTO IS NULL");
                comando.Add("               AND     FP.CLIENTE_PGTO IS NULL");
                comando.Add("               AND     FP.TIPO_PGTO IS NULL)");
            }
            else
            {
                AddVencimento(request, comando);
                // Any "CD" in Tipo replaces the list with CH, so returned cheques are looked up as
                // CH titles. Combined with MontaCondcaoStatus, Tipo "'CD'" yields TIPO IN ('CH')
                // and STATUS = 'CD'.
                comando.Add("AND    TI.TIPO IN " + (request.Tipo.Contains("CD") ? "('CH')" : ":ListaTipo"));

                // Excludes CX titles that have a payment with the same company, the same operation
                // and a paying reseller equal to the title's reseller.
                if (request.Tipo.Contains("CX"))
                {
                    comando.Add("AND    NOT EXISTS( SELECT  P.TITULO");
                    comando.Add("                   FROM    FIN_TITULO_PAGAMENTO P");
                    comando.Add("                   WHERE   P.EMPRESA = TI.EMPRESA");
                    comando.Add("                   AND     P.REVENDA_PAGAMENTO = TI.REVENDA");
                    comando.Add("                   AND     P.OPERACAO = TI.OPERACAO");
                    comando.Add("                   AND     TI.TIPO ='CX')");
                }
                // For AD lists, Linha 3 keeps only TIPO_COBRANCA 'O' and every other Linha
                // excludes it.
                if (request.Tipo.Contains("AD"))
                    comando.Add("AND    TI.TIPO_COBRANCA " + (request.Linha.Equals(3) ? "=" : "<>") + " 'O'");
            }
        }

        /// <summary>
        /// Opens the WHERE clause. whereAtual switches from "WHERE" to "AND" once the first
        /// predicate is written. The status predicate is always emitted, so every later "AND" line
        /// has something to attach to.
        /// </summary>
        private static void MontaWhereBase(MovimentacaoFinanceiraRequestModel request, List<string> comando)
        {
            var whereAtual = "WHERE  ";
            // The emission-date range applies only outside cash regime, where MontaFiltroTipo
            // filters by payment date instead. The origin filter is only written when this date
            // branch is not taken.
            if (request.DataInicial != null && request.DataFim != null && !request.RegimeCaixa)
            {
                comando.Add(whereAtual + "TI.DTA_EMISSAO BETWEEN :DataInicial AND :DataFim");
                whereAtual = "AND    ";
            }
            else if (!string.IsNullOrWhiteSpace(request.Origem))
            {
                comando.Add(whereAtual + "TI.ORIGEM IN :ListaOrigem");
                whereAtual = "AND    ";
            }
            comando.Add(whereAtual + MontaCondcaoStatus(request));

            if (request.Cliente > 0)
                comando.Add("AND    TI.CLIENTE = :Cliente");
            if (request.Departamento > 0)
                comando.Add("AND    TI.DEPARTAMENTO = :Departamento");

            // No PAGAR_RECEBER restriction is added when Linha is 3 or 8 or above. Otherwise 'P'
            // is used only when Tipo has AD or CP and Linha is 2 or 6. Example: "'CP'" with Linha
            // 2 gives 'P'; "'CR'" with Linha 2 gives 'R'.
            if (request.Linha < 8)
                if (request.Linha != 3)
                {
                    var p = Regex.IsMatch(request.Tipo, "(AD|CP)", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1)) && new[] { 2, 6 }.Contains(request.Linha) ? "'P'" : "'R'";
                    comando.Add("AND    TI.PAGAR_RECEBER = " + p);
                }

            // Must run last because its lines all begin with "AND" and depend on the WHERE opened
            // above.
            MontaFiltroTipo(request, comando);
        }

        /// <summary>
        /// Returns the company/reseller predicate. With TodasEmpresas and a list, it uses the
        /// extension's IN clause and copies its parameters into the shared dictionary, overwriting
        /// equal keys. With TodasEmpresas and an empty list it returns "", so no restriction
        /// applies. Otherwise it binds :Empresa and :Revenda from the request.
        /// </summary>
        private static string MontahereRevendas(MovimentacaoFinanceiraRequestModel request, IDictionary<string, object> parametros, bool utilizaIcms125Sp)
        {
            string whereRevendas = "";
            var revComp = utilizaIcms125Sp ? "COALESCE(TI.REVENDA_COMPROMISSO, TI.REVENDA)" : "TI.REVENDA";

            if (request.TodasEmpresas)
            {
                if (!string.IsNullOrWhiteSpace(request.EmpresasRevendas))
                {
                    var retornoSql = request.EmpresasRevendas.GetSqlInClauseEmpresaRevenda("TI.EMPRESA", revComp);
                    whereRevendas = "AND    " + retornoSql.Command;
                    foreach (var pa in retornoSql.Parameter)
                    {
                        parametros[pa.Key] = pa.Value;
                    }
                }
            }
            else
            {
                whereRevendas = "AND    TI.EMPRESA = :Empresa";

                // The embedded CRLF makes this one list entry span two SQL lines.
                whereRevendas += "\r\nAND    " + revComp + " = :Revenda";
            }

            return whereRevendas;
        }

        /// <summary>
        /// Assembles the main SELECT and returns it as lines for MovimentacaoFinanceiraConsulta to
        /// join with CRLF. It may add parameters (reseller IN list, defaulted dates) to parametros,
        /// so the dictionary must be passed to the query only after this returns.
        /// </summary>
        private List<string> MontaComando(MovimentacaoFinanceiraRequestModel request, IDictionary<string, object> parametros)
        {
            // A NULL flag defaults to 'N', so only an explicit 'S' turns on the
            // REVENDA_COMPROMISSO column and comparison.
            var utilizaIcms125Sp = GerRevendaModulo.ObterGerRevenda(request.Empresa, request.Revenda).UtilizaIcms125Sp.GetValueOrDefault('N').Equals('S');
            var dptoJoin = "";
            var whereFpCaixa = "";
            var whereDevolucao = "";
            var IfRevSelect = utilizaIcms125Sp ? "       COALESCE(TI.REVENDA_COMPROMISSO, TI.REVENDA) RevendaComp," : "";
            // In cash regime, the payment-sum subquery (P) is limited to BN/EN payments dated in
            // the period, optionally for one department, and returns to the period. The
            // latest-payment subquery (FP) gets the same department and transaction filter. The
            // trailing "AND" in each prefix is completed by the appends below.
            if (request.RegimeCaixa)
            {
                if (request.Departamento > 0)
                {
                    whereFpCaixa = "               WHERE   P.DEPARTAMENTO = :Departamento\r\n               AND    ";
                    dptoJoin = "               WHERE   FP.DEPARTAMENTO = :Departamento\r\n               AND     ";
                }
                else
                {
                    whereFpCaixa = "               WHERE   ";
                    dptoJoin = whereFpCaixa;
                }

                whereFpCaixa += "P.TIPO_TRANSACAO IN ('BN','EN')";
                whereFpCaixa += "\r\n               AND    P.DTA_PAGAMENTO BETWEEN :DataInicial AND :DataFim";
                whereDevolucao = "               WHERE   D.DTA_DEVOLUCAO BETWEEN :DataInicial AND :DataFim";
                
                dptoJoin += "FP.TIPO_TRANSACAO IN ('BN', 'EN')";
            }
            else
            {
                // Outside cash regime only the latest-payment subquery is filtered, to unreversed
                // BN payments. whereFpCaixa and whereDevolucao stay empty and are skipped, so
                // payment sums and returns cover all dates.
                dptoJoin += "               WHERE   FP.TIPO_TRANSACAO = 'BN'";
                dptoJoin += "\r\n               AND     FP.LCTO_ESTORNO IS NULL";
            }
            var comando = new List<string>();
            CriaIniComando(comando, IfRevSelect);
            // Example: payments 100, returned cheques 30, additions 5 gives ValPagamento 75.
            comando.Add("       (COALESCE(FP.ValPagamento, 0) -");
            comando.Add("        COALESCE(FC.ValDevolucaoCh, 0) +");
            comando.Add("        COALESCE(FP.ValAcrescimo, 0) ) ValPagamento,");
            comando.Add("       COALESCE(FP.ValAcrescimo, 0) ValAcrescimo,");
            comando.Add("       COALESCE(FP.ValDesconto, 0) ValDesconto,");
            comando.Add("       COALESCE(FD.ValDevolucao, 0) ValDevolucao,");
            comando.Add("       PGBC.DtaPagamento,");
            comando.Add("       PGBC.BancoPagamento,");
            comando.Add("       PGBC.DesBancoPagamento,");
            CriaDiasSit(comando);
            comando.Add("FROM   FIN_TITULO TI");
            comando.Add("LEFT   JOIN FIN_BANCO TIBC");
            comando.Add("ON     TIBC.BANCO = TI.BANCO");
            comando.Add("AND    TIBC.EMPRESA = TI.EMPRESA");
            comando.Add("AND    TIBC.REVENDA = TI.REVENDA");
            // PGBC yields one row per title key. Each MAX is taken on its own column, giving the
            // latest payment date and the highest bank code among the filtered payments.
            comando.Add("LEFT   JOIN(   SELECT  FP.EMPRESA,");
            comando.Add("                       FP.REVENDA,");
            comando.Add("                       FP.TITULO,");
            comando.Add("                       FP.DUPLICATA,");
            comando.Add("                       FP.TIPO,");
            comando.Add("                       FP.CLIENTE,");
            comando.Add("                       MAX(FP.BANCO) BancoPagamento,");
            comando.Add("                       MAX(BC.DES_BANCO) DesBancoPagamento,");
            comando.Add("                       MAX(FP.DTA_PAGAMENTO) DtaPagamento");
            comando.Add("               FROM    FIN_TITULO_PAGAMENTO FP");
            comando.Add("               LEFT    JOIN FIN_BANCO BC");
            comando.Add("               ON      BC.BANCO = FP.BANCO");
            comando.Add("               AND     BC.EMPRESA = FP.EMPRESA");
            comando.Add("               AND     BC.REVENDA = FP.REVENDA");
            comando.Add(dptoJoin);
            comando.Add("               GROUP   BY FP.EMPRESA,");
            comando.Add("                       FP.REVENDA,");
            comando.Add("                       FP.TITULO,");
            comando.Add("                       FP.DUPLICATA,");
            comando.Add("                       FP.TIPO,");
            comando.Add("                       FP.CLIENTE) PGBC");
            comando.Add("ON     PGBC.EMPRESA = TI.EMPRESA");
            comando.Add("AND    PGBC.REVENDA = TI.REVENDA");
            comando.Add("AND    PGBC.TITULO = TI.TITULO");
            comando.Add("AND    PGBC.DUPLICATA = TI.DUPLICATA");
            comando.Add("AND    PGBC.TIPO = TI.TIPO");
            comando.Add("AND    PGBC.CLIENTE = TI.CLIENTE");

            comando.Add("LEFT   JOIN FIN_ORIGEM FO");
            comando.Add("ON     TI.EMPRESA = FO.EMPRESA");
            comando.Add("AND    TI.REVENDA = FO.REVENDA");
            comando.Add("AND    TI.ORIGEM = FO.ORIGEM");

            // FP sums payments, additions and discounts per title key, so a title with several
            // payments still joins to a single row.
            comando.Add("LEFT   JOIN(   SELECT  SUM(P.VAL_PAGAMENTO) ValPagamento,");
            comando.Add("                       SUM(P.VAL_ACRESCIMO) ValAcrescimo,");
            comando.Add("                       SUM(P.VAL_DESCONTO) ValDesconto,");
            comando.Add("                       P.EMPRESA,");
            comando.Add("                       P.REVENDA,");
            comando.Add("                       P.TITULO,");
            comando.Add("                       P.DUPLICATA, ");
            comando.Add("                       P.TIPO,");
            comando.Add("                       P.CLIENTE");
            comando.Add("               FROM    FIN_TITULO_PAGAMENTO P");
            if (!string.IsNullOrWhiteSpace(whereFpCaixa))
                comando.Add(whereFpCaixa);
            comando.Add("               GROUP   BY P.EMPRESA,");
            comando.Add("                       P.REVENDA,");
            comando.Add("                       P.TITULO,");
            comando.Add("                       P.DUPLICATA,");
            comando.Add("                       P.TIPO,");
            comando.Add("                       P.CLIENTE) FP");
            comando.Add("ON     FP.EMPRESA = TI.EMPRESA");
            comando.Add("AND    FP.REVENDA = TI.REVENDA");
            comando.Add("AND    FP.TITULO = TI.TITULO");
            comando.Add("AND    FP.DUPLICATA = TI.DUPLICATA");
            comando.Add("AND    FP.TIPO = TI.TIPO");
            comando.Add("AND    FP.CLIENTE = TI.CLIENTE");

            // Returned-cheque sums are never date-filtered, even in cash regime.
            comando.Add("LEFT   JOIN(   SELECT  SUM(C.VAL_DEVOLUCAO) ValDevolucaoCh,");
            comando.Add("                       C.EMPRESA,");
            comando.Add("                       C.REVENDA,");
            comando.Add("                       C.TITULO,");
            comando.Add("                       C.DUPLICATA,");
            comando.Add("                       C.TIPO,");
            comando.Add("                       C.CLIENTE");
            comando.Add("               FROM    FIN_DEVOLUCAO_CHEQUE C");
            comando.Add("               GROUP   BY C.EMPRESA,");
            comando.Add("                       C.REVENDA,");
            comando.Add("                       C.TITULO,");
            comando.Add("                       C.DUPLICATA,");
            comando.Add("                       C.TIPO,");
            comando.Add("                       C.CLIENTE) FC");
            comando.Add("ON     FC.EMPRESA = TI.EMPRESA");
            comando.Add("AND    FC.REVENDA = TI.REVENDA");
            comando.Add("AND    FC.TITULO = TI.TITULO");
            comando.Add("AND    FC.DUPLICATA = TI.DUPLICATA");
            comando.Add("AND    FC.TIPO = TI.TIPO");
            comando.Add("AND    FC.CLIENTE = TI.CLIENTE");

            comando.Add("LEFT   JOIN(   SELECT  SUM(D.VAL_DEVOLUCAO) ValDevolucao,");
            comando.Add("                       D.EMPRESA,");
            comando.Add("                       D.REVENDA,");
            comando.Add("                       D.TITULO,");
            comando.Add("                       D.DUPLICATA,");
            comando.Add("                       D.TIPO,");
            comando.Add("                       D.CLIENTE");
            comando.Add("               FROM    FIN_DEVOLUCAO D");
            if (!string.IsNullOrWhiteSpace(whereDevolucao))
                comando.Add(whereDevolucao);
            comando.Add("               GROUP   BY D.EMPRESA,");
            comando.Add("                       D.REVENDA,");
            comando.Add("                       D.TITULO,");
            comando.Add("                       D.DUPLICATA,");
            comando.Add("                       D.TIPO,");
            comando.Add("                       D.CLIENTE) FD");
            comando.Add("ON     FD.EMPRESA = TI.EMPRESA");
            comando.Add("AND    FD.REVENDA = TI.REVENDA");
            comando.Add("AND    FD.TITULO = TI.TITULO");
            comando.Add("AND    FD.DUPLICATA = TI.DUPLICATA");
            comando.Add("AND    FD.TIPO = TI.TIPO");
            comando.Add("AND    FD.CLIENTE = TI.CLIENTE");

            // The WHERE can only follow once every join is written, and the reseller filter must
            // follow the WHERE.
            MontaWhereBase(request, comando);
            var whereRevendas = MontahereRevendas(request, parametros, utilizaIcms125Sp);
            comando.Add(whereRevendas);

            // The UNION is added only in cash regime when Tipo names CX or BC, case-insensitively.
            // The dates are copied after MontaUnionRegimeCaixa defaulted them; both halves use the
            // same :DataInicial and :DataFim.
            if (request.RegimeCaixa && Regex.IsMatch(request.Tipo, "(CX|BC)", RegexOptions.IgnoreCase, TimeSpan.FromSeconds(1)))
            {
                comando.Add("UNION");
                comando.AddRange(MontaUnionRegimeCaixa(request, IfRevSelect, whereRevendas));
                parametros["DataInicial"] = request.DataInicial;
                parametros["DataFim"] = request.DataFim;
            }

            return comando;
        }

        /// <summary>
        /// Adds one row into a totals bucket. Base sums are skipped for LP rows and, when linha is
        /// 3, for all rows. Receivables pass the default 0, so that skip only affects payables.
        /// TotalPago is payment minus discount.
        /// </summary>
        private static void PopulaTotais(MovimentacaoFinanceiraModel movimento, MovimentacaoFinanceiraTotaisModel totais, int linha = 0)
        {
            if (!(linha.Equals(3) || movimento.Status.Equals("LP")))
            {
                totais.TotalTitulo += movimento.ValTitulo.ToDouble();
                totais.TotalDesconto += movimento.ValDesconto.GetValueOrDefault().ToDouble();
                totais.TotalAcrescimo += movimento.ValAcrescimo.GetValueOrDefault().ToDouble();
                totais.TotalDevolucao += movimento.ValDevolucao.GetValueOrDefault().ToDouble();
                totais.TotalPago += movimento.ValPagamento.GetValueOrDefault().ToDouble() - movimento.ValDesconto.GetValueOrDefault().ToDouble();
            }

            // Overdue or pending comes from the Situacao suffix: "EM -" adds the title and its
            // interest to TotalVencido; "EM +" or "EM =" adds the title to TotalVencer.
            if (RgCalValor.IsMatch(movimento.Situacao))
            {
                if (movimento.Situacao.Contains('-'))
                {
                    totais.TotalVencido += movimento.ValTitulo.ToDouble();
                    totais.TotalJuro += movimento.Juro;
                }
                else
                    totais.TotalVencer += movimento.ValTitulo.ToDouble();
            }

            // Recomputed from the running sums on every call, so after the last row it reflects
            // all rows. Example: title 100, paid 40, interest 5, no returns, additions or
            // discounts gives 65.
            totais.TotalPagRec = totais.TotalTitulo - totais.TotalPago + totais.TotalJuro - totais.TotalDevolucao + totais.TotalAcrescimo - totais.TotalDesconto;
        }

        /// <summary>
        /// Rounding happens only once, after accumulation, so the sums keep full precision.
        /// Math.Round(double, int) uses banker's rounding, e.g. 0.125 becomes 0.12.
        /// </summary>
        private static void ArredondaTotais(MovimentacaoFinanceiraTotaisModel totais)
        {
            totais.TotalTitulo = Math.Round(totais.TotalTitulo, 2);
            totais.TotalPago = Math.Round(totais.TotalPago, 2);
            totais.TotalDesconto = Math.Round(totais.TotalDesconto, 2);
            totais.TotalAcrescimo = Math.Round(totais.TotalAcrescimo, 2);
            totais.TotalDevolucao = Math.Round(totais.TotalDevolucao, 2);
            totais.TotalVencer = Math.Round(totais.TotalVencer, 2);
            totais.TotalVencido = Math.Round(totais.TotalVencido, 2);
            totais.TotalJuro = Math.Round(totais.TotalJuro, 2);
            totais.TotalPagRec = Math.Round(totais.TotalPagRec, 2);
        }

        /// <summary>
        /// Fills ValPrevio and Juro for one overdue row. A non-zero request index overrides the
        /// row's index; a null or zero one falls back to the row's own index.
        /// </summary>
        private void PopulaValoresCalc(MovimentacaoFinanceiraRequestModel request, MovimentacaoFinanceiraModel mov)
        {
            var indice = request.Indice.GetValueOrDefault(0);

            if (indice.Equals(0))
            {
                if (mov.Indice.HasValue)
                    indice = mov.Indice.Value;
            }

            // Open balance is the title value minus returns minus net payments, e.g. 500 − 0 − 400
            // = 100.
            var valPagamento = (mov.ValTitulo - mov.ValDevolucao.GetValueOrDefault(0) - mov.ValPagamento.GetValueOrDefault(0)).ToDouble();


            // TipoIndice 'E' corrects from the emission date; any other value, including NULL,
            // corrects from the due date, in both cases up to today.
            mov.ValPrevio = VeiCompartilhado.BuscaValorPresente(request.Empresa, indice, valPagamento, mov.TipoIndice.GetValueOrDefault('N').Equals('E') ? mov.DtaEmissao : mov.DtaVencimento, DateTime.Now.Date, string.Empty, string.Empty);

            // Interest is present value minus open balance, clamped at zero. Example: balance 100
            // and present value 103.5 give 3.5; present value 98 gives 0.
            mov.Juro = mov.ValPrevio - valPagamento;

            if (mov.Juro < 0)
                mov.Juro = 0;
        }

        /// <summary>
        /// Walks every row, resetting ValPrevio and Juro first. Interest is computed only for rows
        /// whose Status has no LP or PT and whose Situacao carries '-'. The totals are then rounded
        /// and the balance is derived.
        /// </summary>
        private void PopulaCalcs(MovimentacaoFinanceiraRequestModel request, MovimentacaoFinanceiraConsultaModel consulta)
        {
            foreach (var mov in consulta.Movimentos)
            {
                mov.ValPrevio = 0;
                mov.Juro = 0;
                mov.PintarLinha = RgPintarLinha.IsMatch(mov.Situacao);

                if (!RgStatus.IsMatch(mov.Status) && mov.Situacao.Contains('-'))
                    PopulaValoresCalc(request, mov);

                // ValPrevio is cleared when there is no interest, so rows without a correction
                // show no present value.
                if (mov.Juro.Equals(0))
                    mov.ValPrevio = 0;

                // Receivables that are not LP go to TotalReceber with linha 0. Every other row,
                // including LP receivables, goes to TotalPagar with the request's Linha, and LP
                // titles also accumulate into TotalTituloLp.
                if (mov.PagarReceber.Equals('R') && !mov.Status.Equals("LP"))
                    PopulaTotais(mov, consulta.TotalReceber);
                else
                {
                    if (mov.Status.Equals("LP"))
                    {
                        consulta.TotalTituloLp += mov.ValTitulo.ToDouble();
                    }

                    PopulaTotais(mov, consulta.TotalPagar, request.Linha);
                }
            }

            ArredondaTotais(consulta.TotalReceber);
            ArredondaTotais(consulta.TotalPagar);
            // Saldo uses the already-rounded bucket totals, so it is the difference of two
            // 2-decimal values rounded again.
            consulta.Saldo = Math.Round(consulta.TotalReceber.TotalPagRec - consulta.TotalPagar.TotalPagRec, 2);
            consulta.TotalTituloLp = Math.Round(consulta.TotalTituloLp, 2);
        }

        /// <summary>
        /// Runs the movement query and returns rows with their interest and totals. Dates are
        /// truncated to midnight first so both the serialised parameters and later defaults carry
        /// day values.
        /// </summary>
        public MovimentacaoFinanceiraConsultaModel MovimentacaoFinanceiraConsulta(MovimentacaoFinanceiraRequestModel request)
        {
            if (request.DataInicial.HasValue)
                request.DataInicial = request.DataInicial.Value.Date;
            if (request.DataFim.HasValue)
                request.DataFim = request.DataFim.Value.Date;

            // Round-tripping the request through JSON into an ExpandoObject makes every request
            // property a named parameter (:Empresa, :Linha, :Cliente and so on). Extra keys are
            // added to it afterwards.
            IDictionary<string, object> parametro = JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeObject(request));
            parametro["DataAtual"] = DateTime.Now.Date;
            // Split on commas only, e.g. "A,B" becomes two list items for :ListaOrigem.
            if (!string.IsNullOrWhiteSpace(request.Origem))
                parametro["ListaOrigem"] = request.Origem.Split(",");
            // Extracts the word runs from Tipo, dropping quotes and commas, e.g. "'CR','CH'"
            // becomes ["CR", "CH"] for the IN :ListaTipo placeholders.
            string[] lt = Regex.Matches(request.Tipo, @"[\w]+", RegexOptions.None, TimeSpan.FromSeconds(1)).Cast<Match>()
                .Select(m => m.Value).ToArray();
            parametro["ListaTipo"] = lt;
            var consulta = new MovimentacaoFinanceiraConsultaModel
            {
                Movimentos = DbContext.ObterLista<MovimentacaoFinanceiraModel>(string.Join("\r\n", MontaComando(request, parametro).ToArray()), parametro)
            };
            // Totals are only computed when the query returned a list.
            if (consulta.Movimentos != null)
                PopulaCalcs(request, consulta);
            return consulta;
        }

        /// <summary>
        /// Produces the label for a single tipo code after stripping quotes and spaces. A list such
        /// as "'CR','CP'" becomes "CR,CP" and falls to "GERAL". Linha 1 gives "+", other lines "-",
        /// and AD on Linha 3 shows a blank sign. Example: "'CX'" with Linha 2 gives "CAIXA (-)".
        /// </summary>
        private static string TipoDescricao(string tipo, int linha)
        {
            var tr = linha.Equals(3) ? " " : "-";

            tipo = tipo.Replace("'", "").Trim();
            return tipo switch
            {
                "CX" => "CAIXA (" + (linha.Equals(1) ? "+" : "-") + ")",
                "BC" => "BANCO (" + (linha.Equals(1) ? "+" : "-") + ")",
                "AD" => "ADIANTAMENTOS (" + (linha.Equals(1) ? "+" : tr) + ")",
                "CH" => "CHEQUE PRÉ-DATADO",
                "CD" => "CHEQUE DEVOLVIDO",
                "CT" => "CARTÃO DE CRÉDITO",
                "CR" => "CONTAS A RECEBER",
                "CP" => "CONTAS A PAGAR",
                _ => "GERAL"
            };
        }

        /// <summary>
        /// Prepares screen defaults. The type label appears only when a department or client is
        /// chosen, and the department name takes precedence over the client name.
        /// </summary>
        public MovimentacaoFinanceiraInicializaModel MontaTela(MovimentacaoFinanceiraInicializaRequestModel request)
        {
            var result = new MovimentacaoFinanceiraInicializaModel();

            if (!string.IsNullOrWhiteSpace(request.Tipo))
            {
                if (request.Departamento > 0 || request.Cliente > 0)
                    result.LblTituloTexto = TipoDescricao(request.Tipo, request.Linha);
            }
            if (request.Departamento > 0)
                result.DepClienteTexto = new GerDepartamentoModulo().NomeDepartamento(new GetDepartamentoIssqnRequestModel
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    Departamento = request.Departamento
                });
            else if (request.Cliente > 0)
                result.DepClienteTexto = new FatClienteModulo().ObterClienteNome(request.Cliente);

            // In cash regime the due-date and emission-date controls are disabled and the emission
            // dates show the request dates or today, matching the defaults MontaUnionRegimeCaixa
            // applies.
            if (request.RegimeCaixa)
            {
                result.RgVencimentoHabilitado = false;
                result.DpDtEmiIniHabilitado = false;
                result.DpDtEmiFimHabilitado = false;
                result.DpDtEmiIniData = request.DataInicial.HasValue ? request.DataInicial.Value.Date : DateTime.Now.Date;
                result.DpDtEmiFimData = request.DataFim.HasValue ? request.DataFim.Value.Date : DateTime.Now.Date;
            }

            return result;
        }

        /// <summary>
        /// Reads the report header for the request's client: name, a document number, and the
        /// reseller's corporate name from a subquery. Parameters are bound from the request object
        /// itself rather than the expanded dictionary.
        /// </summary>
        private MovimentacaoFinanceiraCabecalhoModel CabecalhoRelatorio(MovimentacaoFinanceiraRequestModel request)
        {
            // CnpjCpf adds CPF and CGC with each NULL treated as 0, so a client with only one of
            // them gets that number.
            var comandoSql = " SELECT  CLI.NOME Cliente,\n" +
                                "                                    COALESCE(FIS.CPF, 0)+\n" +
                                "                                    COALESCE(CAST(JUR.CGC AS NUMERIC(14)),0) CnpjCpf,\n" +
                                "                                    (   SELECT  RAZAO_SOCIAL\n" +
                                "                                        FROM    GER_REVENDA\n" +
                                "                                        WHERE   EMPRESA = :Empresa\n" +
                                "                                        AND     REVENDA = :Revenda) RazaoSocial\n" +
                                "                            FROM    FAT_CLIENTE CLI\n" +
                                "                            LEFT    JOIN FAT_PESSOA_FISICA FIS\n" +
                                "                            ON      FIS.CLIENTE = CLI.CLIENTE\n" +
                                "                            LEFT    JOIN FAT_PESSOA_JURIDICA JUR\n" +
                                "                            ON      JUR.CLIENTE = CLI.CLIENTE\n" +
                                "                            WHERE   CLI.CLIENTE = :Cliente";
            var cabecalho = DbContext.Obter<MovimentacaoFinanceiraCabecalhoModel>(comandoSql, request);

            // A null header is returned as is, before Tipo or Periodo are set.
            if (cabecalho == null)
                return cabecalho;

            cabecalho.Tipo = TipoDescricao(request.Tipo, request.Linha);

            // Periodo is filled only when both dates exist, formatted with the current culture's
            // short date.
            if (request.DataInicial is not null && request.DataFim is not null)
                cabecalho.Periodo = request.DataInicial.Value.ToShortDateString() + " à " + request.DataFim.Value.ToShortDateString();
            return cabecalho;
        }

        /// <summary>
        /// Builds the header, runs the full consultation and resolves the printing user's name,
        /// then hands all three to the report generator.
        /// </summary>
        public MovimentacaoFinanceiraRelatorioModel RelatorioMovimentacaoFinanceira(MovimentacaoFinanceiraImpRequestModel request)
        {
            var cabecalho = CabecalhoRelatorio(request);
            var modulo = new RelatorioMovimentacaoFinanceiraModulo(new MovimentacaoFinanceiraImpParamModel
            {
                Cabecalho = cabecalho,
                Consulta = MovimentacaoFinanceiraConsulta(request),
                NomeUsuario = new GerUsuarioModulo().ObterNomeUsuario(request.UsuarioImpressao)
            });
            return modulo.GeraRelatorioMovimentacaoFinanceira();
        }

        /// <summary>
        /// Maps a single tipo code, quotes stripped, to its menu permission. CD, unknown codes and
        /// multi-code lists return 0.
        /// </summary>
        public int MenuPorTipo(string tipo)
        {
            tipo = tipo.Replace("'", "").Trim();
            return tipo switch
            {
                "AD" => (int)BeltaroMenuEnum.AcessarMovCCAdiantamento,//60410,
                "CT" => (int)BeltaroMenuEnum.AcessarMovCCCartaoCredito,//60420,
                "CH" => (int)BeltaroMenuEnum.AcessarMovCCCheques,//60440,
                "CR" => (int)BeltaroMenuEnum.AcessarMovimentacaoContasAReceber,//60460,
                "CP" => (int)BeltaroMenuEnum.AcessarMovimentacaoContasPagar,//60450,
                "BC" => (int)BeltaroMenuEnum.AcessarMovimentacaoContasBancos,//60130,
                "CX" => (int)BeltaroMenuEnum.AcessarMovimentacaoCaixa,//60140,
                _ => 0,
            };
        }
    }
}
