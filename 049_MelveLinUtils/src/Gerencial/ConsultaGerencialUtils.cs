/*
 * Builds SQL fragments and computes vehicle profit figures. MontaSqlLucroBruto and
 * MontaSqlVendaInterna return LEFT OUTER JOIN clauses that the calling query appends after tables
 * aliased PRO and VEI. PreparaIn turns free text into the quoted list those clauses can splice
 * into their IN filters. CalculaLucroVeiculo subtracts signed sums of a vehicle's costing lines
 * from the sale values it is given, and PegaBrirazoRevenda consumes a comma list of
 * empresa.revenda pairs, one pair per call.
 */
using MelveLin.Utils.CNPComponentes;
using System;
using System.Data;
using System.Linq;

namespace MelveLin.Utils.Gerencial
{
    public class ConsultaGerencialUtils
    {

        /// <summary>
        /// Returns one join to a subquery that sums VEI_RETORNO.VAL_RETORNO per EMPRESA, REVENDA
        /// and CONTATO over proposals matched on their final negotiation. sSql stays empty, so the
        /// result is only the join text.
        /// </summary>
        public static string MontaSqlLucroBruto(string pTipo, string pTipoRetorno)
        {
            string sSql = "";
            string sTable = "";

            string vLCB = "";


            // The alias carries pTipo, so calls with different pTipo values yield distinct
            // aliases: "V" gives LCBV.
            vLCB = "LCB" + pTipo;
            sTable = " left outer join " +
            "            (select PRO2.EMPRESA, PRO2.REVENDA, PRO2.CONTATO, " +
            "                   SUM(RET2.VAL_RETORNO) VALOR " +
            "              from VEI_PROPOSTA PRO2 " +
            "                  inner join (select EMPRESA, REVENDA, PROPOSTA, " +
            "                                    NEGOCIACAO, TIPO_RETORNO, VAL_RETORNO " +
            "                               from VEI_RETORNO) RET2 " +
            "                         on (PRO2.EMPRESA          = RET2.EMPRESA " +
            "                             and PRO2.REVENDA          = RET2.REVENDA " +
            "                             and PRO2.PROPOSTA         = RET2.PROPOSTA ";
            // Any pTipo other than "C" also restricts TIPO_RETORNO to pTipoRetorno, which is
            // inserted verbatim and must already be a valid IN list such as PreparaIn's output.
            // With "C", every return type is summed.
            if (pTipo != "C")
            {
                // Both branches end with the parenthesis that closes the inner ON clause, so the
                // fragment only balances if each branch keeps it.
                sTable = sTable +
            "                                 and PRO2.NEGOCIACAO_FINAL = RET2.NEGOCIACAO " +
            "                                 and RET2.TIPO_RETORNO in (" + pTipoRetorno + ")) ";

            }
            else
            {
                sTable = sTable +
            "                                 and PRO2.NEGOCIACAO_FINAL = RET2.NEGOCIACAO) ";
            }

            sTable = sTable +
            "              group by PRO2.EMPRESA, PRO2.REVENDA, PRO2.CONTATO) " + vLCB;

            // The outer query must expose alias PRO with EMPRESA, REVENDA and CONTATO.
            sTable = sTable +
            "    on (" + vLCB + ".EMPRESA = PRO.EMPRESA " +
            "       and " + vLCB + ".REVENDA = PRO.REVENDA " +
            "       and " + vLCB + ".CONTATO = PRO.CONTATO) ";

            return sSql + sTable;
        }

        /// <summary>
        /// Returns two joins, aliased VIN+pTipo+"1" and VIN+pTipo+"2", that sum item totals minus
        /// discount plus freight per EMPRESA and CHASSI. Each reaches the chassis through
        /// OFI_ATENDIMENTO by CONTATO. COALESCE turns a missing discount or freight into 0, so a
        /// null there does not null the sum. The outer query must expose alias VEI with EMPRESA and
        /// CHASSI.
        /// </summary>
        public static string MontaSqlVendaInterna(string pTipo, string pTranInterna, DateTime edtDataIniDate, DateTime edtDataFimDate, string BancoDados)
        {
            string sSql = "";
            string sTable = "";

            string vVIN = "";

            vVIN = "VIN" + pTipo + "1";
            // First join: invoices with STATUS 'F' whose transaction type has TIPO 'S'.
            sTable = " left outer join " +
            "            (select ATE1.CHASSI, ATE1.EMPRESA, " +
            "                    SUM(FMI1.VAL_TOTAL_REAL_ITEM - " +
            "                    COALESCE(FMI1.VAL_DESCONTO, 0) + " +
            "                    COALESCE(FMI1.VAL_FRETE, 0)) VALOR " +
            "               from FAT_MOVIMENTO_CAPA FMC1, " +
            "                    FAT_MOVIMENTO_ITEM FMI1, " +
            "                    OFI_ATENDIMENTO    ATE1, " +
            "                    FAT_TIPO_TRANSACAO FTT1 " +
            "              where FMC1.EMPRESA            = FMI1.EMPRESA " +
            "                and FMC1.REVENDA            = FMI1.REVENDA " +
            "                and FMC1.NUMERO_NOTA_FISCAL = FMI1.NUMERO_NOTA_FISCAL " +
            "                and FMC1.SERIE_NOTA_FISCAL  = FMI1.SERIE_NOTA_FISCAL " +
            "                and FMC1.TIPO_TRANSACAO     = FMI1.TIPO_TRANSACAO " +
            "                and FMC1.CONTADOR           = FMI1.CONTADOR " +
            "                and FMC1.STATUS             = 'F' " +
            "                and FMC1.EMPRESA            = ATE1.EMPRESA " +
            "                and FMC1.REVENDA            = ATE1.REVENDA " +
            "                and FMC1.CONTATO            = ATE1.CONTATO " +
            "                and FMC1.TIPO_TRANSACAO     = FTT1.TIPO_TRANSACAO " +
            "                and FTT1.TIPO               = 'S' ";

            // pTipo "I" uses the given range, and any other value shifts both bounds one month
            // back. AddMonths clamps the day to the shorter month, so an end on the 31st becomes
            // the 30th when the prior month has 30 days. BETWEEN includes both bounds.
            if (pTipo == "I")
            {
                sTable = sTable +

            "                and FMC1.DTA_ENTRADA_SAIDA BETWEEN " + CNPUtils.DataPSql(edtDataIniDate, BancoDados) +
            "                and                                " + CNPUtils.DataPSql(edtDataFimDate, BancoDados);
            }
            else
            {
                sTable = sTable +

                "                and FMC1.DTA_ENTRADA_SAIDA BETWEEN " + CNPUtils.DataPSql(edtDataIniDate.AddMonths(-1), BancoDados) +
                "                and                                " + CNPUtils.DataPSql(edtDataFimDate.AddMonths(-1), BancoDados);
            }
            // pTranInterna goes in verbatim as the IN list, and only for the first join.
            sTable = sTable +

            "                and FTT1.TIPO_TRANSACAO    in (" + pTranInterna + ") " +
            "              group by ATE1.EMPRESA, ATE1.CHASSI) " + vVIN +
            "    on (" + vVIN + ".EMPRESA            = VEI.EMPRESA " +
            "     and " + vVIN + ".CHASSI             = VEI.CHASSI) ";

            vVIN = "VIN" + pTipo + "2";
            // Second join: invoiced entries with TIPO 'E' and SUBTIPO_TRANSACAO 'D' whose original
            // operation must exist through the FMCORI self-join. It has no pTranInterna filter.
            sTable = sTable +

                " left outer join " +
                "            (select ATE1.CHASSI, ATE1.EMPRESA, " +
                "                    SUM(FMI1.VAL_TOTAL_REAL_ITEM - " +
                "                    COALESCE(FMI1.VAL_DESCONTO, 0) + " +
                "                    COALESCE(FMI1.VAL_FRETE, 0)) VALOR " +
                "               from FAT_MOVIMENTO_ITEM FMI1, " +
                "                    FAT_MOVIMENTO_CAPA FMC1, " +
                "                    FAT_MOVIMENTO_CAPA FMCORI, " +
                "                    OFI_ATENDIMENTO    ATE1, " +
                "                    FAT_TIPO_TRANSACAO TT " +
                "              where FMC1.EMPRESA               = FMI1.EMPRESA " +
                "                and FMC1.REVENDA               = FMI1.REVENDA " +
                "                and FMC1.NUMERO_NOTA_FISCAL    = FMI1.NUMERO_NOTA_FISCAL " +
                "                and FMC1.SERIE_NOTA_FISCAL     = FMI1.SERIE_NOTA_FISCAL " +
                "                and FMC1.TIPO_TRANSACAO        = FMI1.TIPO_TRANSACAO " +
                "                and FMC1.CONTADOR              = FMI1.CONTADOR " +
                "                and FMC1.FATOPERACAO_ORIGINAL IS NOT NULL " +
                "                and FMC1.STATUS                = 'F' " +
                "                and FMC1.EMPRESA               = FMCORI.EMPRESA " +
                "                and FMC1.REVENDA               = FMCORI.REVENDA " +
                "                and FMC1.FATOPERACAO_ORIGINAL  = FMCORI.FATOPERACAO " +
                "                and FMC1.EMPRESA               = ATE1.EMPRESA " +
                "                and FMC1.REVENDA               = ATE1.REVENDA " +
                "                and FMC1.CONTATO               = ATE1.CONTATO" +
                "                and FMC1.TIPO_TRANSACAO        = TT.TIPO_TRANSACAO " +
                "                and TT.TIPO                    = 'E' " +
                "                and TT.SUBTIPO_TRANSACAO       = 'D' ";

            // Same date rule as the first join, so both sums cover the same period.
            if (pTipo == "I")
            {
                sTable = sTable +

            "                and FMC1.DTA_ENTRADA_SAIDA BETWEEN " + CNPUtils.DataPSql(edtDataIniDate, BancoDados) +
            "                and                                " + CNPUtils.DataPSql(edtDataFimDate, BancoDados);
            }
            else
            {
                sTable = sTable +

                "                and FMC1.DTA_ENTRADA_SAIDA BETWEEN " + CNPUtils.DataPSql(edtDataIniDate.AddMonths(-1), BancoDados) +
                "                and                                " + CNPUtils.DataPSql(edtDataFimDate.AddMonths(-1), BancoDados);
            }
            sTable = sTable +

            "              group by ATE1.EMPRESA, ATE1.CHASSI) " + vVIN +
            "    on (" + vVIN + ".EMPRESA            = VEI.EMPRESA " +
            "     and " + vVIN + ".CHASSI             = VEI.CHASSI) ";


            return sSql + sTable;
        }


        /// <summary>
        /// Turns comma-separated text into a quoted SQL list. Each piece is trimmed, its single
        /// quotes are doubled, and it is wrapped in quotes, so " A, B ,O'K" becomes 'A','B','O''K'.
        /// Empty text returns an empty string, and null text throws at the first IndexOf.
        /// </summary>
        public static string PreparaIn(string txtTransacoes)
        {
            string result = "";
            string tmp = "";

            // The loop needs a comma at position 1 or later. When the remaining text starts with a
            // comma, the loop stops and that text, comma included, becomes the last value, so
            // "A,,B" gives 'A',',B'.
            while (txtTransacoes.IndexOf(",") > 0)
            {
                tmp = CNPUtils.Copy(txtTransacoes, 0, txtTransacoes.IndexOf(","));
                if (result.Length > 0)
                {
                    result = result + ",";
                }
                result = result + "'" + tmp.Trim().Replace("'", "''") + "'";
                txtTransacoes = CNPUtils.Copy(txtTransacoes, txtTransacoes.IndexOf(",") + 1, txtTransacoes.Length).Trim();
            }

            // Whatever follows the last comma, or the whole text when there is none, is added the
            // same way.
            if (txtTransacoes.Length > 0)
            {
                if (result.Length > 0)
                {
                    result = result + ",";
                }
                result = result + "'" + txtTransacoes.Trim().Replace("'", "''") + "'";
            }
            return result;
        }
        /// <summary>
        /// Computes profit for one vehicle as the given sale values minus signed sums of its active
        /// costing lines. H results use pValorVenda against fixed or historical line values, and P
        /// results use pValPresenteVenda against VAL_PRESENTE. With no matching rows all sums stay
        /// 0, and each result equals the sale value passed in.
        /// </summary>
        public static RetornaCalculaLucroVeiculo CalculaLucroVeiculo(string pEmpresa, string pRevenda, string pVeiculo,
                                                                        double pValPresenteVenda, double pValorVenda)
        {
            double vValorCT = 0;
            double vValPresenteCT = 0;
            double vValorLB = 0;
            double vValPresenteLB = 0;
            double vValorMC = 0;
            double vValPresenteMC = 0;

            double vFator = 0;
            double vValCorreto = 0;
            string Sql = "";
            DataSet CajQry = null;

            // Each costing line is joined to its formula line's sign columns and ordered by
            // company, vehicle and formula line. The vehicle filter text comes from
            // CNPUtils.AjustaInSelect.
            Sql = "SELECT VC.EMPRESA EMPRESA, VC.VEICULO VEICULO, VC.VAL_HISTORICO, VC.VAL_PRESENTE, " +
                  "       FL.CUSTO_TOTAL, FL.LUCRO_BRUTO, FL.MARGEM_CONTRIBUICAO, " +
                  "       FL.PRECO_VISTA, FL.VALOR_FIXO, " +
                  "       FL.INCIDENCIA, FL.STATUS, FL.TIPO " +
                  "  FROM VEI_VEICULO_CUSTEIO VC, VEI_FORMULA_LINHA FL WHERE " + CNPUtils.AjustaInSelect("VC.VEICULO", pVeiculo, "in", 995, true) +
                  "   AND VC.EMPRESA = FL.EMPRESA " +
                  "   AND VC.FORMULA = FL.FORMULA " +
                  "   AND VC.LINHA_FORMULA = FL.LINHA_FORMULA " +
                  " ORDER BY VC.EMPRESA, VC.VEICULO, FL.LINHA_FORMULA";
            CajQry = Conexao.GetInstance().GetData(Sql, null, false);

            if (CajQry != null && CajQry.Tables.Count > 0)
            {
                DataTable table = CajQry.Tables[0];
                foreach (DataRow x in table.Rows)
                {
                    // The company is matched here rather than in the SQL, and VEICULO must equal
                    // pVeiculo exactly as text, so only that single vehicle's rows in that company
                    // are summed.
                    if (x["EMPRESA"].ToString().ToInt() == pEmpresa.ToInt() &&
                        (x["VEICULO"].ToString() == pVeiculo))
                    {
                        if (x["STATUS"].ToString() == "A")
                        {
                            // VAL_PRESENTE must hold a number double.Parse accepts; a database
                            // null reads as an empty string and makes it throw.
                            double dValPresente = double.Parse(x["VAL_PRESENTE"].ToString());

                            // INCIDENCIA "*" takes the line's VALOR_FIXO, and any other value
                            // takes VAL_HISTORICO. Only the H side switches this way; the P side
                            // always uses VAL_PRESENTE.
                            if (x["INCIDENCIA"].ToString() == "*")
                            {
                                vValCorreto = x["VALOR_FIXO"].ToString().ToDouble();
                            }
                            else
                            {
                                vValCorreto = x["VAL_HISTORICO"].ToString().ToDouble();
                            }

                            switch (x["PRECO_VISTA"].ToString()[0])
                            {
                                case '+':
                                    vFator = vFator + vValCorreto;
                                    break;
                                case '-':
                                    vFator = vFator - vValCorreto;
                                    break;
                            }

                            // LUCRO BRUTO
                            if (x["TIPO"].ToString() != "C" && x["TIPO"].ToString() != "B")
                            {
                                // The first character of the sign column decides: '+' adds, '-'
                                // subtracts, and anything else leaves the total unchanged. An
                                // empty column throws on the [0] index. The margin and cost blocks
                                // follow the same rule.
                                switch (x["LUCRO_BRUTO"].ToString()[0])
                                {
                                    case '+':
                                        vValorLB = vValorLB + vValCorreto;
                                        vValPresenteLB = vValPresenteLB + dValPresente;
                                        break;
                                    case '-':
                                        vValorLB = vValorLB - vValCorreto;
                                        vValPresenteLB = vValPresenteLB - dValPresente;
                                        break;
                                }
                            }

                            // MARGEM DE CONTRIBUICAO
                            if (x["TIPO"].ToString() != "C" && x["TIPO"].ToString() != "B")
                            {
                                switch (x["MARGEM_CONTRIBUICAO"].ToString()[0])
                                {
                                    case '+':
                                        vValorMC = vValorMC + vValCorreto;
                                        vValPresenteMC = vValPresenteMC + dValPresente;
                                        break;
                                    case '-':
                                        vValorMC = vValorMC - vValCorreto;
                                        vValPresenteMC = vValPresenteMC - dValPresente;
                                        break;
                                }
                            }


                            // CUSTO TOTAL
                            if (x["TIPO"].ToString() != "C" && x["TIPO"].ToString() != "B")
                            {
                                switch (x["CUSTO_TOTAL"].ToString()[0])
                                {
                                    case '+':
                                        vValorCT = vValorCT + vValCorreto;
                                        vValPresenteCT = vValPresenteCT + dValPresente;
                                        break;
                                    case '-':
                                        vValorCT = vValorCT - vValCorreto;
                                        vValPresenteCT = vValPresenteCT - dValPresente;
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // CUSTO_TOTAL sums feed rLucroH/P, LUCRO_BRUTO sums feed rLucroBrutoH/P, and
            // MARGEM_CONTRIBUICAO sums feed rLucroGerencialH/P.
            RetornaCalculaLucroVeiculo retorno = new RetornaCalculaLucroVeiculo()
            {
                rLucroH = pValorVenda - vValorCT,
                rLucroP = pValPresenteVenda - vValPresenteCT,
                rLucroBrutoH = pValorVenda - vValorLB,
                rLucroBrutoP = pValPresenteVenda - vValPresenteLB,
                rLucroGerencialH = pValorVenda - vValorMC,
                rLucroGerencialP = pValPresenteVenda - vValPresenteMC
            };

            return retorno;
        }

        /// <summary>
        /// Takes the first entry of a comma list of empresa.revenda pairs and returns a condition
        /// comparing the two given column names with its parts. It also removes that entry from the
        /// ref string. For "1.2,3.4" with columns E and R it returns (E = 1 and R = 2) and leaves
        /// "3.4"; a second call returns (E = 3 and R = 4) and leaves an empty string.
        /// </summary>
        public string PegaBrirazoRevenda(ref string sPvRevendasSelecionadas,
                                               string PCampoEmpresa, string PCampoRevenda)
        {
            int vPyPosicao, vPyPosicaoPonto, vPyTamanho;
            string vPyRetorno = "";
            string vPyDel;
            string vPyAuxEmpresa;
            string vPyAuxRevenda;

            vPyPosicao = sPvRevendasSelecionadas.IndexOf(",");

            if (vPyPosicao > -1)
            {
                vPyDel = CNPUtils.Copy(sPvRevendasSelecionadas, 0, vPyPosicao);
            }
            else
            {
                vPyDel = sPvRevendasSelecionadas;
            }
            // The text before the first dot is the empresa part and the text after it the revenda
            // part; both are inserted unquoted.
            vPyPosicaoPonto = vPyDel.IndexOf(".");
            vPyTamanho = vPyDel.Length;
            vPyAuxEmpresa = CNPUtils.Copy(vPyDel, 0, vPyPosicaoPonto);
            vPyAuxRevenda = CNPUtils.Copy(vPyDel, vPyPosicaoPonto + 1, vPyTamanho - vPyPosicaoPonto);

            vPyTamanho = sPvRevendasSelecionadas.Length;
            sPvRevendasSelecionadas = CNPUtils.Copy(sPvRevendasSelecionadas, vPyPosicao + 1, vPyTamanho - vPyPosicao);

            vPyRetorno = vPyRetorno + "(" + PCampoEmpresa + " = " + vPyAuxEmpresa +
                                      " and " + PCampoRevenda + " = " + vPyAuxRevenda + ")";


            // Without a comma, the copy above starts at position 0 and keeps the whole list, so it
            // is cleared here to mark the last entry as consumed.
            if (vPyPosicao == -1)
            {
                sPvRevendasSelecionadas = "";
            }

            return vPyRetorno;
        }
    }
}
