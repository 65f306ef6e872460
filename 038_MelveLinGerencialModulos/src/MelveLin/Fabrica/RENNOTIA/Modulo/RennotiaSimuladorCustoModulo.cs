/*
 * Builds and runs reporting SQL for a workshop cost simulator. The simulator compares what
 * services were actually sold for with what they would cost at each operation level's hourly value
 * (OFI_RENNOTIA_NIVEL_OPERACAO.VAL_NIVEL). Each public query method reads company and dealer from
 * the filter model and adds a request-type and date condition from RetornaTipoSolicitacao. It then
 * concatenates the shared FROM block from GeraSQLFromPadrao with value expressions from
 * RetornaTotalVendido before handing the text to DbContext. The filter given to the constructor
 * decides, through IsOrcamento, whether every fragment reads budgets (ORC/OSS aliases) or service
 * orders (OOS/OSO aliases), so all pieces of one query agree on their aliases. The stored database
 * name selects Oracle syntax when it equals "ORACLE" and SQL Server syntax otherwise.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.Geral;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// An instance holds one dealer check and one request-type filter. The query methods take
    /// company, dealer and dates from the GerencialConsultaModel passed to each call, not from the
    /// constructor arguments.
    /// </summary>
    public class RennotiaSimuladorCustoModulo : BaseModulo
    {
        public const string rota = "ConsultaGerencial/Oficina/SimuladorCustos";

        /// <summary>
        /// Set once in the constructor from the dealer's brand and combined with projetoLiberado in
        /// ProjetoRENNOTIALiberado.
        /// </summary>
        private readonly bool revendaRENNOTIA;
        private readonly bool projetoLiberado;
        /// <summary>
        /// May be null. When it or its OficinaSimuladorServico is null, IsOrcamento is false and
        /// RetornaTipoSolicitacao falls back to closed service orders of types R and E.
        /// </summary>
        private readonly FiltroAvancadoSimuladorCusto filtroTipoSolicitacao;      
        /// <summary>
        /// Compared against the literal "ORACLE" in every dialect choice. Any other value produces
        /// SQL Server syntax such as FORMAT, DATENAME and master.dbo.spt_values.
        /// </summary>
        private readonly string bancoDeDados;

        /// <summary>
        /// The empresa and revenda arguments only feed the brand lookup. Each construction runs
        /// that query and the project check before any report method is called.
        /// </summary>
        public RennotiaSimuladorCustoModulo(int empresa, int revenda, FiltroAvancadoSimuladorCusto pFiltroTipoSolicitacao)
        {
            // The dealer's brand is read from GER_REVENDA and checked against "MB|RENNOTIA". Only then
            // is the RENNOTIA brand passed to the project check.
            revendaRENNOTIA = CNPMarcas.VerificaMarca(DbContext.Obter<string>($"SELECT MARCA FROM GER_REVENDA GR WHERE GR.EMPRESA = {empresa} AND GR.REVENDA = {revenda}"), "MB|RENNOTIA");
            // The project check receives a null brand for non-RENNOTIA dealers. ProjetoRENNOTIALiberado also
            // requires revendaRENNOTIA regardless of what this check returns.
            projetoLiberado = new GerProjetosModulo(null).ValidaGerProjeto(new GerProjetosModel { Projeto = "P664", Marca = revendaRENNOTIA ? "RENNOTIA" : null });
            filtroTipoSolicitacao = pFiltroTipoSolicitacao;
            bancoDeDados = DbContext.NomeBancoDeDados;
        }

        /// <summary>
        /// True only for RENNOTIA-brand dealers whose simulator project is released.
        /// </summary>
        public bool ProjetoRENNOTIALiberado() 
        {
            return revendaRENNOTIA && projetoLiberado;
        }

        /// <summary>
        /// Lists each operation level above zero with its simulated hourly value. ORDER BY 1 sorts
        /// by the level number, the first selected column.
        /// </summary>
        public List<RennotiaSimuladorCustosValorHoraSimularModel> ValorHoraSimular()
        {
            return DbContext.ObterLista<RennotiaSimuladorCustosValorHoraSimularModel>(@"SELECT RENNOTIA_NIVEL_OPERACAO AS Nivel,
                                                                                                VAL_NIVEL AS ValorHoraSimulado
                                                                                             FROM OFI_RENNOTIA_NIVEL_OPERACAO
                                                                                             WHERE RENNOTIA_NIVEL_OPERACAO > 0 
                                                                                             ORDER BY 1 ");
        }

        /// <summary>
        /// Runs the card totals query first to obtain the overall sold value, then the per-level
        /// query. It fills each level's ShareHoraVendida as that level's percentage of the total.
        /// </summary>
        public List<RennotiaSimuladorCustosPorNivelModel> SimularoPorNivel(GerencialConsultaModel filtros)
        {
            var totalizadoresCards = TotalizadoresCards(filtros);

            // Uses the same filters and the same IsOrcamento mode as the card query, so both read
            // the same set of service lines and the shares are taken against a matching total.
            var simuladorPorNivel = DbContext.ObterLista<RennotiaSimuladorCustosPorNivelModel>(BuscarSqlSimuladorNivel(filtros));
            // The card query aggregates with SUM and no GROUP BY, so it yields a single row and
            // this outer loop runs once for that row.
            totalizadoresCards.ForEach(item =>
            {
                simuladorPorNivel.ForEach(nivel =>
                {
                    // Example: ValorServico 250 and TotalServicoVendido 1000 give 250 / 1000 * 100
                    // = 25.00. A total of zero or below is replaced by 1, so the share becomes
                    // ValorServico * 100 instead of a division by zero. The decimal cast lets
                    // decimal.Round round to 2 places before the value is converted back to
                    // double.
                    nivel.ShareHoraVendida = (double)decimal.Round((decimal)((nivel.ValorServico / (item.TotalServicoVendido <= 0 ? 1 : item.TotalServicoVendido)) * 100), 2);
                });
            });

            return simuladorPorNivel;
        }

        /// <summary>
        /// Expects the text "empresa.revenda"; for example "3.12" gives (3, 12). The value must
        /// contain a dot, because index 1 of the split is read directly and reading it with no dot
        /// throws IndexOutOfRangeException. Parts after the second are ignored.
        /// </summary>
        private (int empresa, int revenda) RetornaEmpresaRevendaFiltro(string empresaRevenda)
        {
            var vetorEmpresaRevenda = empresaRevenda.Split('.');
            var empresa = vetorEmpresaRevenda[0].ToInt();
            var revenda = vetorEmpresaRevenda[1].ToInt();

            return (empresa, revenda);
        }

        /// <summary>
        /// Returns the summary cards: sold and simulated totals, their difference, the growth
        /// percentage, average sold and simulated value per hour, and one percentage per level. The
        /// inner query produces one row per service line and puts each level's real and simulated
        /// value in its own column, with zero for the other levels. The outer query then sums those
        /// columns.
        /// </summary>
        public List<RennotiaSimuladorCustosTotalizadoresCardsModel> TotalizadoresCards(GerencialConsultaModel filtros)
        {
            var (empresa, revenda) = RetornaEmpresaRevendaFiltro(filtros.empresaRevenda);
            // tipoSolicitacao begins with "AND ", so it is placed after the level and
            // company/dealer conditions of the WHERE clause.
            var tipoSolicitacao = RetornaTipoSolicitacao(filtros.dataInicio, filtros.dataFim, bancoDeDados);

            // Growth example: sold 1000 and simulated 1200 give Crescimento 200 and
            // CrescimentoTotal 200 * 100 / 1000 = 20. Each level column divides the simulated sum
            // times 100 by the real sum rounded to whole units and negates it, so simulated 1200
            // over real 1000 gives -120. A real sum of zero yields 0 through the CASE. The inner
            // ORDER BY is emitted only for Oracle.
            var sql = $@"SELECT
	                                                                                            ROUND(SUM(TotalServicoVendido), 2) AS TotalServicoVendido,
	                                                                                            ROUND(SUM(TotalServicoSimulado), 2) AS TotalServicoSimulado,
                                                                                                ROUND(SUM(Crescimento), 2) AS Crescimento,
   	                                                                                            ROUND((ROUND(SUM(Crescimento), 2)*100)     / ROUND(SUM(TotalServicoVendido), 2),2)  AS CrescimentoTotal,
   	                                                                                            ROUND(ROUND(SUM(TotalServicoVendido), 2)  / ROUND(SUM(QtdHorasVendidas), 2),2)  AS MediaHoraVendida,
   	                                                                                            ROUND(SUM(TotalServicoSimulado) / ROUND(SUM(QtdHorasVendidas), 2) ,2)           AS MediaHoraSimulada,
   	                                                                                            CASE WHEN SUM(Nivel1ValReal) <> 0 then ROUND((ROUND(SUM(Nivel1ValSimulado), 2)*100)/ROUND(SUM(Nivel1ValReal), 0), 2)*-1 ELSE 0 END AS Nivel1,
                                                                                                CASE WHEN SUM(Nivel2ValReal) <> 0 then ROUND((ROUND(SUM(Nivel2ValSimulado), 2)*100)/ROUND(SUM(Nivel2ValReal), 0), 2)*-1 ELSE 0 END AS Nivel2,
                                                                                                CASE WHEN SUM(Nivel3ValReal) <> 0 then ROUND((ROUND(SUM(Nivel3ValSimulado), 2)*100)/ROUND(SUM(Nivel3ValReal), 0), 2)*-1 ELSE 0 END AS Nivel3,
                                                                                                CASE WHEN SUM(Nivel4ValReal) <> 0 then ROUND((ROUND(SUM(Nivel4ValSimulado), 2)*100)/ROUND(SUM(Nivel4ValReal), 0), 2)*-1 ELSE 0 END AS Nivel4 
                                                                                            FROM
	                                                                                            (
	                                                                                            SELECT
		                                                                                            ({RetornaTotalVendido()}) AS TotalServicoVendido ,
		                                                                                            (OMNP.VAL_NIVEL * {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE) AS TotalServicoSimulado,
                                                                                                    ((OMNP.VAL_NIVEL * {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE) - ({RetornaTotalVendido()})) AS Crescimento,		                                                                                            		                                                                                            
		                                                                                            (
                                                                                                      CASE
                                                                                                        WHEN {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE != 0
                                                                                                        THEN
                                                                                                            (OMNP.VAL_NIVEL * {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE) / {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE 
                                                                                                        ELSE
                                                                                                            0
                                                                                                        END
                                                                                                    )AS MediaHoraSimulada,
		                                                                                            (
                                                                                                    CASE WHEN OMNP.RENNOTIA_NIVEL_OPERACAO = 1
                                                                                                    THEN
                                                                                                      ({RetornaTotalVendido()}) 
                                                                                                    ELSE  0 END) AS Nivel1ValReal,
                                                                                                    (
                                                                                                    CASE WHEN OMNP.RENNOTIA_NIVEL_OPERACAO = 2
                                                                                                    THEN
                                                                                                         ({RetornaTotalVendido()})
                                                                                                    ELSE 0 END) AS Nivel2ValReal,
	                                                                                                (
                                                                                                    CASE WHEN OMNP.RENNOTIA_NIVEL_OPERACAO = 3
                                                                                                    THEN
                                                                                                        ({RetornaTotalVendido()})
                                                                                                    ELSE 0 END) AS Nivel3ValReal,
	                                                                                                (
                                                                                                    CASE WHEN OMNP.RENNOTIA_NIVEL_OPERACAO = 4
                                                                                                    THEN
                                                                                                        ({RetornaTotalVendido()})    
                                                                                                    ELSE 0 END) AS Nivel4ValReal,
(
                                                                                                    CASE WHEN OMNP.RENNOTIA_NIVEL_OPERACAO = 1
                                                                                                    THEN
                                                                                                      ({RetornaTotalVendido(simulado: true)}) 
                                                                                                    ELSE  0 END) AS Nivel1ValSimulado,
                                                                                                    (
                                                                                                    CASE WHEN OMNP.RENNOTIA_NIVEL_OPERACAO = 2
                                                                                                    THEN
                                                                                                         ({RetornaTotalVendido(simulado: true)})
                                                                                                    ELSE 0 END) AS Nivel2ValSimulado,
	                                                                                                (
                                                                                                    CASE WHEN OMNP.RENNOTIA_NIVEL_OPERACAO = 3
                                                                                                    THEN
                                                                                                        ({RetornaTotalVendido(simulado: true)})
                                                                                                    ELSE 0 END) AS Nivel3ValSimulado,
	                                                                                                (
                                                                                                    CASE WHEN OMNP.RENNOTIA_NIVEL_OPERACAO = 4
                                                                                                    THEN
                                                                                                        ({RetornaTotalVendido(simulado: true)})    
                                                                                                    ELSE 0 END) AS Nivel4ValSimulado,
                                                                                                    {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE AS QtdHorasVendidas
                                                                                                    {GeraSQLFromPadrao()}
	                                                                                            WHERE
		                                                                                            serv.RENNOTIA_NIVEL_OPERACAO > 0
		                                                                                            AND {(IsOrcamento() ? "ORC" : "OOS")}.EMPRESA = {empresa}
                                                                                                    AND {(IsOrcamento() ? "ORC" : "OOS")}.REVENDA = {revenda}
		                                                                                            {tipoSolicitacao}
	                                                                                            {(bancoDeDados == "ORACLE" ? "ORDER BY" : "")}
		                                                                                            {(bancoDeDados == "ORACLE" ? "1 ASC" : "")}
                                                                                              ) CARDS ";

            return DbContext.ObterLista<RennotiaSimuladorCustosTotalizadoresCardsModel>(sql);
        }

        /// <summary>
        /// Date column that assigns rows to months. It is the budget date in budget mode and the
        /// service-order closing date otherwise, which are the same columns RetornaTipoSolicitacao
        /// filters on.
        /// </summary>
        private string RetornaCampoIsOrcamento()
        {
            if (!IsOrcamento())
            {
                return "OOS.DTA_ENCERRAMENTO";
            }

            return "ORC.DTA_ORCAMENTO";
        }

        /// <summary>
        /// Builds a twelve-month series ending at dataFim's month, with the summed growth ratio for
        /// each month. CTE MesesAnteriores lists the months, and CTE CrescimentoMensal computes one
        /// ratio per service line tagged with its month label. The dialect-specific outer SELECT
        /// joins the two CTEs.
        /// </summary>
        public List<RennotiaSimuladorCustosCrecimentoMensalModel> CrescimentoMensal(GerencialConsultaModel filtros)
        {
            var (empresa, revenda) = RetornaEmpresaRevendaFiltro(filtros.empresaRevenda);
            var tipoSolicitacao = RetornaTipoSolicitacao(filtros.dataInicio, filtros.dataFim, bancoDeDados);
            // campoMesAno formats each row's date in the same pattern as the generated month
            // labels, which the MA.Mes = CM.MesAno join depends on.
            var (mesesAnterioresSql, campoMesAno) = RetornaSqlMesesAnteriores(filtros.dataFim);

            // The LEFT JOIN keeps months without service lines, and COALESCE turns their empty sum
            // into 0. Ordering converts the month text back to a date so months sort
            // chronologically rather than as text: Oracle uses 'MM/YY', and SQL Server prefixes
            // '01/' and uses style 103, day/month/year. Mes is then returned as the month name.
            string sqlCrescimentoMensalTemp = bancoDeDados == "ORACLE"
                ? @"SELECT 
                                   TO_CHAR(TO_DATE(MA.Mes, 'MM/YY'), 'Month') AS Mes,
                                   ROUND(COALESCE(SUM(CM.CrescimentoMensal), 0),2) AS Valor
                                 FROM
                                    MesesAnteriores MA
                                 LEFT JOIN CrescimentoMensal CM ON MA.Mes = CM.MesAno
                                 GROUP BY
                                    MA.Mes
                                 ORDER BY
                                  TO_DATE(MA.Mes, 'MM/YY') ASC"
                : @"SELECT 
                                   DATENAME(MONTH, CONVERT(DATE, '01/' + MA.Mes, 103)) AS Mes,
                                   ROUND(COALESCE(SUM(CM.CrescimentoMensal), 0),2) AS Valor 
                                 FROM 
                                    MesesAnteriores MA 
                                 LEFT JOIN CrescimentoMensal CM ON MA.Mes = CM.MesAno 
                                 GROUP BY 
                                    MA.Mes 
                                 ORDER BY 
                                 CONVERT(DATE, '01/' + MA.Mes, 103) ASC";

            // For each line the ratio is 1 - sold / simulated, so sold 800 against simulated 1000
            // gives 0.2. When the simulated value is zero the CASE yields 0 and the ratio becomes
            // 1. The monthly value is a sum of these per-line ratios, not a ratio of monthly sums.
            // Lines outside the dataInicio to dataFim filter are excluded, so months of the series
            // that fall before dataInicio show 0.
            return DbContext.ObterLista<RennotiaSimuladorCustosCrecimentoMensalModel>($@"WITH MesesAnteriores AS (
                                                                                                {mesesAnterioresSql}
                                                                                                ),
                                                                                                CrescimentoMensal AS (
                                                                                                SELECT 
                                                                                                        {campoMesAno},
                                                                                                        (1 - (
                                                                                                                CASE
			                                                                                                    WHEN
			                                                                                                         (OMNP.VAL_NIVEL * {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE) != 0
                                                                                                                THEN
                                                                                                                 ({RetornaTotalVendido()}) 
                                                                                                                        / (OMNP.VAL_NIVEL * {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE)
                                                                                                                ELSE 0 END
                                                                                                             ))AS CrescimentoMensal
                                                                                                {GeraSQLFromPadrao()}
                                                                                                WHERE
                                                                                                        SERV.RENNOTIA_NIVEL_OPERACAO > 0
                                                                                                        AND {(IsOrcamento() ? "ORC" : "OOS")}.EMPRESA = {empresa}
                                                                                                        AND {(IsOrcamento() ? "ORC" : "OOS")}.REVENDA = {revenda}
                                                                                                        {tipoSolicitacao}
                                                                                                )
                                                                                                    {sqlCrescimentoMensalTemp}");
        }

        /// <summary>
        /// Same twelve-month layout as CrescimentoMensal, but each month returns the simulated
        /// total as Valor and the sold total as ValorComparativo. Its CTE reuses the name
        /// CrescimentoMensal.
        /// </summary>
        public List<RennotiaSimuladorCustosComparativoMensalModel> ComparativoMensal(GerencialConsultaModel filtros)
        {
            var (empresa, revenda) = RetornaEmpresaRevendaFiltro(filtros.empresaRevenda);
            var tipoSolicitacao = RetornaTipoSolicitacao(filtros.dataInicio, filtros.dataFim, bancoDeDados);
            var (mesesAnterioresSql, campoMesAno) = RetornaSqlMesesAnteriores(filtros.dataFim);
            // Only the selected columns differ from the growth query's outer SELECT; month
            // labelling, the LEFT JOIN to all twelve months and the chronological ordering are the
            // same.
            string sqlComparativoMensalTemp = bancoDeDados == "ORACLE"
                ? @" SELECT 
                                   TO_CHAR(TO_DATE(MA.Mes, 'MM/YY'), 'Month') AS Mes,
                                   ROUND(COALESCE(SUM(CM.TotalServicoSimulado), 0),2) AS Valor, 
                                   ROUND(COALESCE(SUM(CM.TotalServicoVendido), 0),2) AS ValorComparativo 
                                 FROM 
                                    MesesAnteriores MA 
                                 LEFT JOIN CrescimentoMensal CM ON MA.Mes = CM.MesAno 
                                 GROUP BY 
                                    MA.Mes 
                                 ORDER BY 
                                   TO_DATE(MA.Mes, 'MM/YY') ASC"
                : @" SELECT 
                                   DATENAME(MONTH, CONVERT(DATE, '01/' + MA.Mes, 103)) AS Mes,
                                   ROUND(COALESCE(SUM(CM.TotalServicoSimulado), 0),2) AS Valor, 
                                   ROUND(COALESCE(SUM(CM.TotalServicoVendido), 0),2) AS ValorComparativo 
                                 FROM 
                                    MesesAnteriores MA 
                                 LEFT JOIN CrescimentoMensal CM ON MA.Mes = CM.MesAno 
                                 GROUP BY 
                                    MA.Mes 
                                 ORDER BY 
                                   CONVERT(DATE, '01/' + MA.Mes, 103) ASC";

            // Each service line contributes its sold value and its simulated value (VAL_NIVEL
            // times quantity) under its month label. The outer SELECT then sums them per month.
            return DbContext.ObterLista<RennotiaSimuladorCustosComparativoMensalModel>($@" WITH MesesAnteriores AS(
                                                                                                {mesesAnterioresSql}
                                                                                                ),
                                                                                                CrescimentoMensal AS(
                                                                                                    SELECT
                                                                                                        {campoMesAno},
                                                                                                        ({RetornaTotalVendido()}) AS TotalServicoVendido,
                                                                                                        (OMNP.VAL_NIVEL * {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE) AS TotalServicoSimulado
                                                                                                    {GeraSQLFromPadrao()}
                                                                                                    WHERE
                                                                                                        SERV.RENNOTIA_NIVEL_OPERACAO > 0
                                                                                                        AND {(IsOrcamento() ? "ORC" : "OOS")}.EMPRESA = {empresa}
                                                                                                        AND {(IsOrcamento() ? "ORC" : "OOS")}.REVENDA = {revenda}
                                                                                                        {tipoSolicitacao}
                                                                                                )
                                                                                                    {sqlComparativoMensalTemp}");
        }

        /// <summary>
        /// Returns two pieces: the SQL that generates twelve month labels ending at dataFim's
        /// month, and the select-list expression that formats each row's date in the same label
        /// pattern, aliased MesAno.
        /// </summary>
        private (string mesesAnterioresSql, string campoMesAno) RetornaSqlMesesAnteriores(DateTime dataFim)
        {
            string mesesAnterioresSql;
            string campoMesAno;
            if (bancoDeDados == "ORACLE")
            {
                // CONNECT BY LEVEL <= 12 on DUAL yields LEVEL 1 through 12, so ADD_MONTHS with
                // -LEVEL + 1 shifts dataFim by 0 through -11 months, each labelled 'MM/YY'.
                mesesAnterioresSql = $"SELECT TO_CHAR(ADD_MONTHS({CNPUtils.DataPSql(dataFim, bancoDeDados)}, " +
                                        $"-LEVEL + 1), 'MM/YY') AS Mes FROM DUAL CONNECT BY LEVEL <= 12";
                // Formats the budget or closing date as 'MM/YY' text so that it equals the
                // generated label for its month.
                campoMesAno = $"TO_CHAR({RetornaCampoIsOrcamento()}, 'MM/YY') AS MesAno ";
            }
            else
            {
                // Rows of type 'P' with number below 12 supply twelve rows. ROW_NUMBER numbers
                // them 1 to 12, so DATEADD shifts dataFim by 0 through -11 months, each labelled
                // 'MM/yyyy'.
                mesesAnterioresSql = $"SELECT FORMAT(DATEADD(MONTH, -ROW_NUMBER() OVER (ORDER BY (SELECT NULL)) + 1, " +
                $"{CNPUtils.DataPSql(dataFim, bancoDeDados)}), 'MM/yyyy') AS Mes " +
                $"FROM master.dbo.spt_values " +
                $"WHERE type = 'P' AND number < 12";
                // Uses the four-digit-year pattern 'MM/yyyy' to match the generated labels. The
                // outer query prefixes '01/' to this text to read it back as a date.
                campoMesAno = $"FORMAT( {RetornaCampoIsOrcamento()} , 'MM/yyyy') AS MesAno ";
            }

            return (mesesAnterioresSql, campoMesAno);
        }

        /// <summary>
        /// True only for the three budget request types, and it selects budget tables and columns
        /// in every SQL fragment. Any other type, or a missing filter, means service-order mode.
        /// </summary>
        private Boolean IsOrcamento()
        {
            return filtroTipoSolicitacao != null && filtroTipoSolicitacao.OficinaSimuladorServico != null &&
                   (filtroTipoSolicitacao.OficinaSimuladorServico.TipoSolicitacao == TiposSolicitacoes.Orcamentos_EmAberto ||
                    filtroTipoSolicitacao.OficinaSimuladorServico.TipoSolicitacao == TiposSolicitacoes.Orcamentos_Desaprovados ||
                    filtroTipoSolicitacao.OficinaSimuladorServico.TipoSolicitacao == TiposSolicitacoes.Orcamentos_AbertoEDesaprovados);
        }

        /// <summary>
        /// Returns the FROM clause shared by every query. It starts with the FROM keyword, so
        /// callers place it right after their select list and before WHERE. It joins request,
        /// attendance, requested service and service, then the budget or service-order tables
        /// chosen by IsOrcamento, and finally the service's operation level.
        /// </summary>
        private string GeraSQLFromPadrao()
        {
            // Budget mode requires the budget (inner join), but the approval row with FUNCAO 148
            // is optional, so GA columns are null when no such row exists. The disapproved-budget
            // filters test GA.APROVADO IS NULL for that case.
            string from = @"  inner JOIN OFI_ORCAMENTO ORC ON (ORC.EMPRESA = SOL.EMPRESA     
                                                    AND ORC.REVENDA = SOL.REVENDA
                                                    AND ORC.CONTATO = SOL.CONTATO
                                                    AND ORC.NRO_ORCAMENTO = SOL.NRO_ORCAMENTO) 
                             left join  GER_APROVACAO GA on ( GA.EMPRESA  = ORC.EMPRESA AND 
                                                              GA.REVENDA = ORC.REVENDA AND 
                                                              GA.CONTATO  = ORC.CONTATO AND 
                                                              GA.NRO_ORCAMENTO = ORC.NRO_ORCAMENTO AND                                                              
                                                              GA.FUNCAO = 148  )  ";

            // Service-order mode joins OOS by company, dealer and contact from the attendance, and
            // joins OSO to each requested service line through NRO_LANCAMENTO_SOL.
            string fromOsAberta = @"   inner JOIN OFI_ORDEM_SERVICO OOS ON                          
                                            (OA.EMPRESA = OOS.EMPRESA
                                             AND OA.REVENDA     = OOS.REVENDA
                                             AND OA.CONTATO     = OOS.CONTATO)             
                                    inner JOIN OFI_SERVICO_OS OSO ON                                      
                                            (OSS.EMPRESA     = OSO.EMPRESA
                                             AND OSS.REVENDA         = OSO.REVENDA
                                             AND OSS.CONTATO         = OSO.CONTATO
                                             AND OSS.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO
                                             AND OSS.NRO_LANCAMENTO  = OSO.NRO_LANCAMENTO_SOL) ";
            // The final inner join drops any service whose level has no row in
            // OFI_RENNOTIA_NIVEL_OPERACAO. Together with the WHERE condition on level above zero,
            // this confines every query to services that have a simulated value.
            string query = $@"  
                                    FROM
                                       OFI_SOLICITACAO SOL
                                    inner JOIN OFI_ATENDIMENTO OA ON
                                            (SOL.EMPRESA = OA.EMPRESA
                                             AND SOL.REVENDA     = OA.REVENDA
                                             AND SOL.CONTATO     = OA.CONTATO)
                                     inner JOIN OFI_SERVICO_SOLICITADO OSS ON
                                            (OSS.EMPRESA = SOL.EMPRESA
                                             AND OSS.REVENDA = SOL.REVENDA
                                             AND OSS.CONTATO = SOL.CONTATO
                                             AND OSS.NRO_SOLICITACAO = SOL.NRO_SOLICITACAO)
                                     inner JOIN OFI_SERVICO SERV ON
                                             (SERV.EMPRESA = OSS.EMPRESA
                                             AND SERV.SERVICO = OSS.SERVICO)
                                    {(IsOrcamento() ? from : fromOsAberta)}
            inner JOIN OFI_RENNOTIA_NIVEL_OPERACAO omnp ON(omnp.RENNOTIA_NIVEL_OPERACAO = serv.RENNOTIA_NIVEL_OPERACAO)";

            return query;
        }

        /// <summary>
        /// Builds the per-level query, one row per level with hours sold, sold value, summed unit
        /// value, simulated value and growth. ShareHoraVendida is selected as a constant 0 and
        /// filled in later by SimularoPorNivel.
        /// </summary>
        private string BuscarSqlSimuladorNivel(GerencialConsultaModel filtros)
        {
            // ValorHora sums the raw unit or service values without multiplying by quantity.
            // ValorServico rounds each line's sold value to 2 places before summing.
            var firstPartSQL = $@" SELECT          
                                   omnp.DESCRICAO AS Nivel,
                                   ROUND(OMNP.VAL_NIVEL, 2) AS ValorHoraSimulado,
                                   ROUND(SUM({(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE), 2) AS HoraVendida,
                                   SUM(ROUND({RetornaTotalVendido()}, 2)) AS ValorServico,
                                   ROUND(SUM({(IsOrcamento() ? "OSS.VAL_UNITARIO" : "OSO.VAL_SERVICO")}),2) AS ValorHora,
                                   0 AS ShareHoraVendida,  
                                    SUM(OMNP.VAL_NIVEL * {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE) AS ValorSimulado,                                                      
                                    SUM(((OMNP.VAL_NIVEL * {(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE) - ({RetornaTotalVendido()}))) AS Crescimento                         
                                {GeraSQLFromPadrao()}
                                WHERE
                                    serv.RENNOTIA_NIVEL_OPERACAO > 0 ";

            // The WHERE in firstPartSQL already holds the level condition, so the company/dealer
            // part and tipoSolicitacao both start with AND.
            var (empresa, revenda) = RetornaEmpresaRevendaFiltro(filtros.empresaRevenda);
            var tipoSolicitacao = RetornaTipoSolicitacao(filtros.dataInicio, filtros.dataFim, bancoDeDados);
            var secondPartSQL = $@"         AND {(IsOrcamento() ? "ORC" : "OOS")}.EMPRESA = {empresa} 
                                    AND {(IsOrcamento() ? "ORC" : "OOS")}.REVENDA = {revenda} ";

            // RENNOTIA_NIVEL_OPERACAO is in the GROUP BY, so two levels sharing a description stay
            // separate. ORDER BY 1 sorts by description, not by level number.
            var query = firstPartSQL + secondPartSQL + tipoSolicitacao + @" 
                                                        GROUP BY omnp.DESCRICAO, OMNP.VAL_NIVEL,OMNP.RENNOTIA_NIVEL_OPERACAO 
                                                        ORDER BY 1 ASC";
            return query;
        }

        /// <summary>
        /// Returns an SQL condition starting with "AND " that limits rows by request type and date.
        /// Service-order types filter SOL.TIPO_SERVICO_OS and OOS.DTA_ENCERRAMENTO, and budget
        /// types filter ORC or GA and ORC.DTA_ORCAMENTO. These columns match the tables
        /// GeraSQLFromPadrao joins, because IsOrcamento is true for exactly the budget types. The
        /// bancoDeDados parameter shadows the field, and callers here pass the field.
        /// </summary>
        public string RetornaTipoSolicitacao(DateTime dataInicio, DateTime dataFim, string bancoDeDados)
        {
            var query = $"AND ";

            if (filtroTipoSolicitacao != null && filtroTipoSolicitacao.OficinaSimuladorServico != null)
            {
                switch (filtroTipoSolicitacao.OficinaSimuladorServico.TipoSolicitacao)
                {
                    case TiposSolicitacoes.OS_SolicitacoesExternasRevisao:
                        // Every branch bounds the date with BETWEEN, which includes both ends:
                        // dataInicio.PrimeiraHora() through dataFim.UltimaHora().
                        query += $"SOL.TIPO_SERVICO_OS in ('R', 'E') AND OOS.DTA_ENCERRAMENTO BETWEEN " +
                            $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
                        break;

                    case TiposSolicitacoes.OS_TodasSolicitacoes:
                        query += $"SOL.TIPO_SERVICO_OS in ('R', 'E', 'I', 'G') AND OOS.DTA_ENCERRAMENTO BETWEEN " +
                            $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
                        break;

                    case TiposSolicitacoes.OS_SolicitacoesExternas:
                        query += $"SOL.TIPO_SERVICO_OS in ('E') AND OOS.DTA_ENCERRAMENTO BETWEEN " +
                            $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
                        break;

                    case TiposSolicitacoes.OS_SolicitacoesRevisao:
                        query += $"SOL.TIPO_SERVICO_OS in ('R') AND OOS.DTA_ENCERRAMENTO BETWEEN " +
                            $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
                        break;

                    case TiposSolicitacoes.OS_SolicitacoesInternas:
                        query += $"SOL.TIPO_SERVICO_OS in ('I') AND OOS.DTA_ENCERRAMENTO BETWEEN " +
                            $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
                        break;

                    case TiposSolicitacoes.OS_SolicitacoesGarantia:
                        query += $"SOL.TIPO_SERVICO_OS in ('G') AND OOS.DTA_ENCERRAMENTO BETWEEN " +
                            $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
                        break;

                    case TiposSolicitacoes.Orcamentos_EmAberto:
                        query += $"ORC.SITUACAO in (0) AND ORC.DTA_ORCAMENTO BETWEEN " +
                            $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
                        break;

                    case TiposSolicitacoes.Orcamentos_Desaprovados:
                        // A budget counts here when it has no FUNCAO 148 approval row (GA.APROVADO
                        // is null from the left join) or when its APROVADO is not 'S'.
                        query += $" (GA.APROVADO IS NULL OR GA.APROVADO <> 'S')  AND ORC.DTA_ORCAMENTO BETWEEN " +
                            $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
                        break;

                    case TiposSolicitacoes.Orcamentos_AbertoEDesaprovados:
                        // Either approval condition or SITUACAO 0 qualifies. The OR list is
                        // parenthesized so the date range still applies to every alternative.
                        query += $"(GA.APROVADO IS NULL OR GA.APROVADO <> 'S' OR ORC.SITUACAO in (0)) AND ORC.DTA_ORCAMENTO BETWEEN " +
                            $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
                        break;

                    // Unlisted types fall back to the same condition as
                    // OS_SolicitacoesExternasRevisao, which is also what a missing filter produces
                    // below.
                    default:
                        query += $"SOL.TIPO_SERVICO_OS in ('R', 'E') AND OOS.DTA_ENCERRAMENTO BETWEEN " +
                            $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
                        break;
                }
            }
            else
            {
                query += $"SOL.TIPO_SERVICO_OS in ('R', 'E') AND OOS.DTA_ENCERRAMENTO BETWEEN " +
                    $"{CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), bancoDeDados)} AND {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), bancoDeDados)}";
            }
            return query;
        }

        /// <summary>
        /// Retorna o valor total vendido do servico.
        /// Parâmetros:
        /// simulado : utiliza o valor da hora simulada do nível no lugar do valor do serviço
        /// utilizarSomatorias : somar o total de cada um dos valores
        /// </summary>
        public string RetornaTotalVendido(bool simulado = false, bool utilizarSomatorias = false)
        {
            // With utilizarSomatorias, each term is wrapped in its own SUM, so the result is
            // SUM(quantity) * SUM(value) minus the summed discounts, not the sum of per-line
            // products.
            string AddSum(string value)
            {
                if (!utilizarSomatorias)
                {
                    return value;
                }
                else
                {
                    return $"SUM({value})";
                }
            }

            var campoSimulado = "OMNP.VAL_NIVEL";
            // Budget mode takes the requested service's unit value; service-order mode takes
            // OSO.VAL_SERVICO.
            var campoValorOS = IsOrcamento() ? "OSS.VAL_UNITARIO" : "OSO.VAL_SERVICO";
            var campoQuantidade = $"{(IsOrcamento() ? "OSS" : "OSO")}.QUANTIDADE";

            // The simulado switch replaces only the value. Quantity, discount and franchise stay
            // the same, so simulated and sold figures differ only in the hourly value used.
            var camposValoresOS = $"COALESCE({(!simulado ? campoValorOS : campoSimulado)}, 0)";
            var campoValorDesconto = $"COALESCE({(IsOrcamento() ? "OSS" : "OSO")}.VAL_DESCONTO,0)";
            // Budget mode subtracts the franchise stored on the budget header ORC; service-order
            // mode uses the per-line OSO.VAL_DESCONTO_FRANQUIA.
            var campoValorFranquia = $"COALESCE( {(IsOrcamento() ? "ORC.VAL_FRANQUIA" : "OSO.VAL_DESCONTO_FRANQUIA")} ,0)";
            // Produces quantity * value - (discount + franchise), with each null treated as 0.
            // Example: quantity 2, value 150, discount 20 and franchise 0 give 2 * 150 - 20 = 280;
            // with simulado and VAL_NIVEL 180 it gives 360 - 20 = 340. The OSS, OSO, ORC and OMNP
            // aliases must come from GeraSQLFromPadrao in the query that embeds this text.
            var resultado = $"( {AddSum(campoQuantidade)} * {AddSum(camposValoresOS)}  - ({AddSum(campoValorDesconto)} + {AddSum(campoValorFranquia)} ))";

            return resultado;
        }
    }
}
