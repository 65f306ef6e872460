/*
 * Builds, as SQL text, the query that loads each client's credit limit together with the amounts
 * charged against it. MontaSqlCargaLimiteCredito reads the FinParametroModel settings for the
 * request's Empresa and Revenda. It then asks MontaSqlValorSaldoDisponivel for a comma-joined list
 * of scalar subqueries and places that list in the select list of a derived table V. An outer
 * SELECT over V combines those columns into TotalCompras and ValorSaldoDisponivel. The same
 * settings object is passed unchanged to every helper. It decides which unbilled sums stay zero,
 * whether a client is matched alone or through its client group, and which title types are
 * filtered. The fragments refer to the FAT_CLIENTE alias FC and only make sense inside that outer
 * query.
 */
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.Financeiro.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Financeiro;
using System.Linq;
using System.IO.Compression;
using System.Net.Http;
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Application.Fabrica.Renault
{
    public partial class RenIntegracaoPlrApiApplicationModulo : BaseModulo
    {
        #region SQLs Complexas

        /// <summary>
        /// Monta o SQL dos Valores não faturados com base em um parâmetro da tabela FinParametro
        /// </summary>
        /// <param name="dadosFinParametro"></param>
        /// <returns></returns>
        private string MontaSqlValoresNaoFaturados(FinParametroModel dadosFinParametro)
        {
            // Each of the five partial sums starts as the literal ' 0 ', so a disabled option
            // still yields a valid term for the addition built in the return statement.
            string sqlVendasBalcao = " 0 ";
            string sqlVendaOficinaCVT = " 0 ";
            string sqlVendaOficinaSVT = " 0 ";
            string sqlVendaComOrcamentoVendedorVT = " 0 ";
            string sqlVendaComOrcamentoVendedorVTV = " 0 ";

            // Only the character 'S' enables the unbilled sums. Any other value, including a
            // lowercase 's', leaves all five terms at ' 0 ', and the method returns a constant
            // zero column.
            if (dadosFinParametro.SomarVendasNaorealizadas == 'S')
            {
                // Counter-sale template with four placeholders: {0} is the summed column, {1} the
                // joined table with its alias, {2} that alias repeated in the join keys, and {3}
                // the leading WHERE predicate. The literal has no closing parenthesis for its
                // opening '(SELECT', so the caller must append ')' after formatting, as done after
                // the if/else below.
                string sqlBase = @"(SELECT SUM({0})
                                                   FROM OFI_ATENDIMENTO OA INNER JOIN {1} ON (OA.EMPRESA = {2}.EMPRESA
                                                                                              AND OA.REVENDA = {2}.REVENDA
                                                                                              AND OA.CONTATO = {2}.CONTATO)
                                             INNER JOIN FAT_CONDICAO_PAGAMENTO FCP ON ({2}.EMPRESA = FCP.EMPRESA
                                                                                       AND {2}.CONDICAO = FCP.CONDICAO)
                                                  WHERE {3} 
                                                    AND OA.ORIGEM = 'P'
                                                    AND OA.EMPRESA > 0
                                                    AND OA.REVENDA > 0
                                                    AND OA.CONTATO > 0";


                // Workshop template for attendances with ORIGEM 'O' and a service order. It sums
                // payment-form values whose payment condition blocks credit. {0} is the client
                // predicate, and {1} is 'EXISTS' or 'NOT EXISTS' placed before the budget
                // subquery. The literal already ends in '))', which closes both that subquery and
                // the outer '(SELECT'.
                string sqlBaseOficinaNE = @"(SELECT SUM(OFP.VALOR)
                                                     FROM OFI_ATENDIMENTO OA
                                               INNER JOIN OFI_ORDEM_SERVICO OOS ON (OA.REVENDA = OOS.REVENDA
                                                                                    AND OA.EMPRESA = OOS.EMPRESA
                                                                                    AND OA.CONTATO = OOS.CONTATO)
                                               INNER JOIN OFI_SOLICITACAO OS ON (OOS.EMPRESA = OS.EMPRESA
                                                                                 AND OOS.REVENDA = OS.REVENDA
                                                                                 AND OOS.CONTATO = OS.CONTATO)
                                               INNER JOIN OFI_FORMA_PAGAMENTO_OS OFP ON (OOS.EMPRESA = OFP.EMPRESA
                                                                                         AND OOS.REVENDA = OFP.REVENDA
                                                                                         AND OOS.NRO_OS = OFP.NRO_OS)
                                               INNER JOIN FAT_CONDICAO_PAGAMENTO FCP ON (OFP.EMPRESA = FCP.EMPRESA
                                                                                         AND OFP.CONDICAO = FCP.CONDICAO)
                                                    WHERE {0} 
                                                      AND OA.ORIGEM = 'O'
                                                      AND OFP.ORIGEM = 'P'
                                                      AND OA.SITUACAO IN (0, 1)
                                                      AND FCP.BLOQUEIA_CREDITO = 'S'
                                                      AND OA.EMPRESA > 0
                                                      AND OA.REVENDA > 0
                                                      AND OA.CONTATO > 0
                                                      AND {1} (SELECT OO.NRO_ORCAMENTO
                                                                 FROM OFI_ORCAMENTO OO
                                                                WHERE OO.EMPRESA = OS.EMPRESA
                                                                  AND OO.REVENDA = OS.REVENDA
                                                                  AND OO.CONTATO = OS.CONTATO
                                                                  AND OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO)) ";

                // Budget template that adds, per solicitation, parts and services pre-aggregated
                // by EMPRESA, REVENDA, CONTATO and NRO_SOLICITACAO as quantity times unit price
                // minus discount. The LEFT JOINs plus COALESCE count a missing side as 0. Example:
                // 2 parts at 50 with 10 discount give 90, plus one service at 120, for 210. Only
                // service types 'E' and 'R' count, and {0} receives the client predicate plus
                // extra conditions.
                string sqlBaseOficinaOrcamento = @"(SELECT SUM(COALESCE(PECA.VALOR, 0) + COALESCE(SERVICO.VALOR, 0)) 
                                                  FROM OFI_ATENDIMENTO OA INNER JOIN OFI_ORCAMENTO OO ON (OO.EMPRESA = OA.EMPRESA
                                                                                                          AND OO.REVENDA = OA.REVENDA
                                                                                                          AND OO.CONTATO = OA.CONTATO)
                                                                          INNER JOIN OFI_SOLICITACAO OS ON (OO.EMPRESA = OS.EMPRESA
                                                                                                            AND OO.REVENDA = OS.REVENDA
                                                                                                            AND OO.CONTATO = OS.CONTATO
                                                                                                            AND OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO)
                                                                           LEFT JOIN (SELECT SUM(COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0) - COALESCE(OPS.VAL_DESCONTO, 0)) AS VALOR,
                                                                                             OPS.EMPRESA,
                                                                                             OPS.REVENDA,
                                                                                             OPS.CONTATO,
                                                                                             OPS.NRO_SOLICITACAO
                                                                                        FROM OFI_PECA_SOLICITADA OPS
                                                                                    GROUP BY OPS.EMPRESA, 
                                                                                             OPS.REVENDA, 
                                                                                             OPS.CONTATO, 
                                                                                             OPS.NRO_SOLICITACAO) PECA ON (OS.EMPRESA = PECA.EMPRESA
                                                                                                                           AND OS.REVENDA = PECA.REVENDA
                                                                                                                           AND OS.CONTATO = PECA.CONTATO
                                                                                                                           AND OS.NRO_SOLICITACAO = PECA.NRO_SOLICITACAO)
                                                                           LEFT JOIN (SELECT SUM(COALESCE(OSS.QUANTIDADE, 0) * COALESCE(OSS.VAL_UNITARIO, 0) - COALESCE(OSS.VAL_DESCONTO, 0)) AS VALOR,
                                                                                             OSS.EMPRESA,
                                                                                             OSS.REVENDA,
                                                                                             OSS.CONTATO,
                                                                                             OSS.NRO_SOLICITACAO
                                                                                        FROM OFI_SERVICO_SOLICITADO OSS
                                                                                    GROUP BY OSS.EMPRESA, 
                                                                                             OSS.REVENDA, 
                                                                                             OSS.CONTATO, 
                                                                                             OSS.NRO_SOLICITACAO) SERVICO ON (OS.EMPRESA = SERVICO.EMPRESA
                                                                                                                              AND OS.REVENDA = SERVICO.REVENDA
                                                                                                                              AND OS.CONTATO = SERVICO.CONTATO
                                                                                                                              AND OS.NRO_SOLICITACAO = SERVICO.NRO_SOLICITACAO)
                                                                               WHERE {0} 
                                                                                 AND OA.ORIGEM = 'O'
                                                                                 AND OS.TIPO_SERVICO_OS IN ('E', 'R'))";

                // Client match used in every template. When UtilizarLimiteGrupo is 'N', the
                // attendance's billing client must equal the outer FC.CLIENTE. Any other value
                // sums attendances of every client in FC's GRUPO_CLIENTE through the EXISTS lookup
                // on FAT_CLIENTE. FC comes from the outer query, so these fragments cannot run on
                // their own.
                string clauseLimiteGrupo = dadosFinParametro.UtilizarLimiteGrupo == 'N' ? " OA.CLIENTE_FATURAMENTO = FC.CLIENTE " : " EXISTS (SELECT CLIENTE\n                                   FROM FAT_CLIENTE FCL\n                                  WHERE OA.CLIENTE_FATURAMENTO = FCL.CLIENTE\n                                    AND FCL.GRUPO_CLIENTE = FC.GRUPO_CLIENTE)";

                // Counter sales are added only when SomarVendasBalcao is 'S'; otherwise
                // sqlVendasBalcao stays ' 0 '.
                if (dadosFinParametro.SomarVendasBalcao == 'S')
                {
                    // With 'N', the counter sum uses the payment forms of attendances in SITUACAO
                    // 0 or 1 whose condition blocks credit. Any other value sums the full
                    // PPB.VAL_TOTAL of attendances in SITUACAO 0 only, without the
                    // BLOQUEIA_CREDITO test.
                    if (dadosFinParametro.SomarTodoAtendimento == 'N')
                    {
                        // Fills the template with OFP as alias, so OA joins OFI_FORMA_PAGAMENTO on
                        // EMPRESA, REVENDA and CONTATO, and OFP.CONDICAO joins FCP. OFP.ORIGEM =
                        // 'P' keeps only payment rows with that origin.
                        sqlVendasBalcao = string.Format(sqlBase, "OFP.VALOR", "OFI_FORMA_PAGAMENTO OFP", "OFP", " " + clauseLimiteGrupo + "\n                                 AND OA.SITUACAO IN (0, 1)\n                                 AND FCP.BLOQUEIA_CREDITO = 'S'\n                                 AND OFP.ORIGEM = 'P'");
                    }
                    else
                    {
                        // Same template with PEC_PECA_BALCAO, so both the total and the payment
                        // condition come from the counter-part record instead of from payment
                        // forms.
                        sqlVendasBalcao = string.Format(sqlBase, "PPB.VAL_TOTAL", "PEC_PECA_BALCAO PPB", "PPB", " " + clauseLimiteGrupo + "                           \n                                 AND OA.SITUACAO IN (0)");
                    }

                    // Closes the '(SELECT' opened by sqlBase; without it the expression joined in
                    // the return would have unbalanced parentheses. It is needed by both branches
                    // above, so it sits outside them.
                    sqlVendasBalcao = sqlVendasBalcao + ") ";
                }

                // Workshop sums follow the same 'N'-versus-other split on SomarTodoAtendimento but
                // fill different terms. 'N' sets the two payment-form terms and any other value
                // sets the two budget terms; the unused pair stays ' 0 '.
                if (dadosFinParametro.SomarVendasOficina == 'S')
                {
                    if (dadosFinParametro.SomarTodoAtendimento == 'N')
                    {
                        // 'NOT EXISTS' keeps workshop payments whose solicitation has no matching
                        // budget row, and the next line takes the complementary 'EXISTS' set.
                        // Together they split the same joined rows into two disjoint sums.
                        sqlVendaOficinaCVT = string.Format(sqlBaseOficinaNE, clauseLimiteGrupo, "NOT EXISTS");
                        sqlVendaOficinaSVT = string.Format(sqlBaseOficinaNE, clauseLimiteGrupo, "EXISTS");
                    }
                    else
                    {
                        // Covers budgets whose attendance still has no service order, via NOT
                        // EXISTS on OFI_ORDEM_SERVICO. Its validity date must not be earlier than
                        // the current date-time text from MontaSqlDataHoraCorrente, so an expired
                        // budget drops out. The whole predicate fills {0} of the budget template,
                        // right after its WHERE.
                        sqlVendaComOrcamentoVendedorVT = string.Format(sqlBaseOficinaOrcamento, $"{clauseLimiteGrupo}                                 \n                                AND NOT EXISTS (SELECT OOS.NRO_OS\n                                                  FROM OFI_ORDEM_SERVICO OOS\n                                                 WHERE OOS.EMPRESA = OA.EMPRESA\n                                                   AND OOS.REVENDA = OA.REVENDA\n                                                   AND OOS.CONTATO = OA.CONTATO)\n                                AND OO.DTA_VALIDADE >= {MontaSqlDataHoraCorrente()}");
                        // Budget values for attendances in SITUACAO 0 or 1 whose solicitation
                        // links to an existing budget row. Unlike the previous term, it applies no
                        // validity-date or service-order test.
                        sqlVendaComOrcamentoVendedorVTV = string.Format(sqlBaseOficinaOrcamento, clauseLimiteGrupo + "                                \n                                 AND OA.SITUACAO IN (0, 1)\n                                 AND EXISTS (SELECT OO.NRO_ORCAMENTO\n                                               FROM OFI_ORCAMENTO OO\n                                              WHERE OO.EMPRESA = OS.EMPRESA\n                                                AND OO.REVENDA = OS.REVENDA\n                                                AND OO.CONTATO = OS.CONTATO\n                                                AND OO.NRO_ORCAMENTO = OS.NRO_ORCAMENTO)");
                    }
                }
            }

            string[] tabResultado = new string[] { sqlVendasBalcao, sqlVendaOficinaCVT, sqlVendaOficinaSVT, sqlVendaComOrcamentoVendedorVT, sqlVendaComOrcamentoVendedorVTV };
            
            // Each term is wrapped in COALESCE because SUM over no rows yields NULL, which would
            // turn the whole addition NULL. With the option off, the result is five COALESCE( 0 ,
            // 0) terms added under the alias ValoresNaoFaturados, which evaluates to 0. With sums
            // of 300 and 150 in the first two terms and none elsewhere, it evaluates to 450. The
            // outer query reads the result as V.ValoresNaoFaturados.
            return "(" + string.Join(" + ", tabResultado.Select(q => "COALESCE(" + q + ", 0)")) + ") ValoresNaoFaturados";
        }

        /// <summary>
        /// Monta o filtro que representa o abatimento do valor de Titulo referente a um veículo para todos os títulos que tem o vencimento igual ao dia atual.
        /// </summary>
        /// <param name="dadosFinParametro"></param>
        /// <returns></returns>
        private string MontaSqlValorAAbaterReferenteAVeiculosVencimentoHoje(FinParametroModel dadosFinParametro)
        {
            // Receivable titles raised by vehicle sales. The joins reach the contact through the
            // movement header's OPERACAO and keep only contacts whose ORIGEM is 'V'. The literal
            // ends in 'CCO.CLIENTE ', so the next fragment must complete that comparison.
            string sql = @"(COALESCE((SELECT SUM(FT.VAL_TITULO)
                                                 FROM FIN_TITULO FT
                                           INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FT.EMPRESA = FMC.EMPRESA
                                                                                 AND FT.REVENDA = FMC.REVENDA 
                                                                                 AND FT.OPERACAO = FMC.OPERACAO) 
                                           INNER JOIN CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA 
                                                                          AND FMC.REVENDA = CCO.REVENDA 
                                                                          AND FMC.CONTATO = CCO.CONTATO)
                                                WHERE CCO.ORIGEM = 'V' 
                                                  AND CCO.CLIENTE ";

            // The text from MontaSqlClauseWhereCliente, chosen by UtilizarLimiteGrupo, goes right
            // after 'CCO.CLIENTE ' and completes that predicate. The extra conditions are appended
            // to it here so that they follow the predicate rather than interrupt it.
            string clauseLimiteGrupo = MontaSqlClauseWhereCliente(dadosFinParametro.UtilizarLimiteGrupo);
            // Titles must be open ('EM'), receivable, not of type 'BC' or 'CX', and due at or
            // after the current date-time, and title, movement and contact must share one client.
            // A title due before now falls outside this sum; MontaSqlValorTitulosVencidos counts
            // it instead, using '<' against the same date text.
            clauseLimiteGrupo += @" AND FT.CLIENTE = CCO.CLIENTE 
                                            AND FMC.CLIENTE = CCO.CLIENTE 
                                            AND FT.PAGAR_RECEBER = 'R' 
                                            AND FT.STATUS = 'EM' 
                                            AND FT.TIPO <> 'BC' 
                                            AND FT.TIPO <> 'CX' 
                                            AND FT.DTA_VENCIMENTO >= " + MontaSqlDataHoraCorrente() + @"
                                            AND FT.EMPRESA > 0 
                                            AND FT.REVENDA > 0 
                                            AND FT.TITULO  > 0 ";

            // Adds the title-type filter built from the settings and applied to the column named
            // by ALIAS_ATRIBUTO_FT_TIPO. It comes last, just before the closing '),0))'.
            string clauseTitulosCreditoTipos = MontaSqlClauseWhereTitulosCredito(dadosFinParametro, aliasAtributo: ALIAS_ATRIBUTO_FT_TIPO);

            // The concatenation order matters: base select, client predicate, title conditions,
            // type filter. Then ')' closes the subquery, ',0)' closes COALESCE and the final ')'
            // closes the outer group before the alias.
            return sql + clauseLimiteGrupo + clauseTitulosCreditoTipos + "),0)) ValorAAbaterReferenteAVeiculosVencimentoHoje";
        }

        /// <summary>
        /// Monta o filtro que representa o abatimento do valor das devoluções referente a todos os títulos que estão em aberto.
        /// </summary>
        /// <param name="dadosFinParametro"></param>
        /// <returns></returns>
        private string MontaSqlValorAAbaterDevolucoes(FinParametroModel dadosFinParametro)
        {
            // FIN_DEVOLUCAO rows for open receivable titles, joined in the WHERE on EMPRESA,
            // REVENDA, TITULO, DUPLICATA, CLIENTE and TIPO. A devolution is therefore summed only
            // with the exact installment it belongs to, and no due-date limit applies.
            string sql = @"(COALESCE((SELECT SUM(FD.VAL_DEVOLUCAO)
                                                           FROM FIN_DEVOLUCAO FD, FIN_TITULO FT
                                                          WHERE FT.PAGAR_RECEBER = 'R' 
                                                            AND FT.STATUS = 'EM' 
                                                            AND FT.TIPO <>  'BC' 
                                                            AND FT.TIPO <>  'CX' 
                                                            AND FT.EMPRESA   = FD.EMPRESA
                                                            AND FT.REVENDA   = FD.REVENDA
                                                            AND FT.TITULO    = FD.TITULO
                                                            AND FT.DUPLICATA = FD.DUPLICATA
                                                            AND FT.CLIENTE   = FD.CLIENTE
                                                            AND FT.TIPO      = FD.TIPO
                                                            AND FT.EMPRESA   > 0 
                                                            AND FT.REVENDA   > 0 
                                                            AND FT.TITULO    > 0
                                                            AND FT.CLIENTE ";

            // Client predicate and type filter are appended in that order after 'FT.CLIENTE '.
            // Swapping them would put the type filter where the client comparison is expected.
            string clauseLimiteGrupo = MontaSqlClauseWhereCliente(dadosFinParametro.UtilizarLimiteGrupo);
            string clauseTitulosCreditoTipos = MontaSqlClauseWhereTitulosCredito(dadosFinParametro, aliasAtributo: ALIAS_ATRIBUTO_FT_TIPO);

            // A client with no matching devolution rows gets NULL from SUM, which COALESCE turns
            // into 0.
            return sql + clauseLimiteGrupo + clauseTitulosCreditoTipos + "),0)) ValorAAbaterDevolucoes";
        }

        /// <summary>
        /// Monta o filtro que representa o somatório dos títulos com pagamento parcial.
        /// </summary>
        /// <param name="dadosFinParametro"></param>
        /// <returns></returns>
        private string MontaSqlValorTitulosComPagamentoParcial(FinParametroModel dadosFinParametro)
        {
            // Full face value of receivable titles in status 'PP', before anything already paid is
            // subtracted. MontaSqlValorTotalPagamentoParcial sums the payments on the same kind of
            // titles.
            string sql = @"(COALESCE((SELECT SUM(VAL_TITULO)
                                                                   FROM FIN_TITULO FT
                                                                  WHERE FT.PAGAR_RECEBER = 'R'
                                                                    AND FT.TIPO   <> 'BC' 
                                                                    AND FT.TIPO   <> 'CX' 
                                                                    AND FT.STATUS  = 'PP' 
                                                                    AND FT.EMPRESA > 0 
                                                                    AND FT.REVENDA > 0 
                                                                    AND FT.TITULO  > 0 
                                                                    AND FT.CLIENTE ";

            // Uses the same client predicate and type filter as the other title sums built here,
            // so these columns cover the same clients and types.
            string clauseLimiteGrupo = MontaSqlClauseWhereCliente(dadosFinParametro.UtilizarLimiteGrupo);
            string clauseTitulosCreditoTipos = MontaSqlClauseWhereTitulosCredito(dadosFinParametro, aliasAtributo: ALIAS_ATRIBUTO_FT_TIPO);

            return sql + clauseLimiteGrupo + clauseTitulosCreditoTipos + "),0)) ValorTitulosComPagamentoParcial";
        }

        /// <summary>
        /// Monta a clausula de abatimento dos pagamentos dos titulos apenas por veículos.
        /// <para>
        /// Estes dados serão usados para calcular o SaldoDispónivel que indica o ValorLimiteCredito menos os valores do abatimento.
        /// </para>
        /// </summary>
        /// <param name="dadosFinParametro">Objeto de dados da tabela <see cref="FinParametroModel"/> para efetuar o calculo;</param>
        /// <param name="dataHoraCorrente">Caso seja <see langword="true" /> para execução da integração, <see langword="false" /> para retorno Rede;</param>
        /// <returns></returns>
        private string MontaSqlValorAAbaterReferenteAVeiculos(FinParametroModel dadosFinParametro, bool dataHoraCorrente = false)
        {
            // alias do campo a ser retornado.
            string alias = "ValorAAbaterReferenteAVeiculos";

            // caso, alteramos o alias do campo
            if (dataHoraCorrente)
            {
                // Both variants end up in one select list through MontaSqlValorSaldoDisponivel, so
                // their aliases must differ. The outer query reads this one as
                // V.ValorAAbaterReferenteAVeiculos2.
                alias = "ValorAAbaterReferenteAVeiculos2";
            }

            // Vehicle-sale receivables, joined as in the due-today sum but with no status or
            // due-date test yet. The branch below adds those tests, and only then is 'AND
            // CCO.CLIENTE ' appended, so the client predicate still follows it directly.
            string sqlEmAberto = @"(COALESCE((SELECT SUM(FT.VAL_TITULO) 
                                                                  FROM FIN_TITULO FT 
                                                            INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FT.EMPRESA = FMC.EMPRESA
                                                                                                  AND FT.REVENDA = FMC.REVENDA 
                                                                                                  AND FT.OPERACAO = FMC.OPERACAO) 
                                                            INNER JOIN CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA
                                                                                           AND FMC.REVENDA = CCO.REVENDA 
                                                                                           AND FMC.CONTATO = CCO.CONTATO) 
                                                            WHERE CCO.ORIGEM = 'V' 
                                                              AND FT.CLIENTE = CCO.CLIENTE
                                                              AND FT.PAGAR_RECEBER = 'R' 
                                                              AND FT.TIPO <> 'BC'
                                                              AND FT.TIPO <> 'CX' 
                                                              AND FT.EMPRESA > 0 
                                                              AND FT.REVENDA > 0 
                                                              AND FT.TITULO  > 0 ";

            // caso, executado na integração.
            if (dataHoraCorrente)
            {
                // Integration variant: vehicle titles in status 'EM' or 'CD' whose due date is
                // before the current date-time.
                sqlEmAberto += $@" AND FT.STATUS IN ('EM', 'CD')
                                                               AND FT.DTA_VENCIMENTO < {MontaSqlDataHoraCorrente()}";
            }
            // caso, execução lapide
            else
            {
                // Default variant: vehicle titles in status 'PP', the status
                // MontaSqlValorTitulosComPagamentoParcial sums, with no date limit.
                sqlEmAberto += " AND FT.STATUS = 'PP' ";
            }

            // Must come after the status branch, because the predicate from
            // MontaSqlClauseWhereCliente continues this 'CCO.CLIENTE ' text.
            sqlEmAberto += " AND CCO.CLIENTE ";

            string clauseLimiteGrupo = MontaSqlClauseWhereCliente(dadosFinParametro.UtilizarLimiteGrupo);
            string clauseTitulosCreditoTipos = MontaSqlClauseWhereTitulosCredito(dadosFinParametro, aliasAtributo: ALIAS_ATRIBUTO_FT_TIPO);

            // Same closing as the other helpers, followed by whichever alias was picked at the
            // top.
            return sqlEmAberto + clauseLimiteGrupo + clauseTitulosCreditoTipos + " ),0)) " + alias;
        }

        /// <summary>
        /// Monta o filtro que representa o somatório dos pagamentos dos Títulos com pagamento parcial
        /// </summary>
        /// <param name="dadosFinParametro"></param>
        /// <returns></returns>
        private string MontaSqlValorTotalPagamentoParcial(FinParametroModel dadosFinParametro)
        {
            // Payments made on titles in status 'PP', joined on the full title key including
            // DUPLICATA and TIPO, so a payment counts only for its own installment. Example: a
            // 1000 title with payments of 300 and 200 adds 500 here, while
            // MontaSqlValorTitulosComPagamentoParcial adds 1000.
            string sql = @"(COALESCE((SELECT SUM(FP.VAL_PAGAMENTO)
                                                              FROM FIN_TITULO_PAGAMENTO FP, FIN_TITULO FT
                                                             WHERE FT.PAGAR_RECEBER = 'R' 
                                                               AND FT.STATUS    = 'PP' 
                                                               AND FT.TIPO <> 'BC' 
                                                               AND FT.TIPO <> 'CX' 
                                                               AND FT.EMPRESA   = FP.EMPRESA
                                                               AND FT.REVENDA   = FP.REVENDA
                                                               AND FT.TITULO    = FP.TITULO
                                                               AND FT.DUPLICATA = FP.DUPLICATA
                                                               AND FT.TIPO      = FP.TIPO
                                                               AND FT.CLIENTE   = FP.CLIENTE
                                                               AND FT.EMPRESA   > 0 
                                                               AND FT.REVENDA   > 0
                                                               AND FT.TITULO    > 0 
                                                               AND FT.CLIENTE ";

            string clauseLimiteGrupo = MontaSqlClauseWhereCliente(dadosFinParametro.UtilizarLimiteGrupo);
            string clauseTitulosCreditoTipos = MontaSqlClauseWhereTitulosCredito(dadosFinParametro, aliasAtributo: ALIAS_ATRIBUTO_FT_TIPO);

            return sql + clauseLimiteGrupo + clauseTitulosCreditoTipos + "),0)) ValorTotalPagamentoParcial";
        }

        /// <summary>
        /// Monta o filtro que representa o abatimento dos valores dos Titulos por Veículos e que estejam com status igual a PP e foram lançandos pela tela financeira por titulo.
        /// </summary>
        /// <param name="dadosFinParametro"></param>
        /// <returns></returns>
        private string MontaSqlValorAAbaterRefAVeiculosPorFinTitPag(FinParametroModel dadosFinParametro)
        {
            // Payments on 'PP' titles that come from vehicle sales. It combines the payment join
            // of the previous sum with the movement-header and contact joins of the vehicle sums.
            // The outer CASE compares this value with what remains of the partial amount after the
            // vehicle deduction.
            string sql = @"(COALESCE((SELECT SUM(FP.VAL_PAGAMENTO)
                                                                        FROM FIN_TITULO FT
                                                                       INNER JOIN FIN_TITULO_PAGAMENTO FP ON (FT.EMPRESA = FP.EMPRESA
                                                                                                              AND FT.REVENDA = FP.REVENDA
                                                                                                              AND FT.TITULO = FP.TITULO 
                                                                                                              AND FT.DUPLICATA = FP.DUPLICATA
                                                                                                              AND FT.CLIENTE = FP.CLIENTE
                                                                                                              AND FT.TIPO = FP.TIPO)
                                                                       INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FT.EMPRESA = FMC.EMPRESA
                                                                                                             AND FT.REVENDA = FMC.REVENDA
                                                                                                             AND FT.OPERACAO = FMC.OPERACAO) 
                                                                       INNER JOIN CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA
                                                                                                      AND FMC.REVENDA = CCO.REVENDA 
                                                                                                      AND FMC.CONTATO = CCO.CONTATO) 
                                                                       WHERE CCO.ORIGEM = 'V' 
                                                                         AND FT.CLIENTE = CCO.CLIENTE
                                                                         AND FT.PAGAR_RECEBER = 'R'
                                                                         AND FT.STATUS  = 'PP' 
                                                                         AND FT.TIPO   <> 'BC' 
                                                                         AND FT.TIPO   <> 'CX' 
                                                                         AND FT.EMPRESA > 0 
                                                                         AND FT.REVENDA > 0 
                                                                         AND FT.TITULO  > 0 
                                                                         AND CCO.CLIENTE ";

            string clauseLimiteGrupo = MontaSqlClauseWhereCliente(dadosFinParametro.UtilizarLimiteGrupo);
            string clauseTitulosCreditoTipos = MontaSqlClauseWhereTitulosCredito(dadosFinParametro, aliasAtributo: ALIAS_ATRIBUTO_FT_TIPO);

            return sql + clauseLimiteGrupo + clauseTitulosCreditoTipos + "),0)) ValorAAbaterRefAVeiculosPorFinTitPag";
        }

        /// <summary>
        /// Monta o filtro que representa o somatório dos títulos com o vencimento menor que o dia atual .
        /// <para>
        /// Esse campo é utilizado para carregar os Titulos que serão considerados na fila para processamento de integração. Eles influencia no bloqueio dos veículos de um cliente.
        /// </para>
        /// </summary>
        /// <param name="dadosFinParametro"></param>
        /// <returns></returns>
        private string MontaSqlValorTitulosVencidos(FinParametroModel dadosFinParametro)
        {
            // Overdue receivables of any origin: status 'EM' or 'CD' with a due date before the
            // current date-time. The same status and date test with vehicle joins produces
            // ValorAAbaterReferenteAVeiculos2, which gives the vehicle share of this sum
            // separately.
            string sql = @"(COALESCE((SELECT SUM(VAL_TITULO) 
                                                         FROM FIN_TITULO FT                   
                                                        WHERE FT.PAGAR_RECEBER = 'R' 
                                                          AND FT.STATUS IN ('EM', 'CD') 
                                                          AND FT.TIPO <> 'BC' 
                                                          AND FT.TIPO <> 'CX' 
                                                          AND FT.DTA_VENCIMENTO < " + MontaSqlDataHoraCorrente() + @"
                                                          AND FT.EMPRESA > 0 
                                                          AND FT.REVENDA > 0
                                                          AND FT.TITULO  > 0
                                                          AND FT.CLIENTE ";

            string clauseLimiteGrupo = MontaSqlClauseWhereCliente(dadosFinParametro.UtilizarLimiteGrupo);
            string clauseTitulosCreditoTipos = MontaSqlClauseWhereTitulosCredito(dadosFinParametro, aliasAtributo: ALIAS_ATRIBUTO_FT_TIPO);

            return sql + clauseLimiteGrupo + clauseTitulosCreditoTipos + "),0)) ValorTitulosVencidos";
        }

        /// <summary>
        /// Monta as colunas usadas no calculo do saldo disponível para o ValorLimiteCredito, com os abatimentos efetuados na integração. 
        /// </summary>
        /// <param name="dadosFinParametro"></param>
        /// <returns></returns>
        private string MontaSqlValorSaldoDisponivel(FinParametroModel dadosFinParametro)
        {
            // The same settings object goes to every helper, so the title sums shown here all
            // apply one client-matching mode and one title-type filter.
            string valorTitulosComPagamentoParcial = MontaSqlValorTitulosComPagamentoParcial(dadosFinParametro);
            string valorTituloAReceber = MontaSqlValorTituloAReceber(dadosFinParametro);
            string valoresNaoFaturados = MontaSqlValoresNaoFaturados(dadosFinParametro);

            string valorAAbaterReferenteAVeiculosVencimentoHoje = MontaSqlValorAAbaterReferenteAVeiculosVencimentoHoje(dadosFinParametro);

            string valorAAbaterDevolucoes = MontaSqlValorAAbaterDevolucoes(dadosFinParametro);
            // Called twice. Here it uses the default false (status 'PP', alias
            // ValorAAbaterReferenteAVeiculos). Below it uses dataHoraCorrente true (overdue
            // titles, alias ending in 2).
            string valorAAbaterReferenteAVeiculos = MontaSqlValorAAbaterReferenteAVeiculos(dadosFinParametro);
            string valorTotalPagamentoParcial = MontaSqlValorTotalPagamentoParcial(dadosFinParametro);

            string valorAAbaterRefAVeiculosPorFinTitPag = MontaSqlValorAAbaterRefAVeiculosPorFinTitPag(dadosFinParametro);

            string valorTitulosVencidos = MontaSqlValorTitulosVencidos(dadosFinParametro);
            string valorAAbaterReferenteAVeiculoDataCorrente = MontaSqlValorAAbaterReferenteAVeiculos(dadosFinParametro, dataHoraCorrente: true);

            // These fragments become the columns of derived table V after ValorLimiteCredito. The
            // outer query reads them by alias, so their order only sets column positions, but each
            // must keep its own distinct alias.
            string[] tabResultado = new string[]
            {
                valorTituloAReceber,
                valoresNaoFaturados,
                valorAAbaterReferenteAVeiculosVencimentoHoje,
                valorAAbaterDevolucoes,
                valorTitulosComPagamentoParcial,
                valorAAbaterReferenteAVeiculos,
                valorTotalPagamentoParcial,
                valorAAbaterRefAVeiculosPorFinTitPag,
                valorTitulosVencidos,
                valorAAbaterReferenteAVeiculoDataCorrente
            };

            // The comma-joined text is pasted after 'AS ValorLimiteCredito, ' in
            // MontaSqlCargaLimiteCredito. There, ValorSaldoDisponivel is the limit minus a total
            // shaped like TotalCompras but starting from ValorTitulosComPagamentoParcial. Example:
            // limit 5000, that column 1200, vehicle deduction 200, vehicle payments 300 give a
            // partial part of 700. Adding prazo 2350 and vencido 300 gives 3350, so the saldo is
            // 1650.
            return string.Join(",", tabResultado);
        }

        /// <summary>
        /// Monta a carga para envio de integração 
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        private string MontaSqlCargaLimiteCredito(PlrApiCargaLimiteCreditoRequest pFiltro)
        {
            // The aliased subquery columns are computed inside derived table V and combined in an
            // outer SELECT, because SQL does not let one select-list expression refer to another
            // column alias of the same SELECT.
            string sql = string.Empty;

            // Settings are read for the request's Empresa and Revenda; the same pair is
            // interpolated into the FIN_PARAMETRO join of the inner FROM.
            FinParametroModel dadosFinParametro = finParametroModulo.ObterDadosFinParametro(pFiltro.Empresa, pFiltro.Revenda);

            // efetua a montagem do calculo que representa o saldo disponível do cliente.
            string sqlValorSaldoDisponivel = MontaSqlValorSaldoDisponivel(dadosFinParametro);

            // TotalCompras adds three parts. Partial: ValorTotalPagamentoParcial minus the vehicle
            // deduction, minus vehicle payments only when the remainder is at least that large.
            // Prazo: receivables plus unbilled minus the due-today vehicle amount and devolutions.
            // Vencido: overdue minus ValorAAbaterReferenteAVeiculos2 plus (vehicle deduction minus
            // vehicle payments plus ValorAAbaterReferenteAVeiculos2); the two terms ending in 2
            // offset. With 1000, 200 and 300, 800 >= 300 gives 500; with prazo
            // 2000+500-100-50=2350 and vencido 400-150+(200-300+150)=300, TotalCompras is 3150.
            // With payments of 900, the CASE yields 0 and the partial is 800.
            sql = @"

                        SELECT 
	                        V.Cliente,
	                        V.CpfCnpj,
	                        V.ValorLimiteCredito,
	                        (((V.ValorTotalPagamentoParcial - V.ValorAAbaterReferenteAVeiculos - (CASE WHEN V.ValorTotalPagamentoParcial - V.ValorAAbaterReferenteAVeiculos >= V.ValorAAbaterRefAVeiculosPorFinTitPag THEN V.ValorAAbaterRefAVeiculosPorFinTitPag ELSE 0 END )) + -- TotAbParcial
	                        (V.ValorTituloAReceber + V.ValoresNaoFaturados - V.ValorAAbaterReferenteAVeiculosVencimentoHoje - V.ValorAAbaterDevolucoes)) + --dPfTotPrazo,
	                        V.ValorTitulosVencidos - V.ValorAAbaterReferenteAVeiculos2 + (V.ValorAAbaterReferenteAVeiculos - V.ValorAAbaterRefAVeiculosPorFinTitPag + V.ValorAAbaterReferenteAVeiculos2 /*dLcTotalVeiculos*/)) --dPfTotVencido 
	                        TotalCompras,
	
	                        V.ValorLimiteCredito - (((V.ValorTitulosComPagamentoParcial - V.ValorAAbaterReferenteAVeiculos - (CASE WHEN V.ValorTitulosComPagamentoParcial - V.ValorAAbaterReferenteAVeiculos >= V.ValorAAbaterRefAVeiculosPorFinTitPag THEN ValorAAbaterRefAVeiculosPorFinTitPag ELSE 0 END )) + -- TotAbParcial
	                        (V.ValorTituloAReceber + V.ValoresNaoFaturados - ValorAAbaterReferenteAVeiculosVencimentoHoje - ValorAAbaterDevolucoes)) + --dPfTotPrazo,
	                        V.ValorTitulosVencidos - V.ValorAAbaterReferenteAVeiculos2 + (V.ValorAAbaterReferenteAVeiculos - V.ValorAAbaterRefAVeiculosPorFinTitPag + V.ValorAAbaterReferenteAVeiculos2 /*dLcTotalVeiculos*/)) --dPfTotVencido 
	                        ValorSaldoDisponivel,
	
	                        V.ValorTotalPagamentoParcial,
	                        V.ValorTitulosComPagamentoParcial,
	                        V.ValorTituloAReceber,
	                        V.ValoresNaoFaturados,
	                        V.ValorAAbaterReferenteAVeiculosVencimentoHoje,
	                        V.ValorAAbaterDevolucoes,
	                        V.ValorAAbaterReferenteAVeiculos,
	                        V.ValorAAbaterRefAVeiculosPorFinTitPag,
	                        V.ValorTitulosVencidos,
	                        V.ValorAAbaterReferenteAVeiculos2
	
	
                        FROM 
                        (
                        SELECT FC.CLIENTE AS Cliente,
                            CASE
                                WHEN FC.FISJUR = 'F' THEN 
                                    CAST(FPF.CPF AS VARCHAR(14)) 
                                ELSE 
                                    FPJ.CGC
                            END AS CpfCnpj,
                            CAST(
                                CASE                                    
                                    WHEN (COALESCE(FP.UTILIZAR_LIMITE_GRUPO, 'N') = 'S') THEN
                                        COALESCE(FGC.LIMITE_CREDITO, 0)
                                    ELSE
                                        COALESCE(FC.LIMITE_CREDITO, 0)
                                END AS NUMERIC(17, 2)
                            ) AS ValorLimiteCredito, 
                            " + sqlValorSaldoDisponivel;

            // FAT_CLIENTE must be aliased FC because the subquery fragments refer to FC.CLIENTE
            // and FC.GRUPO_CLIENTE. FIN_PARAMETRO is joined only on the interpolated Empresa and
            // Revenda, with no client key, so each client row is paired with the parameter rows of
            // that pair. The left joins keep clients without a person record, group or send
            // record; RLC supplies DTA_ENVIO.
            sql += $@" FROM FAT_CLIENTE FC
                 INNER JOIN FIN_PARAMETRO FP ON (FP.EMPRESA = {pFiltro.Empresa}
                                                 AND FP.REVENDA = {pFiltro.Revenda})
                 LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE)
                 LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE)
                 LEFT JOIN FAT_GRUPO_CLIENTE FGC ON (FGC.GRUPO_CLIENTE = FC.GRUPO_CLIENTE)
                 LEFT JOIN REN_LIMITE_CREDITO RLC ON (RLC.CLIENTE = FC.CLIENTE) ";

            // Keeps only clients with CLIFOR 'A' or 'C' that hold the document their FISJUR calls
            // for: a CPF when 'F', otherwise a CGC. The parenthesis opened at the end encloses the
            // group and individual alternatives that follow.
            sql += " WHERE FC.CLIFOR IN ('A', 'C') \n                         AND (( FC.FISJUR = 'F' AND FPF.CPF IS NOT NULL) OR (FC.FISJUR <> 'F' AND FPJ.CGC IS NOT NULL))  \n                         AND \n                         ( ";
            // In group mode, where a NULL parameter is read as 'N', the group needs a positive
            // limit. The client must also never have been sent, or have DTA_ENVIO earlier than
            // DATA_LIMITE_CREDITO_GRUPO, so a group limit changed after the last send makes the
            // client eligible again.
            sql += "         (   (COALESCE(FP.UTILIZAR_LIMITE_GRUPO, 'N') = 'S') AND \n                                   (FGC.LIMITE_CREDITO > 0) AND ";
            sql += "             ((RLC.DTA_ENVIO IS NULL) OR (RLC.DTA_ENVIO < FGC.DATA_LIMITE_CREDITO_GRUPO)) \n                               ) \n                               OR ";
            // Individual mode mirrors the group test using the client's own LIMITE_CREDITO and
            // DATA_LIMITE_CREDITO; a client with a zero limit is never selected in this mode.
            sql += "         (   (COALESCE(FP.UTILIZAR_LIMITE_GRUPO, 'N') = 'N') AND ";
            sql += "             (FC.LIMITE_CREDITO > 0) AND ";
            sql += "             ((RLC.DTA_ENVIO IS NULL) OR (RLC.DTA_ENVIO < FC.DATA_LIMITE_CREDITO)) ";
            sql += "         ) ";
            // Closes the alternatives; the derived table is still open and is closed by ' ) V' in
            // one of the branches below.
            sql += "     ) ";

            // The date window applies only when both DataInicial and DataFinal have values; with
            // only one of them set, no date restriction is added.
            if (pFiltro.DataInicial != null && pFiltro.DataFinal != null)
            {
                // Opens an extra AND group. The first ')' of ' ) ) V' at the end of this branch
                // closes it, and the second closes the derived table.
                sql += " AND \n                           ( ";
                // Group branch of the window: never-sent clients pass regardless of dates.
                // Otherwise the group's limit date must lie between DataInicial, rendered by
                // DataPSql, and DataFinal.UltimaHora(), rendered by DataHoraPSql; both are told
                // whether the context IsOracle().
                sql += $@"   (
                    	         (COALESCE(FP.UTILIZAR_LIMITE_GRUPO, 'N') = 'S') AND
                                 (
             		                (RLC.DTA_ENVIO IS NULL) OR 
                                    (FGC.DATA_LIMITE_CREDITO_GRUPO BETWEEN {CNPUtils.DataPSql(pFiltro.DataInicial.Value, base.DbContext.IsOracle())
					                                                               }
				                                                               AND {CNPUtils.DataHoraPSql(pFiltro.DataFinal.Value.UltimaHora(), DbContext.IsOracle())
                            }
				            )            
                                 ) 
                             ) 
                             OR ";
                // Individual branch: positive client limit and, unless never sent, a client limit
                // date inside the window. Because this group is ANDed with the earlier block, a
                // client already sent must also have DTA_ENVIO before that date.
                sql += @"   (
            	                 (COALESCE(FP.UTILIZAR_LIMITE_GRUPO, 'N') = 'N') AND
                                 (FC.LIMITE_CREDITO > 0) AND ";
                // BETWEEN is inclusive, so a limit date equal to either bound is accepted.
                sql += $@"       ( 
           		                    (RLC.DTA_ENVIO IS NULL) OR 
                                    (FC.DATA_LIMITE_CREDITO BETWEEN {CNPUtils.DataPSql(pFiltro.DataInicial.Value, base.DbContext.IsOracle()
                                                                        )}
                                                                AND {CNPUtils.DataHoraPSql(pFiltro.DataFinal.Value.UltimaHora(), DbContext.IsOracle())}
                                    )            
                                 ) 
                             ) 
                           ) ) V";
            }
            else
            {
                // Without a date window, only the derived table still needs closing.
                sql += " ) V";
            }

            // The returned text is a complete SELECT over V, giving one row per selected client
            // and matching FIN_PARAMETRO row. Each row carries the limit, TotalCompras,
            // ValorSaldoDisponivel and every intermediate column.
            return sql;
        }
        #endregion
    }
}
