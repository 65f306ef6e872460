/*
 * Computes the money totals that a credit-limit check draws on for one client or a whole client
 * group. These cover open receivable titles, partly paid titles and their payments, returns, and
 * titles and payments tied to contacts of origin 'V'. One more method reads the parameter row
 * holding the limit settings. Each total method builds one SQL text, uses bLcUtilizarLimiteGrupo
 * to choose a single-client filter or a group subquery, appends fixed status and type conditions,
 * can narrow by the caller's title-type list, and runs it as a scalar through the shared Conexao
 * instance. The methods share no state, so their call order does not matter.
 */
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Microsoft.AspNetCore.Http;
using MimeKit;
using MailKit.Net.Smtp;
using System.Xml.Serialization;
using QRCoder;
using System.Drawing.Imaging;
using MelveLin.Utils;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using QRCoder.Exceptions;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using System.ComponentModel.DataAnnotations;
using MelveLin.DTO.Models.Financeiro;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {

        #region funcoes ConsultaLimite de Credito

        /// <summary>
        /// Sums payments recorded against titles in status PP whose billing operation leads,
        /// through FAT_MOVIMENTO_CAPA and then CAC_CONTATO, to a contact of origin 'V'. The client
        /// filter is applied to the contact, not the title. In group mode cliente is ignored: with
        /// grupoCliente 7 the clause becomes CCO.CLIENTE in (Select CLIENTE from FAT_CLIENTE where
        /// GRUPO_CLIENTE = 7). A title with several payment rows adds each of them.
        /// </summary>
        private static decimal ObterValorAAbaterRefAVeiculosPorFinTitPag(int cliente, int grupoCliente, bool bLcUtilizarLimiteGrupo, string slcTitulosCredito)
        {
            string slcSQL = @"SELECT SUM(FP.VAL_PAGAMENTO) TOT_ABATER    
                      FROM FIN_TITULO FT 
                      INNER JOIN FIN_TITULO_PAGAMENTO FP ON (FT.EMPRESA = FP.EMPRESA) AND (FT.REVENDA = FP.REVENDA) AND (FT.TITULO = FP.TITULO) AND (FT.DUPLICATA = FP.DUPLICATA) AND (FT.CLIENTE = FP.CLIENTE) AND (FT.TIPO = FP.TIPO)
                      INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FT.EMPRESA = FMC.EMPRESA) AND (FT.REVENDA = FMC.REVENDA) AND (FT.OPERACAO = FMC.OPERACAO) 
                      INNER JOIN CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA) AND (FMC.REVENDA = CCO.REVENDA) AND (FMC.CONTATO = CCO.CONTATO) 
                      WHERE CCO.ORIGEM = 'V' ";

            //Checa se è utilizado limite de grupo ou limite de credito
            if (!bLcUtilizarLimiteGrupo)
                slcSQL += $" AND CCO.CLIENTE = {cliente}";

            else
                slcSQL += $@" AND CCO.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                                 where GRUPO_CLIENTE = {grupoCliente})";

            // The join to the movement is by operation only, so this condition keeps just the
            // titles whose client is the contact's own client.
            slcSQL +=  @" AND FT.CLIENTE = CCO.CLIENTE
                             AND FT.PAGAR_RECEBER = 'R'
                             AND FT.STATUS  = 'PP' 
                             AND FT.TIPO   <> 'BC' 
                             AND FT.TIPO   <> 'CX' 
                             AND FT.EMPRESA > 0 
                             AND FT.REVENDA > 0 
                             AND FT.TITULO  > 0 ";

            // slcTitulosCredito is pasted unchanged inside IN (...), so it must already be SQL
            // text of quoted, comma-separated type codes. It cannot be null because Trim is called
            // on it. Empty or blank text adds no type filter.
            if (!string.IsNullOrEmpty(slcTitulosCredito.Trim()))
            {
                slcSQL = slcSQL + " and FT.TIPO  IN (" + slcTitulosCredito + ")";
            }

            // SUM over no matching rows gives null, and the coalesce turns that into zero for the
            // caller.
            return Conexao.GetInstance().GetScalar<decimal?>(slcSQL, typeof(decimal)) ?? decimal.Zero;
        }

        /// <summary>
        /// Sums every payment row on titles in status PP, excluding types BC and CX. Its client,
        /// status and type conditions match ObterValorTitulosComPagamentoParcial, so the two totals
        /// cover the same set of titles.
        /// </summary>
        private static decimal ObterValorTotalPagamentoParcial(int cliente, int grupoCliente, bool bLcUtilizarLimiteGrupo, string slcTitulosCredito)
        {
            // Comma join: the pairing of payments with titles comes only from the key equalities
            // appended below. If those equalities are removed, every payment pairs with every
            // title.
            string slcSQL = "SELECT SUM(FP.VAL_PAGAMENTO) TOT_PAGTO FROM FIN_TITULO_PAGAMENTO FP, FIN_TITULO FT ";

            //Checa se é utilizado limite de grupo ou limite de credito
            if (!bLcUtilizarLimiteGrupo)
                slcSQL += $" WHERE FT.CLIENTE = {cliente}";
            else
                slcSQL += $@" WHERE FT.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                                  where GRUPO_CLIENTE = {grupoCliente})";


            slcSQL += @" AND FT.PAGAR_RECEBER = 'R' 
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
                             AND FT.TITULO    > 0 ";

            if (!string.IsNullOrEmpty(slcTitulosCredito.Trim()))
            {
                slcSQL = slcSQL + " and FT.TIPO  IN (" + slcTitulosCredito + ")";
            }

            return Conexao.GetInstance().GetScalar<decimal?>(slcSQL, typeof(decimal)) ?? decimal.Zero;
        }

        /// <summary>
        /// Sums title values for contacts of origin 'V', with two rules chosen by
        /// dataProcessamento. With a date, it takes titles in status EM or CD that fell due
        /// strictly before that date. Without one, it takes titles in status PP whatever their due
        /// date. The base WHERE already holds CCO.ORIGEM, so every added clause starts with AND.
        /// </summary>
        private static decimal ObterValorAAbaterReferenteAVeiculos(int cliente, int grupoCliente, bool bLcUtilizarLimiteGrupo, string slcTitulosCredito, DateTime? dataProcessamento = null)
        {
            string slcSQL = @"SELECT SUM(TIT.VAL_TITULO) TOT_ABATER
                          FROM FIN_TITULO TIT 
                          INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (TIT.EMPRESA = FMC.EMPRESA) AND (TIT.REVENDA = FMC.REVENDA) AND (TIT.OPERACAO = FMC.OPERACAO) 
                          INNER JOIN CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA) AND (FMC.REVENDA = CCO.REVENDA) AND (FMC.CONTATO = CCO.CONTATO) 
                          WHERE CCO.ORIGEM = 'V' ";

            //Checa se é utilizado limite de grupo ou limite de credito
            if (!bLcUtilizarLimiteGrupo)
                slcSQL += $" and CCO.CLIENTE = {cliente}";
            else
                slcSQL += $@" and CCO.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                                  where GRUPO_CLIENTE = {grupoCliente})";

            //Checa se foi informada a data de processamento
            if (dataProcessamento != null)
                slcSQL = slcSQL + @"   AND TIT.CLIENTE = CCO.CLIENTE 
                                    AND TIT.PAGAR_RECEBER = 'R' 
                                    AND TIT.STATUS IN ('EM', 'CD')
                                    AND TIT.TIPO <> 'BC'
                                    AND TIT.TIPO <> 'CX' 
                                    AND TIT.DTA_VENCIMENTO < " + CNPComponentes.CNPUtils.DataPSql(dataProcessamento, Conexao.BancoDados()) + @"
                                    AND TIT.EMPRESA > 0 
                                    AND TIT.REVENDA > 0 
                                    AND TIT.TITULO  > 0 ";
            else
                slcSQL = slcSQL + @" AND CCO.CLIENTE = TIT.CLIENTE 
                             AND TIT.PAGAR_RECEBER = 'R'
                             AND TIT.TIPO   <> 'BC'
                             AND TIT.TIPO   <> 'CX'
                             AND TIT.STATUS  = 'PP'
                             AND TIT.EMPRESA > 0 
                             AND TIT.REVENDA > 0 
                             AND TIT.TITULO  > 0 ";

            if (!string.IsNullOrEmpty(slcTitulosCredito.Trim()))
            {
                slcSQL = slcSQL + " and TIT.TIPO  IN (" + slcTitulosCredito + ")";
            }

            return Conexao.GetInstance().GetScalar<decimal?>(slcSQL, typeof(decimal)) ?? decimal.Zero;
        }

        /// <summary>
        /// Sums the full VAL_TITULO of titles still in status PP, regardless of what has already
        /// been paid on them. The payments on those same titles are summed separately by
        /// ObterValorTotalPagamentoParcial.
        /// </summary>
        private static decimal ObterValorTitulosComPagamentoParcial(int cliente, int grupoCliente, bool bLcUtilizarLimiteGrupo, string slcTitulosCredito)
        {
            string slcSQL = @"SELECT SUM(VAL_TITULO) TOT_CREDITO FROM FIN_TITULO ";

            //Checa se é utilizado limite de grupo ou limite de credito
            if (!bLcUtilizarLimiteGrupo)
                slcSQL += $" WHERE CLIENTE = {cliente}";
            else
                slcSQL += $@" WHERE CLIENTE in (Select CLIENTE from FAT_CLIENTE
                                  where GRUPO_CLIENTE = {grupoCliente})";

            slcSQL = slcSQL + @" AND PAGAR_RECEBER = 'R'
                             AND TIPO   <> 'BC' 
                             AND TIPO   <> 'CX' 
                             AND STATUS  = 'PP' 
                             AND EMPRESA > 0 
                             AND REVENDA > 0 
                             AND TITULO  > 0 ";

            if (!string.IsNullOrEmpty(slcTitulosCredito.Trim()))
            {
                slcSQL = slcSQL + " and TIPO  IN (" + slcTitulosCredito + ")";
            }

            return Conexao.GetInstance().GetScalar<decimal?>(slcSQL, typeof(decimal)) ?? decimal.Zero;
        }

        /// <summary>
        /// Sums returns in FIN_DEVOLUCAO recorded against titles in status EM, matched on the full
        /// title key including client and type. Because the join forces the return's type to equal
        /// the title's type, the type list filters both.
        /// </summary>
        private static decimal ObterValorAAbaterDevolucoes(int cliente, int grupoCliente, bool bLcUtilizarLimiteGrupo, string slcTitulosCredito)
        {
            string slcSQL = "select SUM(FD.VAL_DEVOLUCAO) TOT_DEVOLUCAO from FIN_DEVOLUCAO FD, FIN_TITULO FT ";

            //Checa se é utilizado limite de grupo ou limite de credito
            if (!bLcUtilizarLimiteGrupo)
                slcSQL += $" where FT.CLIENTE = {cliente}";
            else
                slcSQL += $@" where FT.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                                  where GRUPO_CLIENTE = {grupoCliente})";


            slcSQL += @" AND FT.PAGAR_RECEBER = 'R' 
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
                             AND FT.TITULO    > 0 ";

            if (!string.IsNullOrEmpty(slcTitulosCredito.Trim()))
            {
                slcSQL = slcSQL + " and FT.TIPO  IN (" + slcTitulosCredito + ")";
            }

            return Conexao.GetInstance().GetScalar<decimal?>(slcSQL, typeof(decimal)) ?? decimal.Zero;
        }

        /// <summary>
        /// Uses only status EM and a due date on or after dataProcessamento. This is the complement
        /// of the dated branch of ObterValorAAbaterReferenteAVeiculos, so an EM title due exactly
        /// on that date is counted here and not there. It also requires the movement's own client
        /// to equal the contact's client.
        /// </summary>
        private static decimal ObterValorAAbaterReferenteAVeiculosVencimentoHoje(int cliente, int grupoCliente, DateTime dataProcessamento, bool bLcUtilizarLimiteGrupo, string slcTitulosCredito)
        {
            string slcSQL = @"SELECT SUM(TIT.VAL_TITULO) TOT_ABATER
                              FROM FIN_TITULO TIT
                              INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (TIT.EMPRESA = FMC.EMPRESA) AND (TIT.REVENDA = FMC.REVENDA) AND (TIT.OPERACAO = FMC.OPERACAO) 
                              INNER JOIN CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA) AND (FMC.REVENDA = CCO.REVENDA) AND (FMC.CONTATO = CCO.CONTATO)
                              WHERE CCO.ORIGEM = 'V' ";

            //Checa se é utilizado limite de grupo ou limite de credito
            if (!bLcUtilizarLimiteGrupo)
                slcSQL += $" AND CCO.CLIENTE = {cliente}";
            else
                slcSQL += $@" AND CCO.CLIENTE in (Select CLIENTE from FAT_CLIENTE
                                  where GRUPO_CLIENTE = {grupoCliente})";

            // The comparison value is the SQL text that DataPSql returns for the date and the
            // database kind from Conexao.BancoDados(). It is concatenated directly after the
            // operator.
            slcSQL = slcSQL + @"  AND TIT.CLIENTE = CCO.CLIENTE 
                               AND FMC.CLIENTE = CCO.CLIENTE 
                               AND TIT.PAGAR_RECEBER = 'R' 
                               AND TIT.STATUS = 'EM' 
                               AND TIT.TIPO <> 'BC' 
                               AND TIT.TIPO <> 'CX' 
                               AND TIT.DTA_VENCIMENTO >= " + CNPComponentes.CNPUtils.DataPSql(dataProcessamento, Conexao.BancoDados()) + @"
                               AND TIT.EMPRESA > 0 
                               AND TIT.REVENDA > 0 
                               AND TIT.TITULO  > 0 ";

            // Unlike the other queries a null list does not throw here; a list of only spaces
            // means no type filter.
            if (!string.IsNullOrWhiteSpace(slcTitulosCredito))
            {
                slcSQL = slcSQL + " and TIT.TIPO IN (" + slcTitulosCredito + ")";
            }

            return Conexao.GetInstance().GetScalar<decimal?>(slcSQL, typeof(decimal)) ?? decimal.Zero;
        }

        /// <summary>
        /// Reads the FIN_PARAMETRO row for one empresa and revenda pair. Each column is aliased in
        /// the model's naming style, for example UTILIZAR_LIMITE_GRUPO as UtilizarLimiteGrupo. Both
        /// keys are integers interpolated straight into the text.
        /// </summary>
        private static FinParametroModel ObterDadosFinParametro(int empresa, int revenda)
        {
            string slcSQL = $@" select  CONS_LIMITECRED_CARTAO ConsLimitecredCartao,
                                            CONS_LIMITECRED_CHEQUE ConsLimitecredCheque,
                                            CONS_LIMITECRED_CTARECEBER ConsLimitecredCtareceber,
                                            UTILIZAR_LIMITE_GRUPO UtilizarLimiteGrupo,
                                            LIMITE_CREDITO_MENSAL LimiteCreditoMensal, 
                                            SOMAR_VENDAS_NAOREALIZADAS SomarVendasNaorealizadas, 
                                            SOMAR_VENDAS_BALCAO SomarVendasBalcao, 
                                            SOMAR_VENDAS_OFICINA SomarVendasOficina,         
                                            SOMAR_VENDAS_ORCAMENTOS SomarVendasOrcamentos, 
                                            SOMAR_TODO_ATENDIMENTO SomarTodoAtendimento
                              from FIN_PARAMETRO
                              where EMPRESA = {empresa} 
                                and REVENDA = {revenda}";

            return Conexao.GetInstance().Obter<FinParametroModel>(slcSQL, true);
        }

        /// <summary>
        /// Sums the face values of titles in status EM that are due on or after dataProcessamento,
        /// for the client or the group. Its parameter order differs from the other totals: the
        /// group flag comes first and grupoCliente comes last.
        /// </summary>
        private static decimal ObterValorCalculoTituloAReceber(bool bLcUtilizarLimiteGrupo, int cliente, DateTime dataProcessamento, string slcTitulosCredito, int grupoCliente)
        {
            //Calcula o total em títulos no contas a receber
            string slcSQL = @"SELECT SUM(VAL_TITULO) TOT_CREDITO
                                FROM FIN_TITULO ";

            //Checa se é utilizado limite de grupo ou limite de credito
            if (!bLcUtilizarLimiteGrupo)
                slcSQL += $" WHERE CLIENTE = {cliente}";
            else
                slcSQL += $@" WHERE CLIENTE in (Select CLIENTE from FAT_CLIENTE
                                  WHERE GRUPO_CLIENTE = {grupoCliente})";

            slcSQL = slcSQL + @"   AND PAGAR_RECEBER = 'R'
                               AND STATUS = 'EM'
                               AND TIPO  <> 'BC'
                               AND TIPO  <> 'CX'
                               AND DTA_VENCIMENTO >= " + CNPComponentes.CNPUtils.DataPSql(dataProcessamento, Conexao.BancoDados()) + @"
                               AND EMPRESA > 0
                               AND REVENDA > 0
                               AND TITULO  > 0 ";
            if (!string.IsNullOrEmpty(slcTitulosCredito.Trim()))
            {
                // Only this method removes a trailing comma, so a list built as a,b, becomes a,b
                // inside IN (...). It removes just one character, and a list ending in a comma
                // followed by a space keeps the comma.
                if (slcTitulosCredito.EndsWith(","))
                    slcTitulosCredito = slcTitulosCredito.Remove(slcTitulosCredito.Length - 1);

                slcSQL = slcSQL + " and TIPO  IN (" + slcTitulosCredito + ")";
            }

            // As in the other totals, a result with no matching titles is returned as zero instead
            // of null.
            return Conexao.GetInstance().GetScalar<decimal?>(slcSQL, typeof(decimal)) ?? decimal.Zero;
        }
        #endregion
    }
}
