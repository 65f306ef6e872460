/*
 * Posts financial entries and computes a customer's financial position from the FIN_TITULO family
 * of tables. GravaVariacaoPlano picks one of two write paths, advance or receivable title, by the
 * plan's Faturado flag. Each path first commits a GER_OPERACAO row in its own transaction, then
 * inserts the title and a debit/credit pair of accounting entries in a second transaction. On the
 * read side, MostraMovFinanceira checks permission 160, classifies the customer's credit
 * situation, and fills one row per payment kind. It gets each row's three or four amounts by
 * calling PegaValor with a row number, a title type and a situation code, and accumulates signed
 * totals.
 */
using AspNetCore.Reporting;
using ClosedXML.Excel;
using CsvHelper;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.IntegracaoContabil.Modulo;
using MelveLin.SisLog;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo;
using MimeKit;
using Newtonsoft.Json;
using RestSharp;
using Spire.Pdf;
using Spire.Pdf.Graphics;
using Spire.Pdf.Texts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.Net.Sockets;
using Renci.SshNet;
using Renci.SshNet.Common;
using MelveLin.Faturamento.Modulo;
using System.Data.SqlTypes;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Shares one Conexao instance for all transactions started here and one accounting integration
    /// module for batch numbers, cost centres and ledger entries.
    /// </summary>
    public class FinanceiroModulo : BaseModulo
    {
        /// <summary>
        /// Connection whose IniciaTransacao/FazCommit/FazRollback calls bracket every write below;
        /// the private next-number lookups instead go through Conexao.GetInstance().
        /// </summary>
        private readonly Conexao con;
        private IntegracaoContabilModulo integracaoContabil;

        /// <summary>
        /// Both dependencies are created here rather than injected, so every FinanceiroModulo owns
        /// its own connection object.
        /// </summary>
        public FinanceiroModulo()
        {
            this.con = new Conexao();
            this.integracaoContabil = new IntegracaoContabilModulo();
        }

        /// <summary>
        /// Writes one GER_OPERACAO row and commits it immediately, so the operation number exists
        /// even if the caller's later transaction rolls back.
        /// </summary>
        public void GravaNovaOperacao(int Empresa, int Revenda, int Operacao, int Usuario)
        {
            try
            {
                con.IniciaTransacao();

                // The date literal is built by CNPUtils.DataPSql for whichever database
                // Conexao.BancoDados() reports. The description is always the fixed text 'Operacao
                // Financeira'.
                string sql = @"insert into GER_OPERACAO
                                          (EMPRESA, REVENDA, OPERACAO, DTA_OPERACAO, DES_OPERACAO, USUARIO)
                                   values (" + Empresa.ToString() + "," + Revenda.ToString() + "," + Operacao.ToString() + "," +
                                              CNPUtils.DataPSql(DateTime.Now, Conexao.BancoDados()) + ", 'Operacao Financeira'," + Usuario.ToString() + ")";

                con.ManipulasiData(sql);
                con.FazCommit();
            }
            catch (Exception ex)
            {
                // Only the message text is carried to the caller; the original exception type and
                // stack are replaced by a plain Exception.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Returns the next advance ('AD') title number for one company, branch and customer.
        /// coalesce turns "no titles yet" into 0+1 = 1. For example, existing titles 3 and 7 give
        /// 8.
        /// </summary>
        private int buscaProximoAdiantamento(int empresa, int revenda, int cliente)
        {
            string sqlSelect = $@"select coalesce(max(TITULO),0)+1 PRXNUMERO
                                  from FIN_TITULO
                                 where EMPRESA = {empresa}
                                   and REVENDA = {revenda}
                                   and TIPO    = 'AD'
                                   and CLIENTE = {cliente}";

            DataTable dtPrxNumero = Conexao.GetInstance().GetData(sqlSelect).Tables[0];
            // An aggregate with no GROUP BY normally yields one row, so this branch is a fallback;
            // the usual empty case is already covered by coalesce returning 1.
            if (dtPrxNumero.Rows.Count == 0)
                return 1;
            else
                return int.Parse(dtPrxNumero.Rows[0]["PRXNUMERO"].ToString());
        }

        /// <summary>
        /// Same numbering rule as buscaProximoAdiantamento but over receivable ('CR') titles. The
        /// sequence is per customer, so two customers can both hold title 1.
        /// </summary>
        private int buscaProximoTituloReceber(int empresa, int revenda, int cliente)
        {
            string sqlSelect = $@"select coalesce(max(TITULO),0)+1 PRXNUMERO
                                  from FIN_TITULO
                                 where EMPRESA = {empresa}
                                   and REVENDA = {revenda}
                                   and TIPO    = 'CR'
                                   and CLIENTE = {cliente}";

            DataTable dtPrxNumero = Conexao.GetInstance().GetData(sqlSelect).Tables[0];
            if (dtPrxNumero.Rows.Count == 0)
                return 1;
            else
                return int.Parse(dtPrxNumero.Rows[0]["PRXNUMERO"].ToString());
        }

        /// <summary>
        /// Records a plan variation as an advance title plus a balanced debit/credit ledger pair.
        /// The operation number, title number and both batch numbers are all read before the
        /// transaction starts.
        /// </summary>
        private void gravaVariacaoAdiantamento(VariacaoPlanoModel variacaoPlano)
        {
            FuncoesGerais bcx = new FuncoesGerais();
            AdiantamentoModulo adiantamentoFacade = new AdiantamentoModulo();

            AdiantamentoModel adiantamento = new AdiantamentoModel();

            // Next free OPERACAO in GER_OPERACAO for this company and branch; the same number tags
            // the title and both ledger entries so they can be traced together.
            int operacaoSeq = bcx.BuscaProximoNumero(variacaoPlano.Empresa, variacaoPlano.Revenda, "GER_OPERACAO", "OPERACAO", 1);

            // GravaNovaOperacao commits on its own, so if the transaction below fails, this
            // operation row is not rolled back with it.
            GravaNovaOperacao(variacaoPlano.Empresa, variacaoPlano.Revenda, operacaoSeq, variacaoPlano.Usuario);

            adiantamento.Empresa           = variacaoPlano.Empresa;
            adiantamento.Revenda           = variacaoPlano.Revenda;
            adiantamento.Titulo            = buscaProximoAdiantamento(variacaoPlano.Empresa, variacaoPlano.Revenda, variacaoPlano.Cliente);
            // Advances use duplicate "00" and charge type "P", whereas gravaVariacaoTituloReceber
            // uses "01".
            adiantamento.Duplicata         = "00";
            adiantamento.Cliente           = variacaoPlano.Cliente;
            adiantamento.TipoCobranca      = "P";
            adiantamento.Origem            = variacaoPlano.Origem;
            adiantamento.PagarReceber      = variacaoPlano.PagarReceber;
            adiantamento.PlanoProposta     = variacaoPlano.PlanoContrato;
            adiantamento.Historico         = variacaoPlano.HistoricoComplementar;
            adiantamento.Usuario           = variacaoPlano.Usuario;
            adiantamento.ValorTitulo       = variacaoPlano.ValorLancamento;
            adiantamento.Departamento      = variacaoPlano.Departamento;
            adiantamento.DataContabil      = variacaoPlano.DataLancamento;
            adiantamento.DataEmissao       = variacaoPlano.DataLancamento;
            adiantamento.DataVencimento    = variacaoPlano.DataVencimento;

            // Both batch numbers come from the same lookup with the same arguments, before either
            // entry exists; the debit entry uses the first and the credit entry the second.
            int loteContabil1 = integracaoContabil.BuscaProximoLancamento(variacaoPlano.Empresa, variacaoPlano.Revenda, variacaoPlano.DataLancamento);
            int loteContabil2 = integracaoContabil.BuscaProximoLancamento(variacaoPlano.Empresa, variacaoPlano.Revenda, variacaoPlano.DataLancamento);

            // Everything from here to the commit is one unit: the advance insert and both ledger
            // entries succeed or are rolled back together.
            con.IniciaTransacao();

            try
            {

                adiantamentoFacade.IncluiAdiantamento(adiantamento, operacaoSeq);

                // Builds the period key as four-digit year followed by two-digit month, so month 3
                // becomes "03" and the key is always six characters.
                string anoMes = adiantamento.DataEmissao.ToString("yyyy") + adiantamento.DataEmissao.ToString("MM");

                int centroCusto = integracaoContabil.PegaCentroCusto(adiantamento.Empresa, adiantamento.Revenda, adiantamento.Departamento);

                // Debit side: posts ValorTitulo to ContaDebito on the emission day. The 0 in the
                // fifth argument means this entry refers to no other batch.
                integracaoContabil.IncluiLancamentoContabil(adiantamento.Empresa, adiantamento.Revenda, anoMes, loteContabil1, 0,
                                                            variacaoPlano.ContaDebito, adiantamento.DataEmissao.Day, adiantamento.Revenda,
                                                            "D", operacaoSeq, adiantamento.ValorTitulo, adiantamento.Historico,
                                                            adiantamento.Titulo, centroCusto, adiantamento.Revenda, false, adiantamento.Cliente, variacaoPlano.Usuario, variacaoPlano.HistoricoPadrao);

                // Credit side: same amount, operation, title and cost centre on ContaCredito. It
                // passes loteContabil1 in the fifth argument to tie it to the debit entry above.
                integracaoContabil.IncluiLancamentoContabil(adiantamento.Empresa, adiantamento.Revenda, anoMes, loteContabil2, loteContabil1,
                                                            variacaoPlano.ContaCredito, adiantamento.DataEmissao.Day, adiantamento.Revenda,
                                                            "C", operacaoSeq, adiantamento.ValorTitulo, adiantamento.Historico,
                                                            adiantamento.Titulo, centroCusto, adiantamento.Revenda, false, adiantamento.Cliente, variacaoPlano.Usuario, variacaoPlano.HistoricoPadrao);

                con.FazCommit();

            }
            catch (Exception ex)
            {
                // Rolls back the title and any ledger entry already written; the GER_OPERACAO row
                // committed earlier stays.
                con.FazRollback();
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Mirror of gravaVariacaoAdiantamento that creates a receivable ('CR'-numbered) title
        /// instead of an advance. It uses the same operation, batch and ledger steps, but sets no
        /// PagarReceber on the model.
        /// </summary>
        private void gravaVariacaoTituloReceber(VariacaoPlanoModel variacaoPlano)
        {
            FuncoesGerais bcx = new FuncoesGerais();
            TituloReceberModulo tituloReceberFacade = new TituloReceberModulo();

            TituloReceberModel tituloReceber = new TituloReceberModel();

            int operacaoSeq = bcx.BuscaProximoNumero(variacaoPlano.Empresa, variacaoPlano.Revenda, "GER_OPERACAO", "OPERACAO", 1);

            GravaNovaOperacao(variacaoPlano.Empresa, variacaoPlano.Revenda, operacaoSeq, variacaoPlano.Usuario);

            tituloReceber.Empresa = variacaoPlano.Empresa;
            tituloReceber.Revenda = variacaoPlano.Revenda;
            tituloReceber.Titulo = buscaProximoTituloReceber(variacaoPlano.Empresa, variacaoPlano.Revenda, variacaoPlano.Cliente);
            // Receivable titles created here always carry duplicate "01" and charge type "P".
            tituloReceber.Duplicata = "01";
            tituloReceber.Cliente = variacaoPlano.Cliente;
            tituloReceber.TipoCobranca = "P";
            tituloReceber.Origem = variacaoPlano.Origem;
            tituloReceber.PlanoProposta = variacaoPlano.PlanoContrato;
            tituloReceber.Historico = variacaoPlano.HistoricoComplementar;
            tituloReceber.Usuario = variacaoPlano.Usuario;
            tituloReceber.ValorTitulo = variacaoPlano.ValorLancamento;
            tituloReceber.Departamento = variacaoPlano.Departamento;
            tituloReceber.DataContabil = variacaoPlano.DataLancamento;
            tituloReceber.DataEmissao = variacaoPlano.DataLancamento;
            tituloReceber.DataVencimento = variacaoPlano.DataVencimento;

            int loteContabil1 = integracaoContabil.BuscaProximoLancamento(variacaoPlano.Empresa, variacaoPlano.Revenda, variacaoPlano.DataLancamento);
            int loteContabil2 = integracaoContabil.BuscaProximoLancamento(variacaoPlano.Empresa, variacaoPlano.Revenda, variacaoPlano.DataLancamento);

            con.IniciaTransacao();

            try
            {
                tituloReceberFacade.IncluiTituloReceber(tituloReceber, operacaoSeq);

                string anoMes = tituloReceber.DataEmissao.ToString("yyyy") + tituloReceber.DataEmissao.ToString("MM");

                int centroCusto = integracaoContabil.PegaCentroCusto(tituloReceber.Empresa, tituloReceber.Revenda, tituloReceber.Departamento);

                integracaoContabil.IncluiLancamentoContabil(tituloReceber.Empresa, tituloReceber.Revenda, anoMes, loteContabil1, 0,
                                                            variacaoPlano.ContaDebito, tituloReceber.DataEmissao.Day, tituloReceber.Revenda,
                                                            "D", operacaoSeq, tituloReceber.ValorTitulo, tituloReceber.Historico,
                                                            tituloReceber.Titulo, centroCusto, tituloReceber.Revenda, false, tituloReceber.Cliente, variacaoPlano.Usuario, variacaoPlano.HistoricoPadrao);

                integracaoContabil.IncluiLancamentoContabil(tituloReceber.Empresa, tituloReceber.Revenda, anoMes, loteContabil2, loteContabil1,
                                                                variacaoPlano.ContaCredito, tituloReceber.DataEmissao.Day, tituloReceber.Revenda,
                                                                "C", operacaoSeq, tituloReceber.ValorTitulo, tituloReceber.Historico,
                                                                tituloReceber.Titulo, centroCusto, tituloReceber.Revenda, false, tituloReceber.Cliente, variacaoPlano.Usuario, variacaoPlano.HistoricoPadrao);
                con.FazCommit();
            }
            catch (Exception ex)
            {
                con.FazRollback();
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Entry point for posting a plan variation; the caller's Faturado flag alone decides which
        /// kind of title is created.
        /// </summary>
        public void GravaVariacaoPlano(VariacaoPlanoModel variacaoPlano)
        {
            // Only the exact string "S" goes to the receivable path. Any other value, including
            // null or lowercase "s", creates an advance.
            if (variacaoPlano.Faturado == "S")
                gravaVariacaoTituloReceber(variacaoPlano);
            else
                gravaVariacaoAdiantamento(variacaoPlano);
        }

        /// <summary>
        /// Returns one amount for a customer and title type (tipo), shaped by situacao (status and
        /// due-date window) and linha (payable/receivable side and charge type). Most situations
        /// give open balance = title total − payments − returns. "PG" and "LP" give the paid amount
        /// instead. "CX" and the tipo "CH" with situacao "VD" pair use their own shortcut queries.
        /// </summary>
        public double PegaValor(int cliente, int linha, string tipo, string situacao, string filtroRevenda, DateTime? dataProcessamento = null)
        {
            double valor = 0;
            double? auxiliar;
            string sqlTituloExiste;
            string filtro;
            string filtroMatriz = "";

            // With no date given, the cut-off is today; the time part is always dropped so
            // due-date comparisons work on whole days.
            if (dataProcessamento == null)
                dataProcessamento = DateTime.Now;

            dataProcessamento = dataProcessamento.Value.Date;

            // filtroMatriz restricts queries aliased as TI to the requested company/branch list;
            // it stays empty when no filter is given.
            if (!string.IsNullOrEmpty(filtroRevenda))
                filtroMatriz = " and (" + CNPUtils.SQLEmpresaRevendaCNPUtils(filtroRevenda, "TI.empresa", "TI.revenda", 2, false) + ") ";

            // Cash ('CX') path: nets receipts (R, positive) against payments (P, negative) in a
            // single query and skips every later step.
            if (tipo == "CX")
            {
                // The company/branch filter is appended after the TIPO condition, unprefixed,
                // because this query uses no table alias.
                sqlTituloExiste = @"SELECT 
                            sum(case when PAGAR_RECEBER = 'R' then VAL_TITULO else VAL_TITULO*-1 end) VALOR 
                       FROM FIN_TITULO 
                       WHERE CLIENTE = :cliente
                        AND TIPO = :tipo ";
                if (!string.IsNullOrEmpty(filtroRevenda))
                    sqlTituloExiste += " and (" + CNPUtils.SQLEmpresaRevendaCNPUtils(filtroRevenda, "empresa", "revenda", 2, false) + ")";
                else
                    filtroMatriz = filtroMatriz.Replace("TI.", "");

                // Counts only fully paid ('PT') cash titles due on or before the cut-off that have
                // no matching row in FIN_TITULO_PAGAMENTO for the same company, paying branch and
                // operation.
                sqlTituloExiste += @" AND STATUS = 'PT'
                       AND DTA_VENCIMENTO <= :dataProcessamento   
                        AND NOT EXISTS 
                        (SELECT P.TITULO
                           FROM FIN_TITULO_PAGAMENTO P
                          WHERE P.EMPRESA = FIN_TITULO.EMPRESA
                            AND P.REVENDA_PAGAMENTO = FIN_TITULO.REVENDA
                            AND P.OPERACAO = FIN_TITULO.OPERACAO 
                            AND FIN_TITULO.TIPO = 'CX') ";

                // An empty match sums to NULL, which GetValueOrDefault turns into 0.
                valor = DbContext.ExecuteScalar<double?>(sqlTituloExiste, new { cliente = cliente, tipo = tipo, dataProcessamento = dataProcessamento }).GetValueOrDefault(0);
            }
            else
            {
                // Returned-cheque overdue case: sums every cheque title of the customer under the
                // branch filter, with no status or due-date condition.
                if (tipo == "CH" && situacao == "VD")
                {
                    sqlTituloExiste = $@"SELECT SUM(VAL_TITULO) VALOR
                                         FROM FIN_TITULO TI 
                                         WHERE CLIENTE = :cliente
                                           AND TIPO = :tipo { filtroMatriz } ";

                    auxiliar = DbContext.ExecuteScalar<double?>(sqlTituloExiste, new { cliente = cliente, tipo = tipo });

                    // A non-null sum is returned at once, skipping the status, payment and return
                    // steps. Only when no cheque title matches does the general path below run.
                    if (auxiliar != null)
                        return auxiliar.Value;
                }

                // Maps situacao to a status and due-date clause. AD/VD split 'CD' titles into not
                // yet due and overdue at the cut-off, and AV/VE do the same for 'EM' and 'PP'. LP
                // selects 'LP', PG selects 'PT' and 'PP'. Any other code, such as "PD", falls to
                // 'PT' only.
                switch (situacao)
                {
                    case "AD":
                        filtro = " AND STATUS IN ('CD') AND DTA_VENCIMENTO >= :dataProcessamento ";
                        break;
                    case "VD":
                        filtro = " AND STATUS IN ('CD') AND DTA_VENCIMENTO < :dataProcessamento ";
                        break;
                    case "AV":
                        filtro = " AND STATUS IN ('EM','PP') AND DTA_VENCIMENTO >= :dataProcessamento ";
                        break;
                    case "VE":
                        filtro = " AND STATUS IN ('EM','PP') AND DTA_VENCIMENTO < :dataProcessamento ";
                        break;
                    case "LP":
                        filtro = " AND STATUS IN ('LP') ";
                        break;
                    case "PG":
                        filtro = " AND STATUS IN ('PT','PP') ";
                        break;
                    default:
                        filtro = " AND STATUS IN ('PT') ";
                        break;
                }
                // "PG" skips the title total, so valor stays 0 and is later replaced by the
                // payment sum.
                if (situacao != "PG")
                {
                    sqlTituloExiste = @"SELECT sum(VAL_TITULO) VALOR 
                             FROM FIN_TITULO 
                              WHERE CLIENTE = :cliente
                              AND TIPO = :tipo ";

                    if (!string.IsNullOrEmpty(filtroRevenda))
                        sqlTituloExiste += " and (" + CNPUtils.SQLEmpresaRevendaCNPUtils(filtroRevenda, "empresa", "revenda", 2, false) + ")";
                    else
                        filtroMatriz = filtroMatriz.Replace("TI.", "");

                    // Rows 1, 2 and 4–9 filter by side. Row 3 is the advance charged as type 'O'
                    // (cheque/card) and is handled in the else branch.
                    if (linha != 3)
                    {
                        // Payable side ('P') applies to advances on row 2 and to any type
                        // containing "CP"; everything else, including advances on row 1, is
                        // receivable.
                        if ((tipo.IndexOf("AD") > -1 && linha == 2) || tipo.IndexOf("CP") > -1)
                            sqlTituloExiste += " AND PAGAR_RECEBER = 'P' " + filtro;
                        else
                            sqlTituloExiste += " AND PAGAR_RECEBER = 'R' " + filtro;
                        if (tipo == "AD")
                            sqlTituloExiste += " AND TIPO_COBRANCA <> 'O' ";
                    }
                    else
                    {
                        // On row 3 only an 'AD' type gets conditions. Any other type there gets
                        // neither a side nor the status clause.
                        if (tipo == "AD")
                            sqlTituloExiste += " AND TIPO_COBRANCA = 'O' " + filtro;
                    }
                    valor = DbContext.ExecuteScalar<double?>(sqlTituloExiste, new { cliente = cliente, tipo = tipo, dataProcessamento = dataProcessamento }).GetValueOrDefault(0);
                }

                // For cheques, the payment amount is net of cheque returns. Payments and
                // FIN_DEVOLUCAO_CHEQUE are each summed per title before joining, so several
                // returns do not multiply the payment rows.
                if (tipo == "CH")
                    sqlTituloExiste = @"SELECT SUM(COALESCE(TP.VAL_PAGAMENTO,0) - COALESCE(DC.VAL_DEVOLUCAO,0)) VALOR 
                            FROM FIN_TITULO TI 
                           INNER JOIN (SELECT EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO, SUM(VAL_PAGAMENTO) VAL_PAGAMENTO 
                                         FROM FIN_TITULO_PAGAMENTO 
                  		              GROUP BY EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO) TP 
                             ON (TP.EMPRESA = TI.EMPRESA 
                             AND TP.REVENDA = TI.REVENDA 
                             AND TP.TITULO = TI.TITULO 
                             AND TP.CLIENTE = TI.CLIENTE 
                             AND TP.TIPO = TI.TIPO 
                             AND TP.DUPLICATA = TI.DUPLICATA)
                           LEFT OUTER JOIN (SELECT EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO, SUM(VAL_DEVOLUCAO) VAL_DEVOLUCAO 
                                              FROM FIN_DEVOLUCAO_CHEQUE 
                  			               GROUP BY EMPRESA, REVENDA, TITULO, DUPLICATA, CLIENTE, TIPO) DC 
                             ON (DC.EMPRESA = TI.EMPRESA 
                             AND DC.REVENDA = TI.REVENDA 
                             AND DC.TITULO = TI.TITULO 
                             AND DC.CLIENTE = TI.CLIENTE 
                             AND DC.TIPO = TI.TIPO 
                             AND DC.DUPLICATA = TI.DUPLICATA)";
                else
                    sqlTituloExiste = "SELECT sum(VAL_PAGAMENTO) VALOR FROM FIN_TITULO_PAGAMENTO TP, FIN_TITULO TI ";

                // Shared join and filter text for both payment queries; the TI-prefixed
                // filtroMatriz is used here because both queries alias the title table as TI.
                sqlTituloExiste = sqlTituloExiste + @" WHERE TP.EMPRESA = TI.EMPRESA 
                           AND TP.REVENDA = TI.REVENDA 
                           AND TP.TITULO = TI.TITULO 
                           AND TP.CLIENTE = TI.CLIENTE 
                           AND TP.TIPO = TI.TIPO 
                           AND TP.DUPLICATA = TI.DUPLICATA
                           " + filtroMatriz + @"
                           AND TI.CLIENTE = :cliente
                           AND TI.TIPO = :tipo ";

                // Same side, charge-type and status rules as the title total, repeated with
                // TI-prefixed columns so payments are counted over the same set of titles.
                if (linha != 3)
                {
                    if ((tipo.IndexOf("AD") > -1 && linha == 2) || tipo.IndexOf("CP") > -1)
                        sqlTituloExiste += " AND TI.PAGAR_RECEBER = 'P' " + filtro;
                    else
                        sqlTituloExiste += " AND TI.PAGAR_RECEBER = 'R' " + filtro;
                    if (tipo == "AD")
                        sqlTituloExiste += " AND TI.TIPO_COBRANCA <> 'O' ";
                }
                else
                {
                    if (tipo == "AD")
                        sqlTituloExiste += " AND TI.TIPO_COBRANCA = 'O' " + filtro;
                }

                // A NULL result (no payments) leaves valor unchanged.
                auxiliar = DbContext.ExecuteScalar<double?>(sqlTituloExiste, new { cliente = cliente, tipo = tipo, dataProcessamento = dataProcessamento });

                if (auxiliar != null)
                {
                    // For "PG" and "LP" the payment sum is the answer. LP first held the LP title
                    // total, which is replaced here only when payments exist. For other
                    // situations, payments are subtracted from the title total, e.g. 1000 − 300 =
                    // 700.
                    if (situacao == "PG" || situacao == "LP")
                        valor = auxiliar.Value;
                    else
                        valor = valor - auxiliar.Value;
                }

                // Returns are deducted only from open-balance situations. Continuing the example,
                // 50 returned leaves 1000 − 300 − 50 = 650.
                if (situacao != "PG" && situacao != "LP")
                {

                    // Sums FIN_DEVOLUCAO rows joined to their titles; the type is matched on the
                    // return row (DE.TIPO).
                    sqlTituloExiste = @"SELECT sum(VAL_DEVOLUCAO)  VALOR 
                    FROM FIN_DEVOLUCAO DE, FIN_TITULO TI 
                    WHERE DE.EMPRESA = TI.EMPRESA 
                     AND DE.REVENDA = TI.REVENDA 
                     AND DE.TITULO = TI.TITULO 
                     AND DE.CLIENTE = TI.CLIENTE 
                     AND DE.TIPO = TI.TIPO 
                     AND DE.DUPLICATA = TI.DUPLICATA
                    " + filtroMatriz + @"
                     AND TI.CLIENTE = :cliente
                     AND DE.TIPO = :tipo ";

                    if (linha != 3)
                    {
                        if ((tipo.IndexOf("AD") > -1 && linha == 2) || tipo.IndexOf("CP") > -1)
                            sqlTituloExiste += " AND TI.PAGAR_RECEBER = 'P' " + filtro;
                        else
                            sqlTituloExiste += " AND TI.PAGAR_RECEBER = 'R' " + filtro;
                        if (tipo == "AD")
                            sqlTituloExiste += " AND TI.TIPO_COBRANCA <> 'O' ";
                    }
                    else
                    {
                        if (tipo == "AD")
                            sqlTituloExiste += " AND TI.TIPO_COBRANCA = 'O' " + filtro;
                    }

                    auxiliar = DbContext.ExecuteScalar<double?>(sqlTituloExiste, new { cliente = cliente, tipo = tipo, dataProcessamento = dataProcessamento });
                    if (auxiliar != null)
                    {
                        valor = valor - auxiliar.Value;
                    }
                }
            }

            // The result can be negative when payments and returns exceed the title total, or, for
            // "CX", when payments outweigh receipts.
            return valor;
        }

        /// <summary>
        /// Builds the customer's financial summary grid: a credit-situation message plus ten rows,
        /// nine payment kinds and a totals row. When mostra is false, PegaValor is never called, so
        /// every amount stays 0 but the rows and the situation message are still produced.
        /// </summary>
        public ReturnMostraMovFinanceira MostraMovFinanceira(ConsultaHistoricoClienteRequest model, bool mostra = true)
        {
            int situacao;
            double valorPago, valorTotAVencer, valorTotVencido, valorTotPago, valorTotLP;
            FuncoesGerais funcoesGerais = new FuncoesGerais();

            // Function 160 guards the whole screen; without it a BeltaroException with code 412 is
            // thrown before any query runs.
            if (!funcoesGerais.PermissaoFuncao(model.Usuario, 160))
            {
                throw new BeltaroException(string.Format("Usuário não possui permissão para esta função.\r\n" +
                                                      "Função [{0}].", "160"), null, 412);

            }

            ReturnMostraMovFinanceira retorno = new ReturnMostraMovFinanceira();
            retorno.Tipos = new List<TiposPagamento>();

            DateTime dataProcessamento = DateTime.Now;

            // Credit situation is evaluated with a purchase value of 0 at the current moment. Only
            // codes 3–8 have a message; any other code leaves SituacaoFinanceira empty.
            situacao = FuncoesGerais.VerificaCreditoClienteA(model.Empresa, model.Revenda, 0, 0, 0, model.Cliente, 1, "", dataProcessamento);

            switch (situacao)
            {
                case 3: retorno.SituacaoFinanceira = "VALOR DA COMPRA SUPERIOR AO LIMITE DE CREDITO DO CLIENTE"; break;
                case 4: retorno.SituacaoFinanceira = "DUPLICATAS EM ATRASO ATÉ 10 DIAS"; break;
                case 5: retorno.SituacaoFinanceira = "DUPLICATAS EM ATRASO ATÉ 20 DIAS"; break;
                case 6: retorno.SituacaoFinanceira = "DUPLICATAS EM ATRASO ATÉ 30 DIAS"; break;
                case 7: retorno.SituacaoFinanceira = "DUPLICATAS EM ATRASO A MAIS DE 30 DIAS"; break;
                case 8: retorno.SituacaoFinanceira = "CHEQUE DEVOLVIDO"; break;
                default: retorno.SituacaoFinanceira = ""; break;
            }

            // The totals add rows labelled (+) and subtract rows labelled (−), column by column.
            TiposPagamento tiposPagamento;
            valorTotAVencer = 0;
            valorTotVencido = 0;
            valorTotPago = 0;
            valorTotLP = 0;

            // valorPago is reused for every cell. With mostra false it is never reassigned, which
            // is why every cell then reads 0.
            valorPago = 0;

            tiposPagamento = new TiposPagamento();
            tiposPagamento.Nome = "(+) Adiantamento";
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 1, "AD", "AV", model.EmpresaRevenda);
                valorTotAVencer += valorPago;
            }
            tiposPagamento.ValorAVencer = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 1, "AD", "VE", model.EmpresaRevenda);
                valorTotVencido += valorPago;
            }
            tiposPagamento.ValorVencido = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 1, "AD", "PG", model.EmpresaRevenda);
                valorTotPago += valorPago;
            }
            tiposPagamento.ValorPago = valorPago;
            retorno.Tipos.Add(tiposPagamento);


            // Row 2 asks PegaValor for the payable side of advances and subtracts it from the
            // totals.
            tiposPagamento = new TiposPagamento();
            tiposPagamento.Nome = "(-) Adiantamento";
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 2, "AD", "AV", model.EmpresaRevenda);
                valorTotAVencer -= valorPago;
            }
            tiposPagamento.ValorAVencer = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 2, "AD", "VE", model.EmpresaRevenda);
                valorTotVencido -= valorPago;
            }
            tiposPagamento.ValorVencido = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 2, "AD", "PG", model.EmpresaRevenda);
                valorTotPago -= valorPago;
            }
            tiposPagamento.ValorPago = valorPago;
            retorno.Tipos.Add(tiposPagamento);

            // Row 3 (advances charged as 'O') is shown but never added to or subtracted from any
            // total.
            tiposPagamento = new TiposPagamento();
            tiposPagamento.Nome = "(-) Adiantamento Cheque/Cartão";
            if (mostra)
                valorPago = PegaValor(model.Cliente, 3, "AD", "AV", model.EmpresaRevenda);
            tiposPagamento.ValorAVencer = valorPago;
            if (mostra)
                valorPago = PegaValor(model.Cliente, 3, "AD", "VE", model.EmpresaRevenda);
            tiposPagamento.ValorVencido = valorPago;
            if (mostra)
                valorPago = PegaValor(model.Cliente, 3, "AD", "PG", model.EmpresaRevenda);
            tiposPagamento.ValorPago = valorPago;
            retorno.Tipos.Add(tiposPagamento);

            // Card, pre-dated cheque, returned cheque, receivable and cash rows add to the totals;
            // only the payables row subtracts.
            tiposPagamento = new TiposPagamento();
            tiposPagamento.Nome = "(+) Cartão Crédito";
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 4, "CT", "AV", model.EmpresaRevenda);
                valorTotAVencer += valorPago;
            }
            tiposPagamento.ValorAVencer = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 4, "CT", "VE", model.EmpresaRevenda);
                valorTotVencido += valorPago;
            }
            tiposPagamento.ValorVencido = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 4, "CT", "PG", model.EmpresaRevenda);
                valorTotPago += valorPago;
            }
            tiposPagamento.ValorPago = valorPago;
            retorno.Tipos.Add(tiposPagamento);

            // Pre-dated cheques are the first row with an LP column, filled by a fourth PegaValor
            // call that also feeds valorTotLP.
            tiposPagamento = new TiposPagamento();
            tiposPagamento.Nome = "(+) Cheque Pré";
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 5, "CH", "AV", model.EmpresaRevenda);
                valorTotAVencer += valorPago;
            }
            tiposPagamento.ValorAVencer = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 5, "CH", "VE", model.EmpresaRevenda);
                valorTotVencido += valorPago;
            }
            tiposPagamento.ValorVencido = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 5, "CH", "PG", model.EmpresaRevenda);
                valorTotPago += valorPago;
            }
            tiposPagamento.ValorPago = valorPago;

            // ValorLP is only set here and on the receivables row; the other rows keep whatever
            // default TiposPagamento gives it.
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 5, "CH", "LP", model.EmpresaRevenda);
                valorTotLP += valorPago;
            }

            tiposPagamento.ValorLP = valorPago;
            retorno.Tipos.Add(tiposPagamento);

            // Returned cheques use their own situation codes: "AD" for not yet due, "VD" for
            // overdue and "PD" for paid.
            tiposPagamento = new TiposPagamento();
            tiposPagamento.Nome = "(+) Cheque Pré Devolvidos";
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 6, "CH", "AD", model.EmpresaRevenda);
                valorTotAVencer += valorPago;
            }
            tiposPagamento.ValorAVencer = valorPago;
            if (mostra)
            {
                // "VD" with "CH" triggers PegaValor's shortcut, which returns the sum of all the
                // customer's cheque titles when any exist.
                valorPago = PegaValor(model.Cliente, 6, "CH", "VD", model.EmpresaRevenda);
                valorTotVencido += valorPago;
            }
            tiposPagamento.ValorVencido = valorPago;
            if (mostra)
            {
                // "PD" has no case in PegaValor's switch, so it is treated as fully paid ('PT')
                // titles, then payments replace and returns reduce the total.
                valorPago = PegaValor(model.Cliente, 6, "CH", "PD", model.EmpresaRevenda);
                valorTotPago += valorPago;
            }
            tiposPagamento.ValorPago = valorPago;
            retorno.Tipos.Add(tiposPagamento);

            tiposPagamento = new TiposPagamento();
            tiposPagamento.Nome = "(+) Contas a Receber";
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 7, "CR", "AV", model.EmpresaRevenda);
                valorTotAVencer += valorPago;
            }
            tiposPagamento.ValorAVencer = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 7, "CR", "VE", model.EmpresaRevenda);
                valorTotVencido += valorPago;
            }
            tiposPagamento.ValorVencido = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 7, "CR", "PG", model.EmpresaRevenda);
                valorTotPago += valorPago;
            }
            tiposPagamento.ValorPago = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 7, "CR", "LP", model.EmpresaRevenda);
                valorTotLP += valorPago;
            }
            tiposPagamento.ValorLP = valorPago;
            retorno.Tipos.Add(tiposPagamento);

            // Payables subtract in all three columns and have no LP value.
            tiposPagamento = new TiposPagamento();
            tiposPagamento.Nome = "(-) Contas a Pagar";
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 8, "CP", "AV", model.EmpresaRevenda);
                valorTotAVencer -= valorPago;
            }
            tiposPagamento.ValorAVencer = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 8, "CP", "VE", model.EmpresaRevenda);
                valorTotVencido -= valorPago;
            }
            tiposPagamento.ValorVencido = valorPago;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 8, "CP", "PG", model.EmpresaRevenda);
                valorTotPago -= valorPago;
            }
            tiposPagamento.ValorPago = valorPago;
            retorno.Tipos.Add(tiposPagamento);

            // Cash has no due dates, so only the paid column is filled, with PegaValor's net
            // receipts minus payments.
            tiposPagamento = new TiposPagamento();
            tiposPagamento.Nome = "(+) Caixa";
            tiposPagamento.ValorAVencer = 0;
            tiposPagamento.ValorVencido = 0;
            if (mostra)
            {
                valorPago = PegaValor(model.Cliente, 9, "CX", "PG", model.EmpresaRevenda);
                valorTotPago += valorPago;
            }
            tiposPagamento.ValorPago = valorPago;
            retorno.Tipos.Add(tiposPagamento);


            // The totals row carries the running sums; its LP total holds only the cheque and
            // receivable LP values.
            tiposPagamento = new TiposPagamento();
            tiposPagamento.Nome = "(=) Totais";
            tiposPagamento.ValorAVencer = valorTotAVencer;
            tiposPagamento.ValorVencido = valorTotVencido;
            tiposPagamento.ValorPago = valorTotPago;
            tiposPagamento.ValorLP = valorTotLP;
            retorno.Tipos.Add(tiposPagamento);


            // Numbers the rows 1 through 10 by their position in the list, in the order they were
            // added.
            foreach (TiposPagamento tipo in retorno.Tipos)
                tipo.Linha = retorno.Tipos.IndexOf(tipo) + 1;

            return retorno;
        }
    }
}
