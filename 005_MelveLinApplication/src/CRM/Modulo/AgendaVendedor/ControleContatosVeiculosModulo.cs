/*
 * Builds and runs SQL reports over CAC_CONTATO rows with ORIGEM 'V'. One report is a summary with
 * one row of counts per assigned user, and the other is an analytic listing with one row per
 * contact. Each report normalizes the period, copies the request into an ExpandoObject of bound
 * values, and lets the AplicarFiltro* helpers append AND conditions to StringBuilders. The summary
 * keeps one builder for the outer CC/FC aliases and a second for the CC2/FC2 aliases used inside
 * its Coluna* and Join* subqueries. The finished text and the ExpandoObject go to
 * DbContext.ObterLista, and an empty result raises BeltaroParametrosRequestInvalidos.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;

namespace MelveLin.Application.CRM.Modulo.AgendaVendedor
{
    /// <summary>
    /// Report module whose SQL switches syntax on DbContext.IsOracle() in the closing-date filter
    /// and in the phone columns, so each dialect branch must be kept in step with the other.
    /// </summary>
    public class ControleContatosVeiculosModulo : AgendaVendedorModulo
    {
        #region Listagens

        /// <summary>
        /// Returns one row per USUARIO_ENCAMINHADO with counts of open, closed, won and lost
        /// contacts, negotiations and contacts left open before the period. Filters go into
        /// sqlContato (aliases CC, FC, FPJ, FPF) for the grouped rows and into sqlContato2 (CC2,
        /// FC2, FPJ2, FPF2) for every correlated column and derived table. That way the counts see
        /// the same client, seller and interest restrictions as the grouped rows. The request
        /// object is mutated: its period bounds are rewritten in place.
        /// </summary>
        public List<AgendaVendedorControleContatosVeiculoResult> ObterListaControleContatosVeiculo(AgendaVendedorControleContatosVeiculoModel parametros)
        {
            // The bounds pass through PrimeiraHora and UltimaHora before any SQL text is built, so
            // every BETWEEN on :PeriodoContatosInicial/:PeriodoContatosFinal reads the adjusted
            // values. A null bound stays null and switches the period conditions off.
            parametros.PeriodoContatosInicial = parametros.PeriodoContatosInicial?.PrimeiraHora();
            parametros.PeriodoContatosFinal = parametros.PeriodoContatosFinal?.UltimaHora();

            // The :Empresa, :Revenda, :Cliente and :Periodo* names in the SQL are expected among
            // these values. List parameters such as InSituacao, InMarca or InPossibilidade are
            // added to the same object later through TryAdd.
            var parametrosInterno = parametros.GetExpandibleObject();

            string sqlQuery = string.Empty;
            // sqlContato and sqlContato2 carry the same filters under different aliases.
            // sqlJoinCacInteresse and its "2" twin hold an optional INNER JOIN to CAC_INTERESSE,
            // pasted right after the CAC_CONTATO table of each FROM.
            StringBuilder sqlContato = new StringBuilder();
            StringBuilder sqlContato2 = new StringBuilder();
            StringBuilder sqlJoinCacInteresse = new StringBuilder();
            StringBuilder sqlJoinCacInteresse2 = new StringBuilder();

            // The closing-date text from SqlDtaFechamentoPeriodo references both period parameters
            // unconditionally. A request for won or lost sales with either bound missing is
            // therefore rejected before any SQL is built.
            if ((parametros.SituacaoVendaEfetuada || parametros.SituacaoVendaPerdida)
                && (!parametros.PeriodoContatosInicial.HasValue || !parametros.PeriodoContatosFinal.HasValue))
                throw new BeltaroParametrosRequestInvalidos("Informe o período");

            // The contact-date and closing-date conditions go only to the outer rows; each
            // subquery column applies its own period rule.
            AplicarFiltroPeriodoContato(parametros, sqlContato);

            if (parametros.SituacaoVendaEfetuada || parametros.SituacaoVendaPerdida)
                sqlContato.Append(SqlDtaFechamentoPeriodo("CC"));

            // These two take parametrosInterno by ref because GetSqlInClauseEmpresaRevenda hands
            // back a Parameter object that replaces it. They run before every filter that calls
            // TryAdd, so those keys land on the object finally passed to ObterLista. If the
            // returned object were a different instance, keys added earlier would not reach the
            // query.
            AplicarFiltroEmpresaRevenda(parametros, sqlContato, sqlContato2, ref parametrosInterno);
            AplicarFiltroVendedor(parametros, sqlContato, sqlContato2, ref parametrosInterno);
            // From here on most filters are called twice, once per alias set, so the outer rows
            // and the subquery counts stay restricted alike.
            AplicarFiltroDepartamento("CC", parametros, sqlContato);
            AplicarFiltroDepartamento("CC2", parametros, sqlContato2);
            AplicarFiltroSomenteContatosInteresseRegistrado("CC", parametros, sqlJoinCacInteresse);
            AplicarFiltroSomenteContatosInteresseRegistrado("CC2", parametros, sqlJoinCacInteresse2);
            AplicarFiltroNaoSelecionarContatosPropostaVeinculada("CC", parametros, sqlContato);
            AplicarFiltroNaoSelecionarContatosPropostaVeinculada("CC2", parametros, sqlContato2);
            AplicarFiltroRegiao("FC", parametros, sqlContato);
            AplicarFiltroRegiao("FC2", parametros, sqlContato2);
            AplicarFiltroRegiaoVendas("FC", parametros, sqlContato);
            AplicarFiltroRegiaoVendas("FC2", parametros, sqlContato2);
            AplicarFiltroCidade("FC", parametros, sqlContato);
            AplicarFiltroCidade("FC2", parametros, sqlContato2);
            AplicarFiltroRamoAtividade("FPJ", parametros, sqlContato);
            AplicarFiltroRamoAtividade("FPJ2", parametros, sqlContato2);
            AplicarFiltroProfissao("FPF", parametros, sqlContato);
            AplicarFiltroProfissao("FPF2", parametros, sqlContato2);
            AplicarFiltroCliente("CC", parametros, sqlContato);
            AplicarFiltroCliente("CC2", parametros, sqlContato2);
            // The expected-purchase, andamento and situação filters hardcode the CC alias and
            // write only to sqlContato, so they narrow the grouped rows but not the CC2 counts.
            AplicarFiltroPeriodoPrevistoCompra(parametros, sqlContato);
            AplicarFiltroSituacaoAndamento(parametros, sqlContato);
            AplicarFiltroSituacao(parametros, sqlContato, parametrosInterno);
            // Possibilidade, Marca and ModeloInteresse add list parameters with TryAdd. The CC2
            // call finds the key already present and keeps the list from the CC call, which was
            // built from the same input, so both fragments bind identical values.
            AplicarFiltroPossibilidade("CC", parametros, parametrosInterno, sqlContato);
            AplicarFiltroPossibilidade("CC2", parametros, parametrosInterno, sqlContato2);
            AplicarFiltroMarca("CC", parametros, sqlContato, parametrosInterno);
            AplicarFiltroMarca("CC2", parametros, sqlContato2, parametrosInterno);
            AplicarFiltroModeloInteresse("CC", parametros, sqlContato, parametrosInterno);
            AplicarFiltroModeloInteresse("CC2", parametros, sqlContato2, parametrosInterno);
            AplicarFiltroDescricaoModelo("CC", parametros, sqlContato);
            AplicarFiltroDescricaoModelo("CC2", parametros, sqlContato2);
            AplicarFiltroMotivoVendaPerdida("CC", parametros, sqlContato);
            AplicarFiltroMotivoVendaPerdida("CC2", parametros, sqlContato2);

            // Every expression besides the grouping columns is wrapped in MAX so it is legal under
            // GROUP BY. Each derived table yields one count per EMPRESA and user, so its MAX is
            // that count when all of a user's rows share one EMPRESA. Correlated subqueries are
            // evaluated per contact row, and MAX keeps the largest. QtdTotalAberto adds CC2J and
            // CC3J through COALESCE, so a user missing from one side still gets the other count: 3
            // + NULL gives 3.
            sqlQuery += $@" SELECT 
                            CC.USUARIO_ENCAMINHADO UsuarioEncaminhado,
                            GU.NOME Nome,
                            {ColunaQtdPeriodoAnterior(parametros)} QtdPeriodoAnterior,
                            MAX(QTAA.CONTATO) QtdAbertoAgenda,
                            {ColunaQtdAbertoManual(parametros, sqlJoinCacInteresse2, sqlContato2)} QtdAbertoManual,
                            COALESCE(MAX(CC2J.CONTATO), 0) + COALESCE(MAX(CC3J.CONTATO), 0) QtdTotalAberto,
                            {ColunaQtdFechadoPeriodo(parametros, sqlJoinCacInteresse2, sqlContato2)} QtdFechadoPeriodo,
                            {ColunaQtdVendaPerdida(parametros, sqlJoinCacInteresse2, sqlContato2)} QtdVendaPerdida,
                            MAX(CC2QJ.CONTATO) QtdVendaRealizada,
                            MAX(CP2.CONTATO) QtdNegociacao,
                            {ColunaContatoMaiorTempo(sqlJoinCacInteresse2, sqlContato2)} ContatoMaiorTempo,
                            {ColunaNegociacaoMaiorTempo(sqlJoinCacInteresse2, sqlContato2)} NegociacaoMaiorTempo                            
                        FROM 
                            FAT_CLIENTE FC
                        LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON FPJ.CLIENTE = FC.CLIENTE
                        LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON FPF.CLIENTE = FC.CLIENTE,
                        	GER_USUARIO GU,
	                        CAC_CONTATO CC {sqlJoinCacInteresse}  
                        {JoinQtdTotalAberto(parametros, sqlJoinCacInteresse2, sqlContato2)}
                        {JoinQtdVendaRealizada(parametros, sqlJoinCacInteresse2, sqlContato2)}
                        {JoinQtdNegociacao(parametros, sqlJoinCacInteresse2, sqlContato2)}
                        {JoinQtdPeriodoAnterior(parametros, sqlJoinCacInteresse2, sqlContato2)}
                        {JoinQtdAbertoAgenda(parametros, sqlJoinCacInteresse2, sqlContato2)}
                        WHERE 
                            CC.ORIGEM = 'V'
	                        AND CC.USUARIO_ENCAMINHADO > 0
	                        AND FC.CLIENTE = CC.CLIENTE
	                        AND GU.USUARIO = CC.USUARIO_ENCAMINHADO {sqlContato}
                        GROUP BY 
                            CC.USUARIO_ENCAMINHADO,
	                        GU.NOME";

            // Runs the text with the current parametrosInterno. By now it holds the request values
            // plus any Empresa/Revenda, InSituacao, InPossibilidade, InMarca or InModeloInteresse
            // entries added above.
            var lista = DbContext.ObterLista<AgendaVendedorControleContatosVeiculoResult>(sqlQuery, (object)parametrosInterno);

            // An empty result is reported as a request error with the same message as the analytic
            // report, so callers never receive an empty list.
            if (!lista.Any()) throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");

            return lista;
        }

        /// <summary>
        /// Restricts both alias sets to company and branch. With no EmpresaRevenda text, the single
        /// :Empresa/:Revenda pair is used. Otherwise GetSqlInClauseEmpresaRevenda builds a
        /// condition over the given columns and returns its own parameter object. The local
        /// function runs for CC and then CC2, and each call starts from the object the previous one
        /// returned.
        /// </summary>
        private static void AplicarFiltroEmpresaRevenda(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlContato, StringBuilder sqlContato2, ref ExpandoObject parametrosInterno)
        {
            string SqlEmpresaRevenda(string alias, ref ExpandoObject parInterno)
            {
                if (string.IsNullOrEmpty(parametros.EmpresaRevenda))
                    return $" AND {alias}.EMPRESA = :Empresa AND {alias}.REVENDA = :Revenda ";

                var sqlEmpresaRevenda =
                    CNPUtils.GetSqlInClauseEmpresaRevenda(
                        parametros.EmpresaRevenda,
                        alias + ".EMPRESA",
                        alias + ".REVENDA", parInterno);

                // Replaces the caller's object through the ref chain; the command text refers to
                // values held in this returned Parameter, so this is the object that must reach
                // ObterLista.
                parInterno = sqlEmpresaRevenda.Parameter;

                // The generated command is wrapped in parentheses so any OR it contains stays
                // inside this single AND.
                return $" AND ({sqlEmpresaRevenda.Command})";
            }

            sqlContato.Append(SqlEmpresaRevenda("CC", ref parametrosInterno));
            sqlContato2.Append(SqlEmpresaRevenda("CC2", ref parametrosInterno));
        }

        /// <summary>
        /// Correlated column giving the latest CAC_INTERESSE.DTA_FECHAMENTO among the user's open
        /// (SITUACAO 'A') ORIGEM 'V' contacts in the row's EMPRESA, under the CC2 filters. No
        /// period condition is added, so every open contact counts whatever its date. Without a
        /// matching interest the inner MAX is NULL.
        /// </summary>
        private static string ColunaNegociacaoMaiorTempo(StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            return $@"  MAX((SELECT MAX(CI.DTA_FECHAMENTO)
                                FROM CAC_INTERESSE CI,
                                     FAT_CLIENTE FC2
                                         LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                                         LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                                     CAC_CONTATO CC2 {sqlJoinCacInteresse2}
                                WHERE CI.EMPRESA = CC.EMPRESA
                                  AND CC2.EMPRESA = CI.EMPRESA
                                  AND CC2.REVENDA = CI.REVENDA
                                  AND CC2.CONTATO = CI.CONTATO
                                  AND CC2.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO
                                  AND CC2.SITUACAO = 'A'
                                  AND CC2.ORIGEM = 'V' {sqlContato2}
                                  AND FC2.CLIENTE = CC2.CLIENTE))";
        }

        /// <summary>
        /// Earliest DTA_CONTATO among the user's open ORIGEM 'V' contacts in the row's EMPRESA,
        /// under the CC2 filters. Like the negotiation column it ignores the period, so a contact
        /// opened before the period start still decides the value. It is NULL when the user has no
        /// open contact.
        /// </summary>
        private static string ColunaContatoMaiorTempo(StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            return $@"  MAX((SELECT MIN(CC2.DTA_CONTATO)
                                FROM 
                                    FAT_CLIENTE FC2
                                LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                                LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                                     CAC_CONTATO CC2 {sqlJoinCacInteresse2}
                                WHERE CC2.EMPRESA = CC.EMPRESA
                                  AND CC2.ORIGEM = 'V'
                                  AND CC2.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO
                                  AND FC2.CLIENTE = CC2.CLIENTE {sqlContato2}
                                  AND CC2.SITUACAO = 'A'))";
        }

        /// <summary>
        /// Derived table CP2 counts CAC_PROVIDENCIA rows, not contacts: a matching contact with
        /// three providences adds 3. Rows are grouped by EMPRESA and user and joined back on both.
        /// The DTA_PROVIDENCIA window is added only when both bounds exist. No SITUACAO test is
        /// made, so providences of closed contacts count too.
        /// </summary>
        private static string JoinQtdNegociacao(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            var sqlQuery = string.Empty;

            if (parametros.PeriodoContatosInicial.HasValue && parametros.PeriodoContatosFinal.HasValue)
                sqlQuery += "  AND CP.DTA_PROVIDENCIA BETWEEN :PeriodoContatosInicial AND :PeriodoContatosFinal ";

            return $@"  LEFT JOIN 
                        (SELECT CP.EMPRESA,
                                CC2.USUARIO_ENCAMINHADO,
                                COUNT(CP.CONTATO) CONTATO
                         FROM CAC_PROVIDENCIA CP,
                              FAT_CLIENTE FC2
                                  LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                                  LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                              CAC_CONTATO CC2 
                         {sqlJoinCacInteresse2}
                         WHERE 
                            CC2.EMPRESA = CP.EMPRESA
                            {sqlQuery}
                            AND CC2.REVENDA = CP.REVENDA
                            AND CC2.CONTATO = CP.CONTATO
                            AND CC2.ORIGEM = 'V' 
                            {sqlContato2}
                            AND FC2.CLIENTE = CC2.CLIENTE
                         GROUP BY CP.EMPRESA, CC2.USUARIO_ENCAMINHADO) CP2
                        ON CP2.EMPRESA = CC.EMPRESA AND CP2.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO";
        }

        /// <summary>
        /// Derived table CC2QJ counts contacts with SITUACAO 'F' and RESULTADO 'R', the code
        /// DescricaoResultado shows as Realizada, grouped by EMPRESA and user and joined back on
        /// both.
        /// </summary>
        private string JoinQtdVendaRealizada(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            var sqlQuery = $@"   LEFT JOIN
                             (SELECT CC2.EMPRESA,
                                     CC2.USUARIO_ENCAMINHADO,
                                     COUNT(CC2.CONTATO) CONTATO
                              FROM FAT_CLIENTE FC2
                                       LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                                       LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                                   CAC_CONTATO CC2 
                                   {sqlJoinCacInteresse2}
                              WHERE CC2.ORIGEM = 'V'
                                AND CC2.SITUACAO = 'F'
                                AND CC2.RESULTADO = 'R'
                                AND FC2.CLIENTE = CC2.CLIENTE
                                {sqlContato2}";

            // The closing-date window is appended after the CC2 filters and before GROUP BY, and
            // only when both bounds exist; without a period every won contact counts.
            if (parametros.PeriodoContatosInicial.HasValue && parametros.PeriodoContatosFinal.HasValue)
                sqlQuery += SqlDtaFechamentoPeriodo("CC2");

            sqlQuery += @"            GROUP BY CC2.EMPRESA, CC2.USUARIO_ENCAMINHADO) CC2QJ
                        ON CC2QJ.EMPRESA = CC.EMPRESA AND CC2QJ.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO";

            return sqlQuery;
        }

        /// <summary>
        /// Correlated count of the user's contacts closed with RESULTADO 'P' in the row's EMPRESA.
        /// The text is left open after the WHERE so the optional closing-date window can be
        /// appended before the two closing parentheses end the subquery and the MAX.
        /// </summary>
        private string ColunaQtdVendaPerdida(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            var sqlQuery = $@"    MAX((SELECT COUNT(CC2.CONTATO)
                                        FROM 
                                            FAT_CLIENTE FC2
                                        LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                                        LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                                             CAC_CONTATO CC2 {sqlJoinCacInteresse2}
                                        WHERE CC2.EMPRESA = CC.EMPRESA
                                          AND CC2.ORIGEM = 'V'
                                          AND CC2.SITUACAO = 'F'
                                          AND CC2.RESULTADO = 'P'
                                          AND CC2.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO
                                          AND FC2.CLIENTE = CC2.CLIENTE {sqlContato2}";

            if (parametros.PeriodoContatosInicial.HasValue && parametros.PeriodoContatosFinal.HasValue)
                sqlQuery += SqlDtaFechamentoPeriodo("CC2");

            return sqlQuery + "))";
        }

        /// <summary>
        /// Same shape as the lost-sale count but without a RESULTADO test, so it counts every
        /// SITUACAO 'F' contact. With 4 'R', 2 'P' and 1 'O' contacts closed in the window, it
        /// yields 7 while the won and lost columns show 4 and 2.
        /// </summary>
        private string ColunaQtdFechadoPeriodo(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            var sqlQuery = $@"    MAX((SELECT COUNT(CC2.CONTATO)
                                        FROM 
                                            FAT_CLIENTE FC2
                                        LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                                        LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                                             CAC_CONTATO CC2 {sqlJoinCacInteresse2}
                                        WHERE CC2.EMPRESA = CC.EMPRESA
                                          AND CC2.ORIGEM = 'V'
                                          AND CC2.SITUACAO = 'F'
                                          AND CC2.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO
                                          AND FC2.CLIENTE = CC2.CLIENTE {sqlContato2}";

            if (parametros.PeriodoContatosInicial.HasValue && parametros.PeriodoContatosFinal.HasValue)
                sqlQuery += SqlDtaFechamentoPeriodo("CC2");

            return sqlQuery + "))";
        }

        /// <summary>
        /// Accepts a closing date inside the exact period bounds or inside the bounds reduced to
        /// dates (TRUNC on Oracle, CONVERT(DATE, ...) otherwise). Only the alias changes between
        /// callers, so one text serves the outer CC rows and the CC2 subqueries. The summary checks
        /// both bounds before using it for CC, and its CC2 callers test both bounds themselves.
        /// </summary>
        private string SqlDtaFechamentoPeriodo(string alias)
          => $@" AND (({alias}.DTA_FECHAMENTO BETWEEN :PeriodoContatosInicial AND :PeriodoContatosFinal)
                                    OR ({(DbContext.IsOracle() ? alias + ".DTA_FECHAMENTO BETWEEN TRUNC(:PeriodoContatosInicial) AND TRUNC(:PeriodoContatosFinal)" : alias + ".DTA_FECHAMENTO BETWEEN CONVERT(DATE, :PeriodoContatosInicial) AND CONVERT(DATE, :PeriodoContatosFinal)")}))";

        /// <summary>
        /// Emits two derived tables whose counts the outer query adds into QtdTotalAberto. CC2J
        /// counts open contacts with FORMA_CADASTRO 'A' dated inside the period. CC3J counts open
        /// ORIGEM 'V' contacts with no FORMA_CADASTRO dated up to the period end, so those opened
        /// before the period are included. CC2J has no ORIGEM test.
        /// </summary>
        private static string JoinQtdTotalAberto(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            var sqlQuery = string.Empty;

            // QtdTotalAberto
            sqlQuery += $@"  LEFT JOIN 
                       (SELECT CC2.EMPRESA,
                               CC2.USUARIO_ENCAMINHADO,
                               COUNT(CC2.CONTATO) CONTATO
                        FROM 
                           FAT_CLIENTE FC2
                        LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                        LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                            CAC_CONTATO CC2 
                            {sqlJoinCacInteresse2}
                        WHERE CC2.FORMA_CADASTRO = 'A'
                          AND CC2.SITUACAO = 'A'
                          AND FC2.CLIENTE = CC2.CLIENTE 
                          {sqlContato2}";

            // Added only with both bounds; without them CC2J counts every open FORMA_CADASTRO 'A'
            // contact under the CC2 filters.
            if (parametros.PeriodoContatosInicial.HasValue && parametros.PeriodoContatosFinal.HasValue)
                sqlQuery += @"    AND CC2.DTA_CONTATO between :PeriodoContatosInicial AND :PeriodoContatosFinal";

            sqlQuery +=
                @"      GROUP BY CC2.EMPRESA, CC2.USUARIO_ENCAMINHADO) CC2J
                    ON CC2J.EMPRESA = CC.EMPRESA AND CC2J.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO";

            sqlQuery += $@"  LEFT JOIN 
                        (SELECT CC2.EMPRESA,
                                CC2.USUARIO_ENCAMINHADO,
                                COUNT(CC2.CONTATO) CONTATO
                         FROM FAT_CLIENTE FC2
                                   LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                                   LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                               CAC_CONTATO CC2 
                               {sqlJoinCacInteresse2}
                         WHERE CC2.ORIGEM = 'V'
                           AND CC2.SITUACAO = 'A'
                           AND CC2.FORMA_CADASTRO IS NULL
                           AND FC2.CLIENTE = CC2.CLIENTE 
                           {sqlContato2}";
            // Only the end bound is needed here. With just PeriodoContatosFinal set, CC3J still
            // stops at that moment while CC2J gets no date test at all.
            if (parametros.PeriodoContatosFinal.HasValue)
                sqlQuery += @"   AND CC2.DTA_CONTATO <= :PeriodoContatosFinal";

            sqlQuery +=
                @"      GROUP BY CC2.EMPRESA, CC2.USUARIO_ENCAMINHADO) CC3J
                    ON CC3J.EMPRESA = CC.EMPRESA AND CC3J.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO";

            return sqlQuery;
        }

        /// <summary>
        /// Correlated count of open ORIGEM 'V' contacts with FORMA_CADASTRO NULL for the user and
        /// the row's EMPRESA, limited to the full period when both bounds exist. CC3J only uses the
        /// end bound, so this value can be lower than the matching share of QtdTotalAberto. A
        /// contact of this kind opened before the period counts in CC3J but not here.
        /// </summary>
        private static string ColunaQtdAbertoManual(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            var sqlQuery = $@"    MAX((  SELECT COUNT(CC2.CONTATO)
                                FROM 
                                    FAT_CLIENTE FC2
                                LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                                LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                                     CAC_CONTATO CC2 {sqlJoinCacInteresse2}
                                WHERE CC2.EMPRESA = CC.EMPRESA
                                  AND CC2.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO
                                  AND CC2.ORIGEM = 'V'
                                  AND CC2.SITUACAO = 'A'
                                  AND CC2.FORMA_CADASTRO IS NULL
                                  AND FC2.CLIENTE = CC2.CLIENTE {sqlContato2}";

            if (parametros.PeriodoContatosInicial.HasValue && parametros.PeriodoContatosFinal.HasValue)
                sqlQuery += @"    AND CC2.DTA_CONTATO BETWEEN :PeriodoContatosInicial AND :PeriodoContatosFinal";

            return sqlQuery + "))";
        }

        /// <summary>
        /// Correlated counterpart of the QTAA derived table: the same FORMA_CADASTRO 'A', SITUACAO
        /// 'A' and period conditions, but evaluated per contact row instead of joined once per
        /// EMPRESA and user.
        /// </summary>
        private static string ColunaQtdAbertoAgenda(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            var sqlQuery = $@"    MAX((  SELECT COUNT(CC2.CONTATO)
                                FROM 
                                    FAT_CLIENTE FC2
                                LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                                LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                                     CAC_CONTATO CC2 {sqlJoinCacInteresse2}
                                WHERE CC2.EMPRESA = CC.EMPRESA
                                  AND CC2.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO
                                  AND CC2.FORMA_CADASTRO = 'A'
                                  AND CC2.SITUACAO = 'A'
                                  AND FC2.CLIENTE = CC2.CLIENTE {sqlContato2}";

            if (parametros.PeriodoContatosInicial.HasValue && parametros.PeriodoContatosFinal.HasValue)
                sqlQuery += @"   AND CC2.DTA_CONTATO BETWEEN :PeriodoContatosInicial AND :PeriodoContatosFinal";

            return sqlQuery + "))";
        }

        /// <summary>
        /// Derived table QTAA behind QtdAbertoAgenda counts open FORMA_CADASTRO 'A' contacts per
        /// EMPRESA and user, with the contact-date window only when both bounds exist. Its
        /// conditions match CC2J, so QtdAbertoAgenda equals the CC2J part of QtdTotalAberto for
        /// each user.
        /// </summary>
        private static string JoinQtdAbertoAgenda(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            return $@"   LEFT JOIN (
                            SELECT CC2.EMPRESA,
                                   CC2.USUARIO_ENCAMINHADO,
                                   COUNT(CC2.CONTATO) CONTATO
                            FROM 
                                FAT_CLIENTE FC2
                             LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                             LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                                 CAC_CONTATO CC2 
                                 {sqlJoinCacInteresse2}
                            WHERE CC2.FORMA_CADASTRO = 'A'
                              AND CC2.SITUACAO = 'A'
                              AND FC2.CLIENTE = CC2.CLIENTE
                              {sqlContato2}"

                + (parametros.PeriodoContatosInicial.HasValue && parametros.PeriodoContatosFinal.HasValue ?
                   "   AND CC2.DTA_CONTATO BETWEEN :PeriodoContatosInicial AND :PeriodoContatosFinal" : string.Empty) +

                $@"
                    GROUP BY CC2.EMPRESA, CC2.USUARIO_ENCAMINHADO) QTAA
                       ON QTAA.EMPRESA = CC.EMPRESA AND QTAA.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO";
        }

        /// <summary>
        /// Must agree with JoinQtdPeriodoAnterior: the QTPA alias exists only when
        /// PeriodoContatosInicial is set. Without it, the column falls back to a constant zero cast
        /// to NUMERIC(10), still wrapped in MAX to fit the GROUP BY.
        /// </summary>
        private static string ColunaQtdPeriodoAnterior(AgendaVendedorControleContatosVeiculoModel parametros)
        {
            return parametros.PeriodoContatosInicial.HasValue ? $" MAX(QTPA.CONTATO)" : $" MAX(CAST('0' AS NUMERIC(10)))";
        }

        /// <summary>
        /// Counts open ORIGEM 'V' contacts dated strictly before the period start, grouped by
        /// EMPRESA, REVENDA and user and joined on all three. Because REVENDA is part of the key, a
        /// user with contacts in two branches gets one QTPA row per branch. The outer MAX then
        /// keeps the larger count: 5 and 2 give 5.
        /// </summary>
        private static string JoinQtdPeriodoAnterior(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlJoinCacInteresse2, StringBuilder sqlContato2)
        {
            // Without a start date the join is omitted entirely, which is why
            // ColunaQtdPeriodoAnterior must not reference QTPA in that case.
            if (!parametros.PeriodoContatosInicial.HasValue) return "";

            return
            $@"    LEFT JOIN (
                            SELECT CC2.EMPRESA,
                                   CC2.REVENDA,
                                   CC2.USUARIO_ENCAMINHADO,
                                   COUNT(CC2.CONTATO) CONTATO
                            FROM 
                                 FAT_CLIENTE FC2
                            LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ2 ON FPJ2.CLIENTE = FC2.CLIENTE
                            LEFT OUTER JOIN FAT_PESSOA_FISICA FPF2 ON FPF2.CLIENTE = FC2.CLIENTE,
                                 CAC_CONTATO CC2 {sqlJoinCacInteresse2}
                            WHERE CC2.ORIGEM = 'V'
                              AND CC2.SITUACAO = 'A'
                              AND FC2.CLIENTE = CC2.CLIENTE
                              {sqlContato2}
                              AND CC2.DTA_CONTATO < :PeriodoContatosInicial
                            GROUP BY CC2.EMPRESA, CC2.REVENDA, CC2.USUARIO_ENCAMINHADO) 
                        QTPA ON QTPA.EMPRESA = CC.EMPRESA 
                            AND QTPA.REVENDA = CC.REVENDA 
                            AND QTPA.USUARIO_ENCAMINHADO = CC.USUARIO_ENCAMINHADO";
        }

        /// <summary>
        /// Keeps contacts having at least one CAC_PROVIDENCIA row whose MOTIVO is in the requested
        /// list. The list goes through SQLHigenizaInParametroInt with a field label and is inlined
        /// rather than bound. The inner columns are unqualified, so only the outer alias changes
        /// between CC and CC2.
        /// </summary>
        private static void AplicarFiltroMotivoVendaPerdida(
            string alias,
            AgendaVendedorControleContatosVeiculoModel parametros,
            StringBuilder sqlQuery)
        {
            string SqlMotivoVendaPerdida()
            {
                return $@"  AND EXISTS  ( SELECT CONTATO
                                      FROM CAC_PROVIDENCIA
                                      WHERE EMPRESA = {alias}.EMPRESA
                                        AND REVENDA = {alias}.REVENDA
                                        AND CONTATO = {alias}.CONTATO
                                        AND MOTIVO IN ({parametros.MotivoVendaPerdida.SQLHigenizaInParametroInt("Motivo da Venda Perdida")}))";
            }

            if (!string.IsNullOrEmpty(parametros.MotivoVendaPerdida))
                sqlQuery.Append(SqlMotivoVendaPerdida());
        }

        /// <summary>
        /// Keeps contacts with an interest whose model description contains DescricaoModelo
        /// anywhere. The pattern is built with two nested two-argument CONCAT calls, a form both
        /// Oracle and SQL Server accept. The value is bound as :DescricaoModelo, so it comes from
        /// the request object rather than from a TryAdd.
        /// </summary>
        private static void AplicarFiltroDescricaoModelo(
            string alias,
            AgendaVendedorControleContatosVeiculoModel parametros,
            StringBuilder sqlQuery)
        {
            string SqlDescricaoModelo()
            {
                return $@"   AND EXISTS  (SELECT CIN.CONTATO
                                      FROM CAC_INTERESSE CIN,
                                           VEI_MODELO VMO
                                      WHERE CIN.EMPRESA = {alias}.EMPRESA
                                        AND CIN.REVENDA = {alias}.REVENDA
                                        AND CIN.CONTATO = {alias}.CONTATO
                                        AND VMO.EMPRESA = CIN.EMPRESA
                                        AND VMO.MODELO = CIN.MODELO
                                        AND VMO.DES_MODELO LIKE CONCAT('%', CONCAT(:DescricaoModelo, '%')))";
            }

            if (!string.IsNullOrEmpty(parametros.DescricaoModelo))
                sqlQuery.Append(SqlDescricaoModelo());
        }

        /// <summary>
        /// Keeps contacts with an interest in any listed model, binding the list as
        /// InModeloInteresse. When this filter is active, AplicarFiltroMarca skips itself.
        /// </summary>
        private static void AplicarFiltroModeloInteresse(
            string alias,
            AgendaVendedorControleContatosVeiculoModel parametros,
            StringBuilder sqlQuery,
            ExpandoObject parametrosInterno)
        {
            string SqlModeloInteresse()
            {
                return $@"   AND EXISTS  (SELECT CONTATO
                                      FROM CAC_INTERESSE
                                      WHERE EMPRESA = {alias}.EMPRESA
                                        AND REVENDA = {alias}.REVENDA
                                        AND CONTATO = {alias}.CONTATO
                                        AND MODELO IN :InModeloInteresse)";
            }

            if (!string.IsNullOrEmpty(parametros.ModeloInteresse))
            {
                sqlQuery.Append(SqlModeloInteresse());

                // The comma-separated text is split without trimming, so "10, 20" yields "10" and
                // " 20".
                var inModelo = new List<string>(parametros.ModeloInteresse.Split(','));

                // TryAdd leaves an existing key untouched, so the CC2 call reuses the list added
                // by the CC call.
                parametrosInterno.TryAdd("InModeloInteresse", inModelo);
            }
        }

        /// <summary>
        /// Keeps contacts whose interest model belongs to a family of one of the listed brands,
        /// walking CAC_INTERESSE to VEI_MODELO to VEI_FAMILIA within the same EMPRESA.
        /// </summary>
        private static void AplicarFiltroMarca(string alias, AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlQuery, ExpandoObject parametrosInterno)
        {
            string SqlCacIntereceVeiModeloVeiFamilia()
            {
                return $@"  AND EXISTS  ( SELECT CIN.CONTATO
                                      FROM CAC_INTERESSE CIN,
                                           VEI_MODELO VMO,
                                           VEI_FAMILIA VFA
                                      WHERE CIN.EMPRESA = {alias}.EMPRESA
                                        AND CIN.REVENDA = {alias}.REVENDA
                                        AND CIN.CONTATO = {alias}.CONTATO
                                        AND VMO.EMPRESA = CIN.EMPRESA
                                        AND VMO.MODELO = CIN.MODELO
                                        AND VFA.EMPRESA = VMO.EMPRESA
                                        AND VFA.FAMILIA = VMO.FAMILIA
                                        AND VFA.MARCA IN :InMarca)";
            }

            // Skipped whenever ModeloInteresse is filled, so a model list takes precedence over a
            // brand list; the brand text is split on commas without trimming.
            if (!string.IsNullOrEmpty(parametros.Marca) && string.IsNullOrEmpty(parametros.ModeloInteresse))
            {
                sqlQuery.Append(SqlCacIntereceVeiModeloVeiFamilia());

                var inMarca = new List<string>(parametros.Marca.Split(','));

                parametrosInterno.TryAdd("InMarca", inMarca);
            }
        }

        /// <summary>
        /// Maps the four flags to 0 (Frio), 1 (Morno), 2 (Quente) and 3 (SuperQuente) and keeps
        /// contacts whose highest POSSIBILIDADE_FECHAR across their interests is in that set. With
        /// Morno and Quente set, the list is [1, 2]. A contact with interests rated 1 and 3 has a
        /// maximum of 3 and is dropped.
        /// </summary>
        private static void AplicarFiltroPossibilidade(string alias, AgendaVendedorControleContatosVeiculoModel parametros, ExpandoObject parametrosInterno, StringBuilder sqlQuery)
        {
            string SqlPossibilidadeFechar()
            {
                // An aggregate query without GROUP BY returns its single row only when HAVING
                // holds. A contact with no interest has a NULL maximum, fails HAVING and is
                // excluded.
                return
                    $@"  AND EXISTS  ( SELECT MAX(POSSIBILIDADE_FECHAR)
                                      FROM CAC_INTERESSE
                                      WHERE EMPRESA = {alias}.EMPRESA
                                        AND REVENDA = {alias}.REVENDA
                                        AND CONTATO = {alias}.CONTATO
                                      HAVING MAX(POSSIBILIDADE_FECHAR) IN :InPossibilidade)";
            }

            if (parametros.PossibilidadeFrio
                || parametros.PossibilidadeMorno
                || parametros.PossibilidadeQuente
                || parametros.PossibilidadeSuperQuente)
            {
                var inPossibilidade = new List<int>();

                if (parametros.PossibilidadeFrio)
                    inPossibilidade.Add(0);
                if (parametros.PossibilidadeMorno)
                    inPossibilidade.Add(1);
                if (parametros.PossibilidadeQuente)
                    inPossibilidade.Add(2);
                if (parametros.PossibilidadeSuperQuente)
                    inPossibilidade.Add(3);

                parametrosInterno.TryAdd("InPossibilidade", inPossibilidade);

                sqlQuery.Append(SqlPossibilidadeFechar());
            }
        }

        /// <summary>
        /// Active only when won or lost sales are requested. RESULTADO is limited to 'R', 'P' or
        /// both through InSituacao.
        /// </summary>
        private static void AplicarFiltroSituacao(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlContato, ExpandoObject parametrosInterno)
        {
            if (parametros.SituacaoVendaEfetuada || parametros.SituacaoVendaPerdida)
            {
                var inSituacao = new List<string>();

                // SITUACAO 'F' is added only when andamento is not requested. When it is,
                // AplicarFiltroSituacaoAndamento has already appended SITUACAO 'A', and the result
                // is open contacts with a RESULTADO in the list.
                if (!parametros.SituacaoAndamento)
                    sqlContato.Append(" AND CC.SITUACAO = 'F'");

                if (parametros.SituacaoVendaEfetuada)
                    inSituacao.Add("R");

                if (parametros.SituacaoVendaPerdida)
                    inSituacao.Add("P");

                sqlContato.Append(" AND CC.RESULTADO IN :InSituacao");

                parametrosInterno.TryAdd("InSituacao", inSituacao);
            }
        }

        /// <summary>
        /// Adds SITUACAO 'A' on the outer rows only. It runs before AplicarFiltroSituacao, which
        /// reads the same flag so it does not add a conflicting SITUACAO 'F'.
        /// </summary>
        private static void AplicarFiltroSituacaoAndamento(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlContato)
        {
            if (parametros.SituacaoAndamento)
                sqlContato.Append(" AND CC.SITUACAO = 'A'");
        }

        /// <summary>
        /// Applies only when both expected-purchase bounds exist, matching them against
        /// CAC_INTERESSE.DTA_FECHAMENTO. It hardcodes CC, so in the summary it narrows the grouped
        /// rows but not the CC2 subqueries. These bounds are used as given, without the
        /// PrimeiraHora/UltimaHora adjustment applied to the contact period.
        /// </summary>
        private static void AplicarFiltroPeriodoPrevistoCompra(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlQuery)
        {
            if (parametros.PeriodoPrevistoCompraInicial.HasValue && parametros.PeriodoPrevistoCompraFinal.HasValue)
            {
                sqlQuery.Append(@" AND EXISTS  (SELECT CONTATO
                                              FROM CAC_INTERESSE
                                              WHERE EMPRESA = CC.EMPRESA
                                                AND REVENDA = CC.REVENDA
                                                AND CONTATO = CC.CONTATO
                                                AND DTA_FECHAMENTO BETWEEN :PeriodoPrevistoCompraInicial AND :PeriodoPrevistoCompraFinal)");
            }
        }

        /// <summary>
        /// Bound as :Cliente from the request object, so only the alias is formatted into the text.
        /// </summary>
        private static void AplicarFiltroCliente(string alias, AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlQuery)
        {
            if (!parametros.Cliente.HasValue) return;

            sqlQuery.Append($" AND {alias}.CLIENTE = :Cliente");
        }

        /// <summary>
        /// PROFISSAO comes from the outer-joined FAT_PESSOA_FISICA. A client without such a row has
        /// a NULL value and is excluded once this filter is active.
        /// </summary>
        private static void AplicarFiltroProfissao(string alias, AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlQuery)
        {
            if (string.IsNullOrEmpty(parametros.Profissao)) return;

            sqlQuery.Append($" AND {alias}.PROFISSAO IN ({parametros.Profissao.SQLHigenizaInParametroInt("Profissão")})");
        }

        /// <summary>
        /// Same pattern on the outer-joined FAT_PESSOA_JURIDICA. Setting both this and Profissão
        /// requires a client to have both rows, since the conditions are ANDed.
        /// </summary>
        private static void AplicarFiltroRamoAtividade(string alias, AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlQuery)
        {
            if (string.IsNullOrEmpty(parametros.RamoAtividade)) return;

            sqlQuery.Append($" AND {alias}.RAMO_ATIVIDADE IN ({parametros.RamoAtividade.SQLHigenizaInParametroInt("Ramo Atividade")})");
        }

        /// <summary>
        /// AjustaInSelect produces the whole condition on the alias's MUNICIPIO_ENTREGA column from
        /// the Cidade text.
        /// </summary>
        private static void AplicarFiltroCidade(string alias, AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlQuery)
        {
            if (string.IsNullOrEmpty(parametros.Cidade)) return;

            sqlQuery.Append($" AND {(alias + ".MUNICIPIO_ENTREGA").AjustaInSelect(parametros.Cidade)}");
        }

        /// <summary>
        /// Sales regions live in FAT_CLIENTE_REGIAO, where a client may have several. EXISTS keeps
        /// the client if any of them is listed, without multiplying rows as a join would.
        /// </summary>
        private static void AplicarFiltroRegiaoVendas(string alias, AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlQuery)
        {
            if (string.IsNullOrEmpty(parametros.RegiaoVendas)) return;

            sqlQuery.Append($@"  AND EXISTS  (SELECT FCR.CLIENTE
                                          FROM FAT_CLIENTE_REGIAO FCR
                                          WHERE FCR.CLIENTE = {alias}.CLIENTE
                                            AND FCR.REGIAO IN ({parametros.RegiaoVendas.SQLHigenizaInParametroInt("Região Vendas")}))");
        }

        /// <summary>
        /// Compares the single REGIAO column on FAT_CLIENTE, unlike the sales-region filter, which
        /// reads FAT_CLIENTE_REGIAO.
        /// </summary>
        private static void AplicarFiltroRegiao(string alias, AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlQuery)
        {
            if (string.IsNullOrEmpty(parametros.Regiao)) return;

            sqlQuery.Append($"  AND {alias}.REGIAO IN ({parametros.Regiao.SQLHigenizaInParametroInt("Região")})");
        }

        /// <summary>
        /// When the flag is set, drops contacts referenced by any VEI_PROPOSTA row of the same
        /// EMPRESA, REVENDA and CONTATO.
        /// </summary>
        private static void AplicarFiltroNaoSelecionarContatosPropostaVeinculada(string alias, AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlQuery)
        {
            string SqlVeiProposta()
            {
                return $@"  AND NOT EXISTS   (SELECT CONTATO
                                              FROM VEI_PROPOSTA
                                              WHERE EMPRESA = {alias}.EMPRESA
                                                AND REVENDA = {alias}.REVENDA
                                                AND CONTATO = {alias}.CONTATO)";
            }

            if (parametros.NaoSelecionarContatosPropostaVeinculada)
                sqlQuery.Append(SqlVeiProposta());
        }

        /// <summary>
        /// Unlike the other filters, this one writes a join, not a condition. It goes into the join
        /// builder and is pasted right after the CAC_CONTATO alias. Contacts without an interest
        /// row disappear, and a contact with several interest rows appears once per row.
        /// </summary>
        private static void AplicarFiltroSomenteContatosInteresseRegistrado(string alias, AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlJoinCacInteresse)
        {
            string SqlJoinCacInteresse()
            {
                return $@"  INNER JOIN CAC_INTERESSE CIN ON (
                                            {alias}.EMPRESA = CIN.EMPRESA
                                            AND {alias}.REVENDA = CIN.REVENDA
                                            AND {alias}.CONTATO = CIN.CONTATO)";
            }

            if (parametros.SomenteContatosInteresseRegistrado)
                sqlJoinCacInteresse.Append(SqlJoinCacInteresse());
        }

        /// <summary>
        /// The department list is inlined through SQLHigenizaInParametroInt against the contact's
        /// own DEPARTAMENTO column.
        /// </summary>
        private static void AplicarFiltroDepartamento(string alias, AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlQuery)
        {
            if (string.IsNullOrEmpty(parametros.Departamento)) return;

            sqlQuery.Append($" AND {alias}.DEPARTAMENTO IN ({parametros.Departamento.SQLHigenizaInParametroInt("Departamento")})");
        }

        /// <summary>
        /// Restricts the assigned user. An explicit Vendedor list wins and returns early, skipping
        /// the company lookup and leaving parametrosInterno unchanged. Without it, the user must
        /// appear for the requested company and branch in one of two places. That is
        /// GER_USUARIO_REVENDA with PADRAO 'S' when SelecionarEmpresaRevendaPadrao is set, and
        /// FAT_VENDEDOR otherwise.
        /// </summary>
        private static void AplicarFiltroVendedor(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlContato, StringBuilder sqlContato2, ref ExpandoObject parametrosInterno)
        {
            string SqlUsuarioRevenda(string _alias, StringBuilder sqlEmpresaRevenda)
            {
                return $@" AND {_alias}.USUARIO_ENCAMINHADO IN 
                                                    (SELECT USUARIO
                                                     FROM GER_USUARIO_REVENDA
                                                     WHERE PADRAO = 'S'
                                                       AND {sqlEmpresaRevenda})";
            }

            string SqlFatVendedor(string _alias, StringBuilder sqlEmpresaRevenda)
            {
                return $@"  AND {_alias}.USUARIO_ENCAMINHADO IN 
                                                    (SELECT USUARIO
                                                     FROM FAT_VENDEDOR
                                                     WHERE {sqlEmpresaRevenda})";
            }

            void AplicarFiltroUsuarioEmpresaRevenda(ref ExpandoObject parInterno)
            {
                // Unqualified EMPRESA/REVENDA are used because each lookup subquery reads a single
                // table. With an EmpresaRevenda list, GetSqlInClauseEmpresaRevenda is asked for
                // those bare names, and its Parameter object replaces the caller's through ref.
                var sqlEmpresaRevenda = new StringBuilder("EMPRESA = :Empresa AND REVENDA = :Revenda");

                if (!string.IsNullOrEmpty(parametros.EmpresaRevenda))
                {
                    var sqlInEmpresaRevenda =
                        CNPUtils.GetSqlInClauseEmpresaRevenda(
                            parametros.EmpresaRevenda,
                            "EMPRESA",
                            "REVENDA", parInterno);

                    parInterno = sqlInEmpresaRevenda.Parameter;
                    sqlEmpresaRevenda = new StringBuilder(sqlInEmpresaRevenda.Command);
                }

                // The same condition text serves both aliases; only the outer USUARIO_ENCAMINHADO
                // column differs.
                if (parametros.SelecionarEmpresaRevendaPadrao)
                {
                    sqlContato.Append(SqlUsuarioRevenda("CC", sqlEmpresaRevenda));
                    sqlContato2.Append(SqlUsuarioRevenda("CC2", sqlEmpresaRevenda));
                    return;
                }

                sqlContato.Append(SqlFatVendedor("CC", sqlEmpresaRevenda));
                sqlContato2.Append(SqlFatVendedor("CC2", sqlEmpresaRevenda));
            }

            // The list is sanitized once per alias, producing the same IN text for CC and CC2.
            if (!string.IsNullOrEmpty(parametros.Vendedor))
            {
                sqlContato.Append($" AND CC.USUARIO_ENCAMINHADO IN ({parametros.Vendedor.SQLHigenizaInParametroInt("Vendedor")})");
                sqlContato2.Append($" AND CC2.USUARIO_ENCAMINHADO IN ({parametros.Vendedor.SQLHigenizaInParametroInt("Vendedor")})");
                return;
            }

            AplicarFiltroUsuarioEmpresaRevenda(ref parametrosInterno);
        }

        /// <summary>
        /// Both bounds are required; with one missing, no contact-date condition is added to the
        /// outer rows.
        /// </summary>
        private static void AplicarFiltroPeriodoContato(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlContato)
        {
            if (parametros.PeriodoContatosInicial.HasValue && parametros.PeriodoContatosFinal.HasValue)
                sqlContato.Append(@" AND (CC.DTA_CONTATO BETWEEN :PeriodoContatosInicial AND :PeriodoContatosFinal) ");
        }

        /// <summary>
        /// Lists individual contacts with client, phone, latest providence and latest interest
        /// details, optionally for a single assigned user. It reuses the filter helpers with the
        /// CC/FC/FPJ/FPF aliases only, since this query has no CC2 subqueries, and uses its own
        /// variants for company/branch and sales region. After reading, coded columns are replaced
        /// by display text.
        /// </summary>
        public List<AgendaVendedorControleContatosVeiculoAnaliticoResult> ObterListaControleContatosVeiculoAnalitico(AgendaVendedorControleContatosVeiculoModel parametros, int usuarioEncaminhado)
        {
            // Any value other than "1", "2" or "3", including "0" and null, shows as Frio.
            string DescricaoPossibilidadeFechar(string possibilidadeFechar)
            {
                switch (possibilidadeFechar)
                {
                    case "1": return "Morno";
                    case "2": return "Quente";
                    case "3": return "Super";
                    default: return "Frio";
                }
            }

            // Unknown codes and null become an empty string.
            string DescricaoResultado(string resultado)
            {
                switch (resultado)
                {
                    case "O": return "Outros";
                    case "R": return "Realizada";
                    case "P": return "Perdida";
                    default: return string.Empty;
                }
            }

            // Same in-place normalization as the summary; the caller's model keeps the adjusted
            // bounds after the call.
            parametros.PeriodoContatosInicial = parametros.PeriodoContatosInicial?.PrimeiraHora();
            parametros.PeriodoContatosFinal = parametros.PeriodoContatosFinal?.UltimaHora();

            var parametrosInterno = parametros.GetExpandibleObject();

            string sqlQuery = string.Empty;
            StringBuilder sqlContato = new StringBuilder();
            StringBuilder sqlJoinCacInteresse = new StringBuilder();

            AplicarFiltroPeriodoContato(parametros, sqlContato);

            if (parametros.SituacaoVendaEfetuada || parametros.SituacaoVendaPerdida)
                sqlContato.Append(SqlDtaFechamentoPeriodo("CC"));

            // May replace parametrosInterno when an EmpresaRevenda list is given. It runs before
            // the TryAdd filters so their keys land on the object that is finally executed.
            AplicarFiltroAnaliticoEmpresaRevenda(parametros, ref parametrosInterno, sqlContato);
            AplicarFiltroRegiao("FC", parametros, sqlContato);
            AplicarFiltroAnaliticoRegiaoVendas(parametros, sqlContato);
            AplicarFiltroCidade("FC", parametros, sqlContato);
            AplicarFiltroRamoAtividade("FPJ", parametros, sqlContato);
            AplicarFiltroProfissao("FPF", parametros, sqlContato);
            AplicarFiltroDepartamento("CC", parametros, sqlContato);
            AplicarFiltroSomenteContatosInteresseRegistrado("CC", parametros, sqlJoinCacInteresse);
            AplicarFiltroNaoSelecionarContatosPropostaVeinculada("CC", parametros, sqlContato);
            AplicarFiltroCliente("CC", parametros, sqlContato);
            AplicarFiltroPeriodoPrevistoCompra(parametros, sqlContato);
            AplicarFiltroSituacaoAndamento(parametros, sqlContato);
            AplicarFiltroSituacao(parametros, sqlContato, parametrosInterno);
            AplicarFiltroPossibilidade("CC", parametros, parametrosInterno, sqlContato);
            AplicarFiltroMarca("CC", parametros, sqlContato, parametrosInterno);
            AplicarFiltroModeloInteresse("CC", parametros, sqlContato, parametrosInterno);
            AplicarFiltroDescricaoModelo("CC", parametros, sqlContato);
            AplicarFiltroMotivoVendaPerdida("CC", parametros, sqlContato);

            // Each detail column is a scalar subquery on the current contact. "Latest" means the
            // highest PROVIDENCIA or INTERESSE number, not the newest date. Motivo and
            // VlrNegociado come from the providence with MAX(PROVIDENCIA), and DtaPrevisao,
            // QtdPretendida and DesModelo from the interest with MAX(INTERESSE). UltimaVisita is
            // MAX(DTA_PROVIDENCIA), and PossibilidadeFechar is the highest rating over all
            // interests. RamoAtividade takes the activity or profession description according to
            // FISJUR.
            sqlQuery +=
                $@"SELECT 
                            CC.EMPRESA Empresa,
                            CC.REVENDA Revenda,
                            GU.USUARIO Usuario,
                            GU.NOME NomeUsuario,
                            CC.CONTATO Contato,
                            CC.CONTATO_SINCRONIZACAO ContatoSincronizacao,
                            CC.DTA_CONTATO DtaContato,
                            CC.CLIENTE Cliente,
                            FC.NOME Nome,
                            CC.FORMA_CADASTRO FormaCadastro,
                            CC.SITUACAO Situacao,
                            CC.RESULTADO Resultado,
                            CC.DTA_FECHAMENTO DtaFechamento,
                            (SELECT COUNT(PROVIDENCIA)
                            FROM CAC_PROVIDENCIA
                            WHERE EMPRESA = CC.EMPRESA
                              AND REVENDA = CC.REVENDA
                              AND CONTATO = CC.CONTATO) NroProvidencias,
                            (SELECT MAX(DTA_PROVIDENCIA)
                            FROM CAC_PROVIDENCIA
                            WHERE EMPRESA = CC.EMPRESA
                              AND REVENDA = CC.REVENDA
                              AND CONTATO = CC.CONTATO) UltimaVisita,
                            (SELECT DES_REGIAO
                            FROM FAT_REGIAO
                            WHERE REGIAO = FC.REGIAO) Regiao,
                            FC.MUNICIPIO_ENTREGA MunicipioEntrega,
                            FC.LOGRADOURO_ENTREGA LogradouroEntrega,
                            FC.UF_ENTREGA UfEntrega,
                            FC.DDD_TELEFONE DddTelefone,
                            FC.TELEFONE Telefone,
                            FC.DDD_CELULAR DddCelular,
                            FC.CELULAR Celular,
                            CASE
                               WHEN FC.FISJUR = 'J' THEN CRA.DES_RAMO_ATIVIDADE
                               WHEN FC.FISJUR = 'F' THEN FPR.DES_PROFISSAO
                            END RamoAtividade,
                            {ColunaAnaliticoTelefoneContato()} TelefoneContato,
                            {ColunaAnaliticoCelularContato()} CelularContato,
                            (SELECT NOME_CONTATO FROM FAT_CLIENTE_CONTATO
                             WHERE CLIENTE = CC.CLIENTE
                              AND NRO_CONTATO = CC.CONTATO_CLIENTE) NomeContato, 
                            (SELECT GM.DES_MOTIVO FROM CAC_PROVIDENCIA CP, GER_MOTIVO GM
                             WHERE CP.EMPRESA = CC.EMPRESA
                               AND CP.REVENDA = CC.REVENDA
                               AND CP.CONTATO = CC.CONTATO
                               AND CP.PROVIDENCIA = (SELECT MAX(PROVIDENCIA) FROM CAC_PROVIDENCIA
                                                     WHERE EMPRESA = CP.EMPRESA
                                                       AND REVENDA = CP.REVENDA
                                                       AND CONTATO = CP.CONTATO)
                               AND GM.EMPRESA = CP.EMPRESA
                               AND GM.REVENDA = CP.REVENDA
                               AND GM.MOTIVO  = CP.MOTIVO) Motivo,
                             (SELECT VLR_NEGOCIADO FROM CAC_PROVIDENCIA CP
                              WHERE CP.EMPRESA = CC.EMPRESA
                                  AND CP.REVENDA = CC.REVENDA
                                  AND CP.CONTATO = CC.CONTATO
                                  AND CP.PROVIDENCIA = (SELECT MAX(PROVIDENCIA) FROM CAC_PROVIDENCIA
                                                         WHERE EMPRESA = CP.EMPRESA
                                                           AND REVENDA = CP.REVENDA
                                                           AND CONTATO = CP.CONTATO)) VlrNegociado, 
                             (SELECT DTA_FECHAMENTO FROM CAC_INTERESSE
                              WHERE EMPRESA = CC.EMPRESA
                                AND REVENDA = CC.REVENDA
                                AND CONTATO = CC.CONTATO
                                AND INTERESSE = (SELECT MAX(INTERESSE) FROM CAC_INTERESSE
                                                WHERE EMPRESA = CC.EMPRESA
                                                  AND REVENDA = CC.REVENDA
                                                  AND CONTATO = CC.CONTATO)) DtaPrevisao,
                             (SELECT MAX(POSSIBILIDADE_FECHAR) FROM CAC_INTERESSE
                              WHERE EMPRESA = CC.EMPRESA
                                AND REVENDA = CC.REVENDA
                                AND CONTATO = CC.CONTATO) PossibilidadeFechar,
                             (SELECT QTD_PRETENDIDA FROM CAC_INTERESSE
                              WHERE EMPRESA = CC.EMPRESA
                                AND REVENDA = CC.REVENDA
                                AND CONTATO = CC.CONTATO
                                AND INTERESSE = (SELECT MAX(INTERESSE) FROM CAC_INTERESSE
                                                WHERE EMPRESA = CC.EMPRESA
                                                  AND REVENDA = CC.REVENDA
                                                  AND CONTATO = CC.CONTATO)) QtdPretendida,
                             (SELECT VM.DES_MODELO FROM CAC_INTERESSE CI, VEI_MODELO VM
                              WHERE CI.EMPRESA = CC.EMPRESA
                                 AND CI.REVENDA = CC.REVENDA
                                 AND CI.CONTATO = CC.CONTATO
                                 AND VM.EMPRESA   = CI.EMPRESA
                                 AND VM.MODELO    = CI.MODELO
                                 AND CI.INTERESSE = (SELECT MAX(INTERESSE) FROM CAC_INTERESSE
                                                     WHERE EMPRESA = CC.EMPRESA
                                                        AND REVENDA = CC.REVENDA
                                                        AND CONTATO = CC.CONTATO)) DesModelo 
                              FROM FAT_CLIENTE FC
                                  LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON FPJ.CLIENTE = FC.CLIENTE
                                  LEFT OUTER JOIN CAC_RAMO_ATIVIDADE CRA  ON CRA.RAMO_ATIVIDADE = FPJ.RAMO_ATIVIDADE
                                  LEFT OUTER JOIN FAT_PESSOA_FISICA FPF   ON FPF.CLIENTE = FC.CLIENTE
                                  LEFT OUTER JOIN FAT_PROFISSAO FPR       ON FPR.PROFISSAO = FPF.PROFISSAO,
                                  GER_USUARIO GU , CAC_CONTATO CC {sqlJoinCacInteresse}
                               WHERE CC.ORIGEM = 'V'
                                    {FiltroAnaliticoUsuarioEncaminhado(parametros, usuarioEncaminhado)}
                                    AND GU.USUARIO = CC.USUARIO_ENCAMINHADO
                                    AND FC.CLIENTE = CC.CLIENTE {sqlContato}
                               ORDER BY GU.USUARIO, CC.CONTATO";

            // Same execution path as the summary; the ExpandoObject carries the request values
            // plus any list parameters added by the filters.
            var lista =
                DbContext.ObterLista<AgendaVendedorControleContatosVeiculoAnaliticoResult>(
                    sqlQuery,
                    (object)parametrosInterno);

            if (!lista.Any()) throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");

            // Runs only after the empty check, turning the POSSIBILIDADE_FECHAR and RESULTADO
            // codes of each row into their display text in place.
            lista.ForEach(x =>
            {
                x.PossibilidadeFechar = DescricaoPossibilidadeFechar(x.PossibilidadeFechar);
                x.Resultado = DescricaoResultado(x.Resultado);
            });

            return lista;
        }
        /// <summary>
        /// A positive usuario wins over the Vendedor list and is formatted into the text as an
        /// integer. Zero or a negative value falls back to the sanitized Vendedor list, and with
        /// neither the report covers every assigned user.
        /// </summary>
        private static string FiltroAnaliticoUsuarioEncaminhado(AgendaVendedorControleContatosVeiculoModel parametros, int usuario)
        {
            if (usuario > 0)
                return $" AND CC.USUARIO_ENCAMINHADO = {usuario}";

            return !string.IsNullOrEmpty(parametros.Vendedor) ? " AND CC.USUARIO_ENCAMINHADO IN (" + parametros.Vendedor.SQLHigenizaInParametroInt("Vendedor") + ")" : "";
        }

        /// <summary>
        /// Builds "DDD-number" for the client contact linked by CONTATO_CLIENTE, e.g. 11 and
        /// 98765432 give "11-98765432". Oracle concatenates with ||, which treats NULL as empty.
        /// The other branch casts to VARCHAR and uses +, where a NULL part makes the whole value
        /// NULL.
        /// </summary>
        private string ColunaAnaliticoCelularContato()
        {
            return @"(" + (DbContext.IsOracle() ?
            @"SELECT DDD_CELULAR || '-' || CELULAR" :
            @"SELECT CAST(DDD_CELULAR AS VARCHAR(3)) + '-' + CAST(CELULAR AS VARCHAR(8))") +
            @"
            FROM FAT_CLIENTE_CONTATO
            WHERE CLIENTE = CC.CLIENTE AND NRO_CONTATO = CC.CONTATO_CLIENTE)";
        }

        /// <summary>
        /// Same construction over DDD_TELEFONE and TELEFONE of the linked client contact, with the
        /// same dialect split and NULL behaviour.
        /// </summary>
        private string ColunaAnaliticoTelefoneContato()
        {
            return @"(" + (DbContext.IsOracle() ?
            @"SELECT DDD_TELEFONE || '-' || TELEFONE" :
            @"SELECT CAST(DDD_TELEFONE AS VARCHAR(3)) + '-' + CAST(TELEFONE AS VARCHAR(8))") +
            @"
            FROM FAT_CLIENTE_CONTATO
            WHERE CLIENTE = CC.CLIENTE AND NRO_CONTATO = CC.CONTATO_CLIENTE)";
        }

        /// <summary>
        /// Same EXISTS test as AplicarFiltroRegiaoVendas with the FC alias fixed.
        /// </summary>
        private static void AplicarFiltroAnaliticoRegiaoVendas(AgendaVendedorControleContatosVeiculoModel parametros, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.RegiaoVendas))
                sqlFiltro.Append($@"    AND EXISTS (SELECT FCR.CLIENTE FROM FAT_CLIENTE_REGIAO FCR 
                                                WHERE 
                                                    FCR.CLIENTE = FC.CLIENTE   
                                                    AND FCR.REGIAO IN ({parametros.RegiaoVendas.SQLHigenizaInParametroInt("Região Vendas")}))");
        }

        /// <summary>
        /// Single-alias version of AplicarFiltroEmpresaRevenda for the CC rows. The command text
        /// and the replacement parameter object come from the same returned value, so the append
        /// and the ref assignment describe one set of bound values.
        /// </summary>
        private static void AplicarFiltroAnaliticoEmpresaRevenda(AgendaVendedorControleContatosVeiculoModel parametros, ref ExpandoObject parametrosInterno, StringBuilder sqlFiltro)
        {
            if (!string.IsNullOrEmpty(parametros.EmpresaRevenda))
            {
                var sqlEmpresaRevenda =
                    CNPUtils.GetSqlInClauseEmpresaRevenda(
                        parametros.EmpresaRevenda,
                        $"CC.EMPRESA",
                        $"CC.REVENDA", parametrosInterno);

                sqlFiltro.Append($" AND ({sqlEmpresaRevenda.Command})");

                parametrosInterno = sqlEmpresaRevenda.Parameter;
            }
            else
                sqlFiltro.Append(" AND CC.EMPRESA = :Empresa AND CC.REVENDA = :Revenda");
        }
        #endregion      
    }
}
