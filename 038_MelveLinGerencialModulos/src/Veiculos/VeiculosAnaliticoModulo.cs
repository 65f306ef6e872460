/*
 * Builds two report queries over invoice headers (FAT_MOVIMENTO_CAPA) and their vehicle lines,
 * runs them, and merges the rows into one DataTable named VEICULO_ANALITICO, computing margins and
 * percentages in C#. The first query takes transactions of type 'S' and subtype 'N', optionally
 * unioned with VEI_VEICULO rows that carry a DTA_NOTIFICACAO_CREDITO, and its rows are tagged "1 -
 * VENDAS". The second query shares the same select tail, joins and base filters but selects type
 * 'E' subtype 'D' or a caller list of transaction codes; its rows are tagged "2 - DEVOLUÇÕES" and
 * their amounts are negated. VeiCompartilhado.BuscaValorBonus fills VAL_BONUS_FAB, and
 * MontaListaIn turns comma-separated filter text into an SQL IN list.
 */
using System;
using System.Data;
using System.Linq;
using MelveLin.Utils;
using MelveLin.Utils.Gerencial;
using MelveLin.Utils.Geral;
using MelveLin.Utils.CNPComponentes;

using MelveLin.VeiculoCompartilhado;


namespace MelveLin.Gerencial.Modulos.Veiculos
{
    /// <summary>
    /// Holds no state: each call to ConsultaVeiculosAnalitico builds its SQL from scratch and runs
    /// its queries through Conexao.GetInstance().
    /// </summary>
    public class VeiculosAnaliticoModulo
    {
        /// <summary>
        /// Empty strings turn options off. An empty Cortesia, RetornoFI, RetornoFI1, RetornoFI2 or
        /// TransVendaInterna makes the matching column a literal 0, and an empty Familia or
        /// DeptoVeiculo drops that filter. NovoUsado 0 keeps VEI.NOVO_USADO 'N', 1 keeps 'U', and
        /// any other value keeps both. A null TransDevolucao throws at its Length check, while a
        /// null in the other string options compares unequal to "" and so turns that option on.
        /// When both queries return nothing, the result is the table with all its columns and no
        /// rows.
        /// </summary>
        public DataTable ConsultaVeiculosAnalitico(DateTime dataInicio, DateTime dataFim, string empresaRevenda, string TransDevolucao, string TransVendaInterna, string Cortesia, string Familia, string RetornoFI, string RetornoFI1, string RetornoFI2, int ConsiderarRevenda, bool VendaDireta, bool ConsiderarBonusFabricaVD, int NovoUsado, string DeptoVeiculo, bool ImprimirSomentePeriodo)
        {
            string sql, sql2, auxiliar, auxiliar2;
            string empresaRevendaAux = empresaRevenda;
            DateTime DtaEntradaSaida, DtaAux;
            double ValorRentBruta, ValorVenda;
            // Never set to true in this method, so each "!DepartamentoVeiculo" test below reduces
            // to whether empresaRevendaAux is non-empty.
            bool DepartamentoVeiculo = false;
            // The database name from Conexao decides the timestamp cast type, the form of the
            // string concatenation and the shape of the company filter. It is also passed on to
            // the date and internal-sale SQL builders.
            string banco = Conexao.BancoDados();
            string tipodados = "";
            string TransDev = TransDevolucao;
            string TransVI = TransVendaInterna;
            string TransCortesia = Cortesia;
            string FamiliaMod = Familia;
            string TransFI = RetornoFI;
            string TransFI1 = RetornoFI1;
            string TransFI2 = RetornoFI2;
            // Non-zero switches the header company filter to EMPRESA_ORIGEM/REVENDA_ORIGEM,
            // switches the union branch to the vendor-user test, and changes which company values
            // the second loop's lookup compares.
            int ConsRevenda = ConsiderarRevenda;
            bool VendaDir = VendaDireta;
            bool ConsBonusFabricaVD = ConsiderarBonusFabricaVD;
            int NovUsado = NovoUsado;
            string DeptoVei = DeptoVeiculo;
            bool ImprSomentePeriodo = ImprimirSomentePeriodo;
            // Appended right after the FAT_NOTAS_VENDEDOR join of the per-row lookup query. It
            // keeps only vendor rows whose TIPO_VENDEDOR is 'N' or null, the same rule that the
            // main queries put inside their FNV join.
            string SQLVendedorUtilizarVendedorContrato = "   and ( (FNV.TIPO_VENDEDOR = 'N') or (FNV.TIPO_VENDEDOR IS NULL)) ";
            DateTime DataInicio = dataInicio;
            DateTime DataFim = dataFim;
            // One instance serves every BuscaValorBonus call in both loops.
            VeiCompartilhado cal = new VeiCompartilhado();

            // DB2 and InterBase get TIMESTAMP and every other database gets DATE. The result is
            // spliced into the two CASTs of FMC.DTA_ENTRADA_SAIDA in the shared select tail.
            if (banco == "DB2" || banco == "INTERBASE")
                tipodados = " TIMESTAMP ";
            else
                tipodados = " DATE ";

            #region [SQL Principal]

            // sql and sql2 start with the same leading columns. They differ only in the TIPO_MOV
            // literal and, later, in their transaction-type filter and the optional union.
            sql = "";
            sql2 = "";

            sql += " select FAM.DES_FAMILIA, ";
            sql2 += " select FAM.DES_FAMILIA, ";

            // With VendaDireta on, both queries prefix DES_MODELO with 'V.NORMAL   - ', which is
            // 13 characters long. The union branch's 'V.FROTISTA - ' and 'V.DIRETA   - ' labels
            // have the same width, so ordering by DES_MODELO within a family groups the models
            // under each label.
            if (VendaDir)
            {
                // Oracle takes the bare literal. Other databases first cast the literal to
                // VARCHAR(13), exactly its length, and then concatenate it with ||.
                if (banco == "ORACLE")
                {
                    sql += " 'V.NORMAL   - ' || MOD.DES_MODELO DES_MODELO, ";
                    sql2 += " 'V.NORMAL   - ' || MOD.DES_MODELO DES_MODELO, ";
                }
                else
                {
                    sql += " CAST('V.NORMAL   - ' AS VARCHAR(13)) || MOD.DES_MODELO DES_MODELO, ";
                    sql2 += " CAST('V.NORMAL   - ' AS VARCHAR(13)) || MOD.DES_MODELO DES_MODELO, ";
                }
            }
            else
            {
                sql += " MOD.DES_MODELO, ";
                sql2 += " MOD.DES_MODELO, ";
            }

            // These come from the VEN left join through FNV, so they are null when the note has no
            // vendor whose TIPO_VENDEDOR is 'N' or null.
            sql += "   VEN.VENDEDOR,    VEN.NOME NOME_VENDEDOR, ";
            sql2 += "   VEN.VENDEDOR,    VEN.NOME NOME_VENDEDOR, ";
            // The literal is cast to VARCHAR(1) and is copied unchanged into the output TIPO_MOV
            // column, so it tells apart rows of the two queries.
            sql += "   CAST('S' AS VARCHAR(1)) TIPO_MOV, ";
            sql2 += "   CAST('E' AS VARCHAR(1)) TIPO_MOV, ";

            // auxiliar collects everything the two queries share after TIPO_MOV: the remaining
            // select columns, the FROM with all joins, and the WHERE base filters. It is appended
            // to both sql and sql2 before being reused for the date and catalogue filters. The
            // present-value, cost and profit expressions come from FuncoesGeraisUtils builders
            // given the aliases PRO and VEI, so both aliases must stay in the FROM. VALOR_VENDA is
            // FMV.VAL_TOTAL minus a null-safe FMV.VAL_DESCONTO; for example, 52000 with no
            // discount gives 52000.
            auxiliar = "       CLI.NOME NOME_CLIENTE,        CLI.MUNICIPIO_ENTREGA CIDADE,        VEI.NUMERO_NOTA_NFSAIDA,        VEI.NUMERO_NOTA_NFENTRADA,        VEI.DTA_ENTRADA,        VEI.DTA_VENDA,        CAST(FMC.DTA_ENTRADA_SAIDA AS " + tipodados + ") DTA_REFERENCIA,        FMC.NUMERO_NOTA_FISCAL,        CAST(FMC.DTA_ENTRADA_SAIDA AS " + tipodados + ") DTA_ENTRADA_SAIDA,        FMC.FATOPERACAO_ORIGINAL,        FMC.EMPRESA   EMPRESA_NOTA,          FMC.REVENDA   REVENDA_NOTA ,  " + FuncoesGeraisUtils.MontaSQLValorPresenteVenda("PRO", "VEI") + " VAL_PRESENTE_VENDA,        (FMV.VAL_TOTAL - coalesce(FMV.VAL_DESCONTO,0)) VALOR_VENDA,        FMV.VAL_CUSTO VALOR_CUSTO_CONTABIL,        VEI.CHASSI,        FMC.DEPARTAMENTO,        VEI.TIPO_VENDA,        VEI.NOVO_USADO,        VEI.SITUACAO,        VEI.VEICULO,        VEI.EMPRESA,        VEI.DTA_FAT_FABRICA,        VEI.OPCIONAIS,        VEI.MODELO,        VEI.REVENDA_ORIGEM REVENDA,        OFI.ANO_FABRICACAO,        OFI.ANO_MODELO,        OFI.EDICAO,        OFI.PACOTE,        OFI.PORTAS, ";

            // Each optional money column is either read from a joined alias or forced to a
            // NUMERIC(13,2) zero. This keeps the same column names and positions whatever options
            // are set, and the union branch depends on that positional match.
            if (TransCortesia != "")
            {
                auxiliar += " CAST(LCBC.VALOR AS NUMERIC(13,2)) CORTESIA, ";
            }
            else
            {
                auxiliar += " CAST(0 AS NUMERIC(13,2)) CORTESIA, ";
            }

            if (TransFI != "")
            {
                auxiliar += " CAST(LCBFI.VALOR AS NUMERIC(13,2)) VAL_FI, ";
            }
            else
            {
                auxiliar += " CAST(0 AS NUMERIC(13,2)) VAL_FI, ";
            }

            if (TransFI1 != "")
            {
                auxiliar += " CAST(LCBFI1.VALOR AS NUMERIC(13,2)) VAL_FI1, ";
            }
            else
            {
                auxiliar += " CAST(0 AS NUMERIC(13,2)) VAL_FI1, ";
            }

            if (TransFI2 != "")
            {
                auxiliar += " CAST(LCBFI2.VALOR AS NUMERIC(13,2)) VAL_FI2, ";
            }
            else
            {
                auxiliar += " CAST(0 AS NUMERIC(13,2)) VAL_FI2, ";
            }

            // VAL_VENDA_INTERNA is VINI1.VALOR minus VINI2.VALOR, each defaulting to 0. For
            // example, 3000 and 500 give 2500, and a missing VINI2 value gives 3000.
            if (TransVI != "")
            {
                auxiliar += " CAST(COALESCE(VINI1.VALOR,0) AS NUMERIC(13, 2)) - CAST(COALESCE(VINI2.VALOR,0) AS NUMERIC(13, 2)) VAL_VENDA_INTERNA,    ";
            }
            else
            {
                auxiliar += " CAST(0 AS NUMERIC(13,2)) VAL_VENDA_INTERNA, ";
            }

            auxiliar +=
            FuncoesGeraisUtils.MontaSQLValorCustoHistorico("PRO", "VEI") + " VALOR_CUSTO_HIST, " +
            FuncoesGeraisUtils.MontaSQLValorCustoPresente("PRO", "VEI") + " VALOR_CUSTO_PRES, " +
            FuncoesGeraisUtils.MontaSQLValorLucroBruto("PRO", "VEI") + " LUCRO_BRUTO, ";

            // LUCRO_BRUTO_V is built by the same MontaSQLValorLucroBruto call as LUCRO_BRUTO
            // above, so both columns hold the same SQL expression. LUCRO_GERENCIAL comes from the
            // management-profit builder with the same aliases.
            auxiliar += "        PRO.NEGOCIACAO_FINAL NEGOCIACAO,         PRO.PROPOSTA,         PRO.REVENDA AS REVENDA_PROPOSTA, " +
            FuncoesGeraisUtils.MontaSQLValorLucroBruto("PRO", "VEI") + " LUCRO_BRUTO_V, " +
            FuncoesGeraisUtils.MontaSQLValorLucroGerencial("PRO", "VEI") + " LUCRO_GERENCIAL ";

            // FMV is the vehicle line of each header, matched on the full six-column note key. FME
            // is the header named by FATOPERACAO_ORIGINAL. PRO is matched on FME's EMPRESA,
            // REVENDA and CONTATO when that header exists and on the current header's otherwise,
            // skipping SITUACAO '8'. FAM and CLI are inner joins: a row drops out when its model
            // has no family, when its model is missing (so the MOD columns are null), or when its
            // client is missing.
            auxiliar += " from FAT_MOVIMENTO_CAPA FMC " +
                        "                                                            " +
                        "inner join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, " +
                        "                               TIPO_TRANSACAO, CONTADOR, VEICULO, VAL_TOTAL, VAL_DESCONTO,  " +
                        "                            VAL_CUSTO                                           " +
                        "                                               from FAT_MOVIMENTO_VEICULO) FMV  " +
                        "                                " +
                        "    on (FMV.EMPRESA            = FMC.EMPRESA " +
                        "                                                 and FMV.REVENDA            = FMC.REVENDA " +
                        "                                                 and FMV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL " +
                        "                                     and FMV.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL " +
                        "                                  and FMV.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO  " +
                        "                                            and FMV.CONTADOR           = FMC.CONTADOR) " +
                        "                                       " +
                        "left outer join (select EMPRESA, VEICULO, CHASSI, MODELO, NOVO_USADO, " +
                        "                                            VAL_PRESENTE_VENDA,TIPO_VENDA, SITUACAO, DTA_FAT_FABRICA, " +
                        "                               NUMERO_NOTA_NFSAIDA, NUMERO_NOTA_NFENTRADA, DTA_ENTRADA, " +
                        "                                REVENDA_ORIGEM, DTA_VENDA, OPCIONAIS " +
                        "                                               from VEI_VEICULO) VEI " +
                        "                                " +
                        "    on (VEI.EMPRESA = FMV.EMPRESA " +
                        "                                and VEI.VEICULO = FMV.VEICULO) " +
                        " " +
                        "left outer join (select EMPRESA, REVENDA, CONTATO, FATOPERACAO " +
                        "                                             from FAT_MOVIMENTO_CAPA) FME " +
                        "                                " +
                        "     on (FME.EMPRESA     = FMC.EMPRESA " +
                        "                                                        and FME.REVENDA     = FMC.REVENDA " +
                        "                                                        and FME.FATOPERACAO = FMC.FATOPERACAO_ORIGINAL) " +
                        "                                 " +
                        "left outer join (select EMPRESA, REVENDA, PROPOSTA, NEGOCIACAO_FINAL, CONTATO, " +
                        "                                  SITUACAO, DTA_CALCULO_CUSTEIO, VAL_PRESENTE_VENDA, " +
                        "                      EMPRESA_VEICULO, VEICULO   " +
                        "                                                            from VEI_PROPOSTA) PRO " +
                        "                                             " +
                        "     on (PRO.EMPRESA = coalesce(FME.EMPRESA, FMC.EMPRESA) " +
                        "                                        and PRO.REVENDA = coalesce(FME.REVENDA, FMC.REVENDA) " +
                        "                                        and PRO.CONTATO = coalesce(FME.CONTATO, FMC.CONTATO) " +
                        "                     and PRO.SITUACAO <> '8')  " +
                        " " +
                        "left outer join (select CHASSI, ANO_FABRICACAO, ANO_MODELO, EDICAO, PACOTE, PORTAS " +
                        "                         from OFI_FICHA_SEGUIMENTO) OFI " +
                        "                                        " +
                        "     on (OFI.CHASSI = VEI.CHASSI)  " +
                        "                                " +
                        "left outer join (select EMPRESA, MODELO, FAMILIA, DES_MODELO " +
                        "                                               from VEI_MODELO) MOD " +
                        "                                    " +
                        "     on (MOD.EMPRESA = VEI.EMPRESA " +
                        "                                            and MOD.MODELO  = VEI.MODELO) " +
                        "                                 " +
                        "inner join (select EMPRESA, FAMILIA, DES_FAMILIA " +
                        "                                                      from VEI_FAMILIA) FAM " +
                        "                                    " +
                        "    on (FAM.EMPRESA = MOD.EMPRESA " +
                        "                                            and FAM.FAMILIA = MOD.FAMILIA) " +
                        "  " +
                        "inner join (select TIPO_TRANSACAO, TIPO, SUBTIPO_TRANSACAO " +
                        "                                           from FAT_TIPO_TRANSACAO) TT " +
                        "                                       " +
                        "     on (TT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)  " +
                        "                                " +
                        "left outer join (select EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, " +
                        "                               TIPO_TRANSACAO, CONTADOR, TIPO_VENDEDOR, VENDEDOR " +
                        "                                  from FAT_NOTAS_VENDEDOR) FNV   " +
                        "                                 " +
                        "    on (FNV.EMPRESA            = FMC.EMPRESA " +
                        "                                              and FNV.REVENDA            = FMC.REVENDA " +
                        "                                              and FNV.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL " +
                        "                                  and FNV.SERIE_NOTA_FISCAL  = FMC.SERIE_NOTA_FISCAL " +
                        "                                  and FNV.TIPO_TRANSACAO     = FMC.TIPO_TRANSACAO " +
                        "                                   and FNV.CONTADOR           = FMC.CONTADOR " +
                        "                  and (FNV.TIPO_VENDEDOR = 'N' " +
                        "                       or  FNV.TIPO_VENDEDOR IS NULL)) " +
                        "                                           " +
                        "left outer join (select EMPRESA, REVENDA, VENDEDOR, NOME, USUARIO " +
                        "                      from FAT_VENDEDOR) VEN " +
                        "                                           " +
                        "    on (VEN.EMPRESA  = FNV.EMPRESA  " +
                        "                                             and VEN.REVENDA  = FNV.REVENDA " +
                        "                                             and VEN.VENDEDOR = FNV.VENDEDOR) " +
                        " " +
                        "inner join (select CLIENTE, NOME, MUNICIPIO_ENTREGA  " +
                        "                                                  from FAT_CLIENTE) CLI " +
                        "                                    " +
                        "    on (CLI.CLIENTE = FMC.CLIENTE) " +
                        "                                             ";

            // Each append here is guarded by the same non-empty test as the select column above
            // that reads LCBC, LCBFI, LCBFI1, LCBFI2 or VINI1/VINI2. The two sets of conditions
            // have to change together.
            if (TransCortesia != "")
            {
                auxiliar += ConsultaGerencialUtils.MontaSqlLucroBruto("C", TransCortesia);
            }

            if (TransFI != "")
            {
                auxiliar += ConsultaGerencialUtils.MontaSqlLucroBruto("FI", TransFI);
            }


            if (TransFI1 != "")
            {
                auxiliar += ConsultaGerencialUtils.MontaSqlLucroBruto("FI1", TransFI1);
            }

            if (TransFI2 != "")
            {
                auxiliar += ConsultaGerencialUtils.MontaSqlLucroBruto("FI2", TransFI2);
            }

            if (TransVI != "")
            {
                // The internal-sale builder always receives the full DataInicio to DataFim range
                // and the database name. It does not depend on ImprimirSomentePeriodo, which only
                // affects the header date filter further down.
                auxiliar += ConsultaGerencialUtils.MontaSqlVendaInterna("I", TransVI, DataInicio, DataFim, banco);
            }

            auxiliar += " WHERE ";


            // Only headers with STATUS 'F' reach either query.
            auxiliar += " FMC.STATUS = 'F' ";

            // InterBase receives the company filter as an EXISTS over GER_REVENDA. Other databases
            // get the GeralUtils.SQLEmpresaRevenda condition directly on the header columns. In
            // both forms, a non-zero ConsiderarRevenda compares EMPRESA_ORIGEM/REVENDA_ORIGEM
            // instead of EMPRESA/REVENDA.
            if (empresaRevendaAux != "" && !DepartamentoVeiculo)
            {
                if (banco == "INTERBASE")
                {
                    if (ConsRevenda != 0)
                        auxiliar += " and exists (SELECT GR.EMPRESA FROM GER_REVENDA GR " +
                                              " WHERE GR.EMPRESA = FMC.EMPRESA_ORIGEM " +
                                                "    AND GR.REVENDA = FMC.REVENDA_ORIGEM and (" + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "GR.EMPRESA", "GR.REVENDA", 2) + "))";
                    else
                        auxiliar += " and exists (SELECT GR.EMPRESA FROM GER_REVENDA GR " +
                                              " WHERE GR.EMPRESA = FMC.EMPRESA " +
                                                "    AND GR.REVENDA = FMC.REVENDA and (" + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "GR.EMPRESA", "GR.REVENDA", 2) + "))";
                }
                else
                {
                    if (ConsRevenda != 0)
                        auxiliar += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "FMC.EMPRESA_ORIGEM", "FMC.REVENDA_ORIGEM", 2) + ")";
                    else
                        auxiliar += " and (" + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "FMC.EMPRESA", "FMC.REVENDA", 2) + ")";
                }
            }

            // From here sql and sql2 diverge. sql takes auxiliar plus type 'S' subtype 'N', and
            // sql2 takes the same auxiliar followed by its own type filter.
            sql = sql + auxiliar + "   and TT.TIPO =  'S' " +
                               "   and TT.SUBTIPO_TRANSACAO =  'N' ";

            sql2 += auxiliar;

            // With no list, sql2 keeps type 'E' subtype 'D'. With a list, it keeps exactly the
            // transaction codes rendered by ConsultaGerencialUtils.PreparaIn, whatever their type
            // and subtype.
            if (TransDev.Length < 1)
            {
                sql2 += "   and (TT.TIPO = 'E' " +
                        "        and TT.SUBTIPO_TRANSACAO = 'D') ";
            }
            else
            {
                sql2 = sql2 + "   and (TT.TIPO_TRANSACAO in (" +
                           ConsultaGerencialUtils.PreparaIn(TransDev) +
                           ")) ";


            }

            // auxiliar is reassigned here, not appended to, because its shared text is already in
            // both queries; what it gathers now is appended to both at the end of this region.
            // With ImprimirSomentePeriodo the range is dataInicio to dataFim. Otherwise it runs
            // from dataFim.PrimeiroDia() to dataFim, and dataInicio plays no part. BETWEEN
            // includes both ends.
            if (ImprSomentePeriodo)
            {
                auxiliar = "   and (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(DataInicio, banco) +
                           " and " + CNPUtils.DataPSql(DataFim, banco) + ") ";
            }
            else
            {
                auxiliar = "   and (FMC.DTA_ENTRADA_SAIDA between " + CNPUtils.DataPSql(DataFim.PrimeiroDia(), banco) +
                           " and " + CNPUtils.DataPSql(DataFim, banco) + ") ";
            }

            // Department and family values go through MontaListaIn, so numeric items stay bare and
            // all other items are quoted. A list made only of commas and blanks yields an empty IN
            // ().
            if (DeptoVei != "")
                auxiliar = auxiliar + " and FMC.DEPARTAMENTO in (" + MontaListaIn(DeptoVei) + ")";

            // NovoUsado 0 or 1 adds an equality filter; every other value adds nothing here.
            if (NovUsado == 0)
                auxiliar += "   and VEI.NOVO_USADO = 'N' ";
            else if (NovUsado == 1)
                auxiliar += "   and VEI.NOVO_USADO = 'U' ";

            if (FamiliaMod != "")
                auxiliar = auxiliar + "   and MOD.FAMILIA IN (" + MontaListaIn(FamiliaMod) + ")";

            // The date, department, model-type and family filters collected in auxiliar reach both
            // header queries. The union branch below builds its own WHERE, which repeats the date
            // and model-type filters but not the department or family filters.
            sql += auxiliar;
            sql2 += auxiliar;

            #endregion

            #region [SQL Union]

            // The union adds one row per VEI_VEICULO with a DTA_NOTIFICACAO_CREDITO and TIPO_VENDA
            // 'D' or 'F', without going through invoice headers. UNION matches columns by
            // position, so this select must list the same number of columns in the same order as
            // the first select of sql; CAST(0 ...) placeholders keep that alignment. A plain UNION
            // also removes rows that are identical in every column across both parts.
            if (VendaDir)
            {
                sql += " union select FAM.DES_FAMILIA, ";

                if (banco == "ORACLE")
                {
                    // TIPO_VENDA 'F' gets the 'V.FROTISTA - ' label. Any other value gets
                    // 'V.DIRETA   - ', and after the WHERE below that value can only be 'D'.
                    sql += "    CASE VEI.TIPO_VENDA " +
                            "         WHEN 'F' THEN 'V.FROTISTA - ' || MOD.DES_MODELO " +
                            "                   ELSE 'V.DIRETA   - ' || MOD.DES_MODELO " +
                            "    END DES_MODELO,";
                }
                else
                {
                    sql += "    CASE VEI.TIPO_VENDA " +
                            "         WHEN 'F' THEN CAST('V.FROTISTA - ' AS VARCHAR(13)) || MOD.DES_MODELO " +
                            "                   ELSE CAST('V.DIRETA   - ' AS VARCHAR(13)) || MOD.DES_MODELO " +
                            "    END DES_MODELO,";
                }

                // NUMERO_NOTA_NFSAIDA comes from VEI.NOTIFICACAO_CREDITO and DTA_ENTRADA_SAIDA
                // from VEI.DTA_NOTIFICACAO_CREDITO. The loop later copies NUMERO_NOTA_FISCAL,
                // which is 0 on these rows, into NUMERO_NOTA_NFSAIDA, and copies DTA_ENTRADA_SAIDA
                // into DTA_VENDA. VALOR_VENDA is VEI.VAL_PRESENTE_VENDA, VALOR_CUSTO_CONTABIL is
                // VEI.VAL_COMPRA, and CORTESIA is always zero here.
                sql += "       VEN.VENDEDOR, " +
                        "       VEN.NOME NOME_VENDEDOR, " +
                        "       CAST('S' AS VARCHAR(1)) TIPO_MOV, " +
                        "       CLI.NOME NOME_CLIENTE, " +
                        "       CLI.MUNICIPIO_ENTREGA CIDADE, " +
                        "       cast(VEI.NOTIFICACAO_CREDITO AS NUMERIC(12,0)) NUMERO_NOTA_NFSAIDA, " +
                        "       VEI.NUMERO_NOTA_NFENTRADA, " +
                        "       VEI.DTA_ENTRADA, " +
                        "       VEI.DTA_VENDA, " +
                        "       VEI.DTA_VENDA DTA_REFERENCIA, " +
                        "       CAST(0 AS NUMERIC(17,2)) NUMERO_NOTA_FISCAL,  " +
                        "       VEI.DTA_NOTIFICACAO_CREDITO DTA_ENTRADA_SAIDA,  " +
                        "       CAST(0 AS INTEGER) FATOPERACAO_ORIGINAL,  " +
                        "       CAST(0 AS INTEGER) EMPRESA_NOTA,  " +
                        "       CAST(0 AS INTEGER) REVENDA_NOTA,  " +
                        "       VEI.VAL_PRESENTE_VENDA, " +
                        "       cast(VEI.VAL_PRESENTE_VENDA AS NUMERIC(17,2)) VALOR_VENDA,  " +
                        "       VEI.VAL_COMPRA VALOR_CUSTO_CONTABIL,  " +
                        "       VEI.CHASSI,  " +
                        "       VEI.DEPARTAMENTO,  " +
                        "       VEI.TIPO_VENDA,  " +
                        "       VEI.NOVO_USADO,  " +
                        "       VEI.SITUACAO,  " +
                        "       VEI.VEICULO,  " +
                        "       VEI.EMPRESA,  " +
                        "       VEI.DTA_FAT_FABRICA,  " +
                        "       VEI.OPCIONAIS,  " +
                        "       VEI.MODELO,  " +
                        "       VEI.REVENDA_ORIGEM REVENDA,  " +
                        "       OFI.ANO_FABRICACAO, " +
                        "       OFI.ANO_MODELO, " +
                        "       OFI.EDICAO, " +
                        "       OFI.PACOTE, " +
                        "       OFI.PORTAS, " +
                        "       CAST(0 AS NUMERIC(13,2)) CORTESIA, ";

                // These FI columns read LCBFID, LCBFID1 and LCBFID2. They are guarded by the same
                // tests as the "FID", "FID1" and "FID2" appends after this branch's FROM, not by
                // the header branch's FI names.
                if (TransFI != "")
                {
                    sql += "    CAST(LCBFID.VALOR AS NUMERIC(13,2)) VAL_FI, ";
                }
                else
                {
                    sql += "    CAST(0 AS NUMERIC(13,2)) VAL_FI, ";
                }

                if (TransFI1 != "")
                {
                    sql += " CAST(LCBFID1.VALOR AS NUMERIC(13,2)) VAL_FI1, ";
                }
                else
                {
                    sql += " CAST(0 AS NUMERIC(13,2)) VAL_FI1, ";
                }

                if (TransFI2 != "")
                {
                    sql += " CAST(LCBFID2.VALOR AS NUMERIC(13,2)) VAL_FI2, ";
                }
                else
                {
                    sql += " CAST(0 AS NUMERIC(13,2)) VAL_FI2, ";
                }

                // VALOR_CUSTO_HIST sums VAL_HISTORICO over the vehicle's active formula lines
                // marked CUSTO_TOTAL '+', or of TIPO 'B' with INCIDENCIA '(' or ')'. It then
                // subtracts the sum over lines marked '-', with each side defaulting to 0; for
                // example, 40000 and 2000 minus 500 gives 41500. VALOR_CUSTO_PRES repeats this on
                // VAL_PRESENTE, and LUCRO_BRUTO_V uses the LUCRO_BRUTO marks. LUCRO_GERENCIAL uses
                // MARGEM_CONTRIBUICAO over TIPO other than 'B' or 'C', with no STATUS test. The
                // inner joins drop vehicles lacking OFI, FAM, or a client reached through PRO
                // (SITUACAO '7' or '9') and CAC.
                sql +=
            "       CAST(0 AS NUMERIC(13,2)) VAL_VENDA_INTERNA ,   " +
            "                                       " +
            "(COALESCE((SELECT SUM(VVC.VAL_HISTORICO) " +
            "                FROM VEI_VEICULO_CUSTEIO VVC, " +
            "                     VEI_FORMULA_LINHA   VFL " +
            "                WHERE VVC.EMPRESA = VEI.EMPRESA " +
            "                AND VVC.VEICULO = VEI.VEICULO " +
            "                AND VVC.EMPRESA = VFL.EMPRESA " +
            "                AND VVC.FORMULA = VFL.FORMULA " +
            "                AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
            "    AND (VFL.CUSTO_TOTAL = '+' or (VFL.TIPO = 'B' AND (VFL.INCIDENCIA = '(' OR VFL.INCIDENCIA = ')')))" +
            "    AND VFL.STATUS  = 'A'   " +
            "          GROUP BY VVC.EMPRESA, VVC.VEICULO),0)- " +
            " COALESCE((SELECT SUM(VVC.VAL_HISTORICO) " +
            "             FROM VEI_VEICULO_CUSTEIO VVC, " +
            "                     VEI_FORMULA_LINHA   VFL " +
            "                WHERE VVC.EMPRESA = VEI.EMPRESA " +
            "                AND VVC.VEICULO = VEI.VEICULO " +
            "                AND VVC.EMPRESA = VFL.EMPRESA " +
            "                AND VVC.FORMULA = VFL.FORMULA " +
            "                AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
            "    AND VFL.CUSTO_TOTAL = '-' " +
            "    AND VFL.STATUS  = 'A'   " +
            "          GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) VALOR_CUSTO_HIST, " +
            "   " +
            "(COALESCE((SELECT SUM(VVC.VAL_PRESENTE) " +
            "                FROM VEI_VEICULO_CUSTEIO VVC, " +
            "                     VEI_FORMULA_LINHA   VFL " +
            "                WHERE VVC.EMPRESA = VEI.EMPRESA " +
            "                AND VVC.VEICULO = VEI.VEICULO " +
            "                AND VVC.EMPRESA = VFL.EMPRESA " +
            "                AND VVC.FORMULA = VFL.FORMULA " +
            "                AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
            "    AND (VFL.CUSTO_TOTAL = '+' or (VFL.TIPO = 'B' AND (VFL.INCIDENCIA = '(' OR VFL.INCIDENCIA = ')')))" +
            "    AND VFL.STATUS  = 'A'   " +
            "          GROUP BY VVC.EMPRESA, VVC.VEICULO),0)- " +
            " COALESCE((SELECT SUM(VVC.VAL_PRESENTE) " +
            "              FROM VEI_VEICULO_CUSTEIO VVC, " +
            "                     VEI_FORMULA_LINHA   VFL " +
            "                WHERE VVC.EMPRESA = VEI.EMPRESA " +
            "                AND VVC.VEICULO = VEI.VEICULO " +
            "                AND VVC.EMPRESA = VFL.EMPRESA " +
            "                AND VVC.FORMULA = VFL.FORMULA " +
            "                AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
            "    AND VFL.CUSTO_TOTAL = '-' " +
            "    AND VFL.STATUS  = 'A'   " +
            "          GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) VALOR_CUSTO_PRES, " +
            "   " +
            "CAST ((VEI.VAL_PRESENTE_VENDA - VEI.VAL_COMPRA) AS NUMERIC (17,2)) LUCRO_BRUTO, " +
            "   cast(0 as numeric(6)) NEGOCIACAO, " +
            "   cast(0 as numeric(6)) PROPOSTA, " +
            "   cast(0 as numeric(6)) REVENDA_PROPOSTA, " +
            "    " +
            " (COALESCE((SELECT SUM(VVC.VAL_PRESENTE) " +
            "                FROM VEI_VEICULO_CUSTEIO VVC, VEI_FORMULA_LINHA VFL   " +
            "                WHERE VVC.EMPRESA = VEI.EMPRESA " +
            "                AND VVC.VEICULO = VEI.VEICULO " +
            "                AND VVC.EMPRESA = VFL.EMPRESA " +
            "                AND VVC.FORMULA = VFL.FORMULA " +
            "                AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
            "    AND VFL.LUCRO_BRUTO = '+' " +
            "    AND VFL.STATUS = 'A'    " +
            "          GROUP BY VVC.EMPRESA, VVC.VEICULO),0) - " +
            " COALESCE((SELECT SUM(VVC.VAL_PRESENTE) " +
            "             FROM VEI_VEICULO_CUSTEIO VVC, VEI_FORMULA_LINHA VFL   " +
            "                WHERE VVC.EMPRESA = VEI.EMPRESA " +
            "                AND VVC.VEICULO = VEI.VEICULO " +
            "                AND VVC.EMPRESA = VFL.EMPRESA " +
            "                AND VVC.FORMULA = VFL.FORMULA " +
            "                AND VVC.LINHA_FORMULA = VFL.LINHA_FORMULA " +
            "    AND VFL.LUCRO_BRUTO = '-' " +
            "    AND VFL.STATUS ='A'   " +
            "      GROUP BY VVC.EMPRESA, VVC.VEICULO),0)) LUCRO_BRUTO_V, " +
            "    " +
            " (COALESCE((SELECT SUM(VC.VAL_PRESENTE) " +
            "          FROM VEI_VEICULO_CUSTEIO VC, VEI_FORMULA_LINHA FL   " +
            "           WHERE VC.EMPRESA = VEI.EMPRESA " +
            "            AND VC.VEICULO = VEI.VEICULO " +
            "           AND VC.EMPRESA = FL.EMPRESA " +
            "           AND VC.FORMULA = FL.FORMULA " +
            "           AND VC.LINHA_FORMULA = FL.LINHA_FORMULA " +
            "       AND MARGEM_CONTRIBUICAO = '+' " +
            "     AND TIPO not in ('B','C')),0) -  " +
            "  COALESCE((SELECT SUM(VC.VAL_PRESENTE) " +
            "              FROM VEI_VEICULO_CUSTEIO VC, VEI_FORMULA_LINHA FL   " +
            "           WHERE VC.EMPRESA = VEI.EMPRESA " +
            "            AND VC.VEICULO = VEI.VEICULO " +
            "           AND VC.EMPRESA = FL.EMPRESA " +
            "           AND VC.FORMULA = FL.FORMULA " +
            "           AND VC.LINHA_FORMULA = FL.LINHA_FORMULA " +
            "       AND MARGEM_CONTRIBUICAO = '-' " +
            "     AND TIPO not in ('B','C')),0)) LUCRO_GERENCIAL " +
            "               from VEI_VEICULO VEI " +
            "                 " +
            "inner join (select CHASSI, ANO_FABRICACAO, ANO_MODELO, EDICAO,  " +
            "                  PACOTE, PORTAS " +
            "               from OFI_FICHA_SEGUIMENTO) OFI " +
            "   " +
            " on (OFI.CHASSI = VEI.CHASSI) " +
            " " +
            "left outer join (select EMPRESA, MODELO, FAMILIA, DES_MODELO " +
            "                            from VEI_MODELO) MOD   " +
            "   " +
            " on (MOD.EMPRESA = VEI.EMPRESA " +
            "      and MOD.MODELO  = VEI.MODELO) " +
            " " +
            "inner join (select EMPRESA, FAMILIA, DES_FAMILIA " +
            "                      from VEI_FAMILIA) FAM " +
            "                      " +
            "  on (FAM.EMPRESA = MOD.EMPRESA " +
            "      and FAM.FAMILIA = MOD.FAMILIA) " +
            " " +
            "left outer join (select EMPRESA, REVENDA, VENDEDOR, NOME, USUARIO " +
            "               from FAT_VENDEDOR) VEN   " +
            "                           " +
            "on (VEN.EMPRESA  = VEI.EMPRESA_VENDEDOR_VD " +
            "and VEN.REVENDA  = VEI.REVENDA_VENDEDOR_VD " +
            "and VEN.VENDEDOR = VEI.VENDEDOR_VD) " +
            " " +
            "left outer join (select EMPRESA, REVENDA, VEICULO, CONTATO, SITUACAO " +
            "                      from VEI_PROPOSTA) PRO   " +
            "       " +
            " on (PRO.EMPRESA   = VEI.EMPRESA " +
            " and PRO.REVENDA   = VEI.REVENDA_ORIGEM " +
            " and PRO.VEICULO   = VEI.VEICULO " +
            " and PRO.SITUACAO IN ('7', '9')) " +
            "  " +
            "left outer join (select EMPRESA, REVENDA, CONTATO, CLIENTE " +
            "                   from CAC_CONTATO) CAC " +
            "  " +
            " on (CAC.EMPRESA = PRO.EMPRESA " +
            "  and CAC.REVENDA = PRO.REVENDA " +
            "  and CAC.CONTATO = PRO.CONTATO) " +
            " " +
            "inner join (select CLIENTE, NOME, MUNICIPIO_ENTREGA " +
            "                  from FAT_CLIENTE) CLI " +
            "                      " +
            "on (CLI.CLIENTE = CAC.CLIENTE) " +
            "  ";

                // There are no cortesia or internal-sale appends in this branch because those two
                // columns are literal zeros in its select.
                if (TransFI != "")
                {
                    sql += ConsultaGerencialUtils.MontaSqlLucroBruto("FID", TransFI);
                }

                if (TransFI1 != "")
                {
                    sql += ConsultaGerencialUtils.MontaSqlLucroBruto("FID1", TransFI1);
                }

                if (TransFI2 != "")
                {
                    sql += ConsultaGerencialUtils.MontaSqlLucroBruto("FID2", TransFI2);
                }

                // The date choice mirrors the header branch but filters on VEI.DTA_VENDA.
                sql += " where VEI.DTA_NOTIFICACAO_CREDITO IS NOT NULL  and " +
                    "   VEI.TIPO_VENDA IN ('D', 'F') ";

                if (ImprSomentePeriodo)
                {
                    sql = sql + "   and (VEI.DTA_VENDA between " + CNPUtils.DataPSql(DataInicio, banco) +
                                              " and " + CNPUtils.DataPSql(DataFim, banco) + ") ";
                }
                else
                {
                    sql = sql + "   and (VEI.DTA_VENDA between " + CNPUtils.DataPSql(DataFim.PrimeiroDia(), banco) +
                                              " and " + CNPUtils.DataPSql(DataFim, banco) + ") ";
                }


                // With ConsiderarRevenda non-zero, a union row is kept only when VEN.USUARIO has a
                // GER_USUARIO_REVENDA entry with PADRAO 'S' inside the selected companies. A
                // vehicle with no matched vendor has a null VEN.USUARIO, so the equality fails and
                // the row is dropped. With zero, VEI.EMPRESA and VEI.REVENDA_ORIGEM are filtered
                // directly.
                if (empresaRevendaAux != "" && !DepartamentoVeiculo)
                {
                    if (ConsRevenda != 0)
                    {
                        sql = sql + "   and VEN.USUARIO = (select USUARIO " +
                                                      "                      from   GER_USUARIO_REVENDA GUR " +
                                                      "                      where  GUR.PADRAO = 'S' " +
                                                      "                     and ( " + GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "GUR.EMPRESA", "GUR.REVENDA", 2) + ") " +
                                                      "                     and    GUR.USUARIO = VEN.USUARIO )";
                    }
                    else
                        sql = sql + " and (" +
                            GeralUtils.SQLEmpresaRevenda(empresaRevendaAux, "VEI.EMPRESA", "VEI.REVENDA_ORIGEM", 2) + ")";
                }



                if (NovUsado == 0)
                    sql += "   and VEI.NOVO_USADO = 'N' ";
                else if (NovUsado == 1)
                    sql += "   and VEI.NOVO_USADO = 'U'";
            }

            #endregion





            // This ORDER BY applies to the whole of sql, union included, by position: DES_FAMILIA,
            // DES_MODELO, then VENDEDOR. sql2 has no ORDER BY.
            sql += " order by 1, 2, 3 ";

            double TotalValorVenda = 0, TotalCustoHistorico = 0;

            // sql runs first and fills the table before sql2 runs, so every "1 - VENDAS" row
            // precedes every "2 - DEVOLUÇÕES" row.
            DataSet dataset = Conexao.GetInstance().GetData(sql);
            DataSet dataset2 = new DataSet();

            // The output schema is declared by hand, and every money and percentage column is
            // float, so each value below passes through ToFloat and is stored in single precision.
            // Columns not assigned for a row stay DBNull: DTA_DEVOLUCAO on first-query rows,
            // VENDEDOR on second-query rows, and VAL_BONUS_FAB on second-query rows without an
            // original operation.
            dataset2.Tables.Add("VEICULO_ANALITICO");

            dataset2.Tables[0].Columns.Add("DES_FAMILIA", typeof(string));

            dataset2.Tables[0].Columns.Add("DES_MODELO", typeof(string));
            dataset2.Tables[0].Columns.Add("CHASSI", typeof(string));
            dataset2.Tables[0].Columns.Add("NOME_VENDEDOR", typeof(string));
            dataset2.Tables[0].Columns.Add("NOME_CLIENTE", typeof(string));
            dataset2.Tables[0].Columns.Add("CIDADE", typeof(string));


            dataset2.Tables[0].Columns.Add("NUMERO_NOTA_NFSAIDA", typeof(int));
            dataset2.Tables[0].Columns.Add("VALOR_VENDA_PRES", typeof(float));
            dataset2.Tables[0].Columns.Add("NUMERO_NOTA_NFENTRADA", typeof(int));
            dataset2.Tables[0].Columns.Add("DTA_ENTRADA", typeof(DateTime));
            dataset2.Tables[0].Columns.Add("DTA_VENDA", typeof(DateTime));
            dataset2.Tables[0].Columns.Add("VALOR_VENDA", typeof(float));
            dataset2.Tables[0].Columns.Add("VALOR_CUSTO_CONTABIL", typeof(float));
            dataset2.Tables[0].Columns.Add("VALOR_CUSTO_PRES", typeof(float));
            dataset2.Tables[0].Columns.Add("VALOR_CUSTO_HIST", typeof(float));
            dataset2.Tables[0].Columns.Add("PER_RENTABILIDADE_BRUTA", typeof(float));
            dataset2.Tables[0].Columns.Add("PER_RENTABILIDADE_PRES", typeof(float));
            dataset2.Tables[0].Columns.Add("PER_RENTABILIDADE_HIST", typeof(float));
            dataset2.Tables[0].Columns.Add("VALOR_RENT_PRES", typeof(float));
            dataset2.Tables[0].Columns.Add("VALOR_RENT_BRUTA", typeof(float));
            dataset2.Tables[0].Columns.Add("VALOR_RENT_HIST", typeof(float));
            dataset2.Tables[0].Columns.Add("EMPRESA", typeof(int));
            dataset2.Tables[0].Columns.Add("REVENDA", typeof(int));
            dataset2.Tables[0].Columns.Add("VEICULO", typeof(string));
            dataset2.Tables[0].Columns.Add("DEPARTAMENTO", typeof(int));
            dataset2.Tables[0].Columns.Add("NOVO_USADO", typeof(string));
            dataset2.Tables[0].Columns.Add("TIPO_MOV", typeof(string));
            dataset2.Tables[0].Columns.Add("SITUACAO", typeof(string));
            dataset2.Tables[0].Columns.Add("PROPOSTA", typeof(string));
            dataset2.Tables[0].Columns.Add("NEGOCIACAO", typeof(string));

            dataset2.Tables[0].Columns.Add("VENDEDOR", typeof(int));
            dataset2.Tables[0].Columns.Add("_ORDEMLINHA", typeof(string));
            dataset2.Tables[0].Columns.Add("VAL_VENDA_INTERNA", typeof(float));
            dataset2.Tables[0].Columns.Add("CORTESIA", typeof(float));
            dataset2.Tables[0].Columns.Add("LUCRO_BRUTO_V", typeof(float));
            dataset2.Tables[0].Columns.Add("LUCRO_GERENCIAL", typeof(float));
            dataset2.Tables[0].Columns.Add("PERC_BRUTO", typeof(float));
            dataset2.Tables[0].Columns.Add("VAL_BONUS_FAB", typeof(float));
            dataset2.Tables[0].Columns.Add("REVENDA_PROPOSTA", typeof(int));
            dataset2.Tables[0].Columns.Add("DTA_DEVOLUCAO", typeof(DateTime));
            dataset2.Tables[0].Columns.Add("REVENDA_NOTA", typeof(int));
            dataset2.Tables[0].Columns.Add("VAL_FI", typeof(float));
            dataset2.Tables[0].Columns.Add("VAL_FI1", typeof(float));
            dataset2.Tables[0].Columns.Add("VAL_FI2", typeof(float));
            dataset2.Tables[0].Columns.Add("MODELO", typeof(string));
            dataset2.Tables[0].Columns.Add("OPCIONAIS", typeof(string));

            // A null DataSet, or one with no tables, leaves the table without first-query rows,
            // and processing continues with sql2.
            if (dataset != null && dataset.Tables.Count > 0)
            {
                foreach (DataRow row in dataset.Tables[0].Rows)
                {

                    DataRow row2 = dataset2.Tables[0].NewRow();
                    // The numeric prefixes make "1 - VENDAS" sort before "2 - DEVOLUÇÕES" under
                    // ordinal comparison.
                    row2["_ORDEMLINHA"] = "1 - VENDAS";
                    row2["DES_FAMILIA"] = row["DES_FAMILIA"].ToString();
                    row2["MODELO"] = row["MODELO"].ToString();
                    row2["DES_MODELO"] = row["DES_MODELO"].ToString();
                    row2["OPCIONAIS"] = row["OPCIONAIS"].ToString();
                    row2["CHASSI"] = row["CHASSI"].ToString();
                    row2["VENDEDOR"] = row["VENDEDOR"].ToString().ToInt();
                    row2["NOME_VENDEDOR"] = row["NOME_VENDEDOR"].ToString();
                    row2["NOME_CLIENTE"] = row["NOME_CLIENTE"].ToString();
                    row2["CIDADE"] = row["CIDADE"].ToString();
                    row2["REVENDA_NOTA"] = row["REVENDA_NOTA"].ToString().ToInt();
                    // NUMERO_NOTA_NFSAIDA and DTA_VENDA come from the header's NUMERO_NOTA_FISCAL
                    // and DTA_ENTRADA_SAIDA, not from the VEI columns the query also returns.
                    row2["NUMERO_NOTA_NFSAIDA"] = row["NUMERO_NOTA_FISCAL"].ToString().ToInt();
                    row2["DTA_VENDA"] = row["DTA_ENTRADA_SAIDA"].ToString().ToDateTime();
                    row2["NUMERO_NOTA_NFENTRADA"] = row["NUMERO_NOTA_NFENTRADA"].ToString().ToInt();
                    row2["DTA_ENTRADA"] = row["DTA_ENTRADA"].ToString().ToDateTime();
                    row2["VALOR_VENDA"] = row["VALOR_VENDA"].ToString().ToFloat();
                    row2["VALOR_CUSTO_CONTABIL"] = row["VALOR_CUSTO_CONTABIL"].ToString().ToFloat();
                    row2["VALOR_CUSTO_PRES"] = row["VALOR_CUSTO_PRES"].ToString().ToFloat();
                    row2["VALOR_CUSTO_HIST"] = row["VALOR_CUSTO_HIST"].ToString().ToFloat();
                    row2["DEPARTAMENTO"] = row["DEPARTAMENTO"].ToString().ToInt();
                    row2["EMPRESA"] = row["EMPRESA"].ToString();
                    row2["REVENDA"] = row["REVENDA"].ToString();
                    row2["VEICULO"] = row["VEICULO"].ToString();
                    row2["NOVO_USADO"] = row["NOVO_USADO"].ToString();
                    row2["SITUACAO"] = row["SITUACAO"].ToString();
                    row2["TIPO_MOV"] = row["TIPO_MOV"].ToString();
                    row2["PROPOSTA"] = row["PROPOSTA"].ToString();
                    row2["REVENDA_PROPOSTA"] = row["REVENDA_PROPOSTA"].ToString().ToInt();
                    row2["NEGOCIACAO"] = row["NEGOCIACAO"].ToString();
                    row2["CORTESIA"] = row["CORTESIA"].ToString().ToFloat();
                    row2["VAL_FI"] = row["VAL_FI"].ToString().ToFloat();
                    row2["VAL_FI1"] = row["VAL_FI1"].ToString().ToFloat();
                    row2["VAL_FI2"] = row["VAL_FI2"].ToString().ToFloat();
                    row2["VAL_VENDA_INTERNA"] = row["VAL_VENDA_INTERNA"].ToString().ToFloat();

                    // VALOR_VENDA_PRES is the present value when that is positive and the invoiced
                    // VALOR_VENDA otherwise. For example, a present value of 0 with a sale of
                    // 50000 gives 50000.
                    if (row["VAL_PRESENTE_VENDA"].ToString().ToFloat() > 0)
                    {
                        row2["VALOR_VENDA_PRES"] = row["VAL_PRESENTE_VENDA"].ToString().ToFloat();
                    }
                    else
                    {
                        row2["VALOR_VENDA_PRES"] = row["VALOR_VENDA"].ToString().ToFloat();
                    }

                    // VALOR_RENT_BRUTA = VALOR_VENDA_PRES - VALOR_CUSTO_CONTABIL + CORTESIA -
                    // VAL_VENDA_INTERNA. With 50000, 45000, 500 and 1000 this gives 4500.
                    row2["VALOR_RENT_BRUTA"] =
                        row2["VALOR_VENDA_PRES"].ToString().ToFloat()
                        - row["VALOR_CUSTO_CONTABIL"].ToString().ToFloat()
                        + row["CORTESIA"].ToString().ToFloat()
                        - row["VAL_VENDA_INTERNA"].ToString().ToFloat();

                    // The test reads VALOR_VENDA, while the divisor is VALOR_VENDA_PRES. When
                    // VALOR_VENDA is positive, the divisor is either a positive present value or
                    // VALOR_VENDA itself. With the figures above, 4500 / 50000 * 100 gives 9.
                    if (row2["VALOR_VENDA"].ToString().ToFloat() > 0)
                    {
                        row2["PER_RENTABILIDADE_BRUTA"] =
                            row2["VALOR_RENT_BRUTA"].ToString().ToFloat()
                            / row2["VALOR_VENDA_PRES"].ToString().ToFloat() * 100;
                    }
                    else
                    {
                        row2["PER_RENTABILIDADE_BRUTA"] = 0;
                    }

                    // The present-value margin uses only VALOR_CUSTO_PRES: 50000 - 47000 = 3000,
                    // which is 6 percent. A non-positive VALOR_VENDA_PRES gives 0 instead of a
                    // division.
                    row2["VALOR_RENT_PRES"] =
                        row2["VALOR_VENDA_PRES"].ToString().ToFloat()
                        - row2["VALOR_CUSTO_PRES"].ToString().ToFloat();

                    if (row2["VALOR_VENDA_PRES"].ToString().ToFloat() > 0)
                    {
                        row2["PER_RENTABILIDADE_PRES"] =
                            row2["VALOR_RENT_PRES"].ToString().ToFloat()
                            / row2["VALOR_VENDA_PRES"].ToString().ToFloat() * 100;
                    }
                    else
                    {
                        row2["PER_RENTABILIDADE_PRES"] = 0;
                    }

                    // The historical margin pairs VALOR_CUSTO_HIST with the invoiced VALOR_VENDA,
                    // not the present value. For example, 50000 - 41500 = 8500, which is 17
                    // percent.
                    row2["VALOR_RENT_HIST"] =
                        row2["VALOR_VENDA"].ToString().ToFloat()
                        - row2["VALOR_CUSTO_HIST"].ToString().ToFloat();

                    if (row2["VALOR_VENDA"].ToString().ToFloat() > 0)
                    {
                        row2["PER_RENTABILIDADE_HIST"] =
                            row2["VALOR_RENT_HIST"].ToString().ToFloat()
                            / row2["VALOR_VENDA"].ToString().ToFloat() * 100;
                    }
                    else
                    {
                        row2["PER_RENTABILIDADE_HIST"] = 0;
                    }

                    // Each output profit column is a sale figure minus the SQL column of the same
                    // name: VALOR_VENDA minus LUCRO_BRUTO_V, and VALOR_VENDA_PRES minus
                    // LUCRO_GERENCIAL. With 50000 and 46000 the first gives 4000.
                    row2["LUCRO_BRUTO_V"] =
                        row2["VALOR_VENDA"].ToString().ToFloat()
                        - row["LUCRO_BRUTO_V"].ToString().ToFloat();

                    row2["LUCRO_GERENCIAL"] =
                        row2["VALOR_VENDA_PRES"].ToString().ToFloat()
                        - row["LUCRO_GERENCIAL"].ToString().ToFloat();

                    // PERC_BRUTO is computed only for a positive LUCRO_BRUTO_V, for example 4000 /
                    // 50000 * 100 = 8. A zero or negative LUCRO_BRUTO_V gives 0.
                    if (row2["LUCRO_BRUTO_V"].ToString().ToFloat() > 0)
                    {
                        row2["PERC_BRUTO"] = row2["LUCRO_BRUTO_V"].ToString().ToFloat() / row2["VALOR_VENDA"].ToString().ToFloat() * 100;
                    }
                    else
                    {
                        row2["PERC_BRUTO"] = 0;
                    }

                    // DTA_REFERENCIA is the movement date passed to the bonus lookup. A value
                    // whose OLE Automation date is zero or negative, DateTime.MinValue included,
                    // is replaced by the current time.
                    DtaAux = row["DTA_REFERENCIA"].ToString().ToDateTime();

                    if (DtaAux.ToOADate() <= 0)
                    {
                        DtaEntradaSaida = DateTime.Now;
                    }
                    else
                    {
                        DtaEntradaSaida = row["DTA_REFERENCIA"].ToString().ToDateTime();
                    }

                    // DTA_FAT_FABRICA gets the same current-time fallback and is passed as the
                    // first date argument to BuscaValorBonus.
                    DtaAux = row["DTA_FAT_FABRICA"].ToString().ToDateTime();
                    if (DtaAux.ToOADate() <= 0)
                    {
                        DtaAux = DateTime.Now;
                    }
                    else
                    {
                        DtaAux = row["DTA_FAT_FABRICA"].ToString().ToDateTime();
                    }

                    // The condition reduces to TIPO_VENDA 'N' or ConsiderarBonusFabricaVD. The
                    // non-short-circuit & evaluates both sides, and neither side has side effects.
                    // Rows that fail the test get a bonus of 0.
                    if (row["TIPO_VENDA"].ToString() == "N" ||
                        (row["TIPO_VENDA"].ToString() != "N" & ConsBonusFabricaVD))
                    {

                        // Both dates go in as strings via DateTime.ToString, so their format
                        // follows the current culture. The last argument is an empty string.
                        row2["VAL_BONUS_FAB"] = cal.BuscaValorBonus(row["VEICULO"].ToString(),
                                                       row["CHASSI"].ToString(),
                                                       row["MODELO"].ToString(),
                                                       row["EDICAO"].ToString(),
                                                       row["PACOTE"].ToString(),
                                                       DtaAux.ToString(),
                                                       DtaEntradaSaida.ToString(),
                                                       row["EMPRESA"].ToString().ToInt(),
                                                       row["ANO_FABRICACAO"].ToString().ToInt(),
                                                       row["ANO_MODELO"].ToString().ToInt(),
                                                       row["PORTAS"].ToString().ToInt(),
                                                       "");
                    }
                    else
                    {
                        row2["VAL_BONUS_FAB"] = 0;
                    }


                    TotalCustoHistorico += row["VALOR_CUSTO_HIST"].ToString().ToFloat();

                    TotalValorVenda += row["VALOR_VENDA"].ToString().ToFloat();
                    // A row is added only after all its columns are set.
                    dataset2.Tables[0].Rows.Add(row2);
                }
            }

            // sql2 runs only after the first loop finishes. It reuses the same dataset variable
            // and the same null and no-table check.
            dataset = Conexao.GetInstance().GetData(sql2);

            if (dataset != null && dataset.Tables.Count > 0)
            {
                foreach (DataRow row in dataset.Tables[0].Rows)
                {

                    DataRow row2 = dataset2.Tables[0].NewRow();
                    // Every amount copied from the query is multiplied by -1, so a VALOR_VENDA of
                    // 50000 appears as -50000 and sums over the table net these rows against the
                    // first query's. CORTESIA, the FI columns and VAL_VENDA_INTERNA are copied
                    // without negation.
                    row2["_ORDEMLINHA"] = "2 - DEVOLUÇÕES";
                    row2["DES_FAMILIA"] = row["DES_FAMILIA"].ToString();
                    row2["MODELO"] = row["MODELO"].ToString();
                    row2["DES_MODELO"] = row["DES_MODELO"].ToString();
                    row2["OPCIONAIS"] = row["OPCIONAIS"].ToString();
                    row2["CHASSI"] = row["CHASSI"].ToString();
                    row2["NOME_VENDEDOR"] = row["NOME_VENDEDOR"].ToString();
                    row2["NOME_CLIENTE"] = row["NOME_CLIENTE"].ToString();
                    row2["CIDADE"] = row["CIDADE"].ToString();
                    row2["REVENDA_NOTA"] = row["REVENDA_NOTA"].ToString().ToInt();
                    row2["NUMERO_NOTA_NFSAIDA"] = row["NUMERO_NOTA_FISCAL"].ToString().ToInt();
                    row2["DTA_VENDA"] = row["DTA_ENTRADA_SAIDA"].ToString().ToDateTime();
                    // DTA_VENDA and DTA_DEVOLUCAO both start as this header's date. DTA_VENDA may
                    // be replaced below by the date of the referenced original header.
                    row2["DTA_DEVOLUCAO"] = row["DTA_ENTRADA_SAIDA"].ToString().ToDateTime();
                    row2["NUMERO_NOTA_NFENTRADA"] = row["NUMERO_NOTA_NFENTRADA"].ToString().ToInt();
                    row2["DTA_ENTRADA"] = row["DTA_ENTRADA"].ToString().ToDateTime();
                    row2["VALOR_VENDA"] = row["VALOR_VENDA"].ToString().ToFloat() * (-1);
                    row2["VALOR_CUSTO_CONTABIL"] = row["VALOR_CUSTO_CONTABIL"].ToString().ToFloat() * (-1);
                    row2["VALOR_CUSTO_PRES"] = row["VALOR_CUSTO_PRES"].ToString().ToFloat() * (-1);
                    row2["VALOR_CUSTO_HIST"] = row["VALOR_CUSTO_HIST"].ToString().ToFloat() * (-1);
                    row2["DEPARTAMENTO"] = row["DEPARTAMENTO"].ToString().ToInt();
                    row2["VEICULO"] = row["VEICULO"].ToString();
                    row2["EMPRESA"] = row["EMPRESA"].ToString();
                    row2["REVENDA"] = row["REVENDA"].ToString();
                    row2["NOVO_USADO"] = row["NOVO_USADO"].ToString();
                    row2["SITUACAO"] = row["SITUACAO"].ToString();
                    row2["TIPO_MOV"] = row["TIPO_MOV"].ToString();
                    row2["PROPOSTA"] = row["PROPOSTA"].ToString();
                    row2["REVENDA_PROPOSTA"] = row["REVENDA_PROPOSTA"].ToString().ToInt();
                    row2["NEGOCIACAO"] = row["NEGOCIACAO"].ToString();
                    row2["CORTESIA"] = row["CORTESIA"].ToString().ToFloat();
                    row2["VAL_FI"] = row["VAL_FI"].ToString().ToFloat();
                    row2["VAL_FI1"] = row["VAL_FI1"].ToString().ToFloat();
                    row2["VAL_FI2"] = row["VAL_FI2"].ToString().ToFloat();
                    row2["VAL_VENDA_INTERNA"] = row["VAL_VENDA_INTERNA"].ToString().ToFloat();

                    // ValorVenda keeps the positive figure (the present value when positive,
                    // otherwise VALOR_VENDA) for the ratios below. Only the stored copies are
                    // negated.
                    if (row["VAL_PRESENTE_VENDA"].ToString().ToFloat() > 0)
                    {
                        ValorVenda = row["VAL_PRESENTE_VENDA"].ToString().ToFloat();
                    }
                    else
                    {
                        ValorVenda = row["VALOR_VENDA"].ToString().ToFloat();
                    }

                    row2["VALOR_VENDA_PRES"] = ValorVenda * (-1);

                    // ValorRentBruta is computed from positive inputs and negated only when
                    // stored. PER_RENTABILIDADE_BRUTA divides the positive pair, so with 50000,
                    // 45000, 500 and 1000 the stored margin is -4500 while the percentage stays
                    // +9.
                    ValorRentBruta = ((ValorVenda
                                    - row["VALOR_CUSTO_CONTABIL"].ToString().ToFloat()
                                    + row2["CORTESIA"].ToString().ToFloat()
                                    - row2["VAL_VENDA_INTERNA"].ToString().ToFloat()));


                    row2["VALOR_RENT_BRUTA"] = ValorRentBruta * (-1);

                    if (row["VALOR_VENDA"].ToString().ToFloat() > 0)
                    {
                        row2["PER_RENTABILIDADE_BRUTA"] =
                        ValorRentBruta / ValorVenda * 100;
                    }
                    else
                    {
                        row2["PER_RENTABILIDADE_BRUTA"] = 0;
                    }

                    // Unlike the gross percentage, PER_RENTABILIDADE_PRES divides the already
                    // negated VALOR_RENT_PRES by the positive ValorVenda. So 50000 and 47000 give
                    // -3000 and -6 percent.
                    row2["VALOR_RENT_PRES"] =
                    (ValorVenda
                    - row["VALOR_CUSTO_PRES"].ToString().ToFloat()) * (-1);

                    if (ValorVenda > 0)
                    {
                        row2["PER_RENTABILIDADE_PRES"] =
                        row2["VALOR_RENT_PRES"].ToString().ToFloat() / ValorVenda * 100;

                    }
                    else
                    {
                        row2["PER_RENTABILIDADE_PRES"] = 0;
                    }

                    // The historical percentage also divides the negated margin by the positive
                    // VALOR_VENDA. For example, (50000 - 41500) * -1 = -8500, which gives -17
                    // percent.
                    row2["VALOR_RENT_HIST"] =
                        (row["VALOR_VENDA"].ToString().ToFloat()
                         - row["VALOR_CUSTO_HIST"].ToString().ToFloat()) * (-1);

                    if (row["VALOR_VENDA"].ToString().ToFloat() > 0)
                    {
                        row2["PER_RENTABILIDADE_HIST"] =
                            row2["VALOR_RENT_HIST"].ToString().ToFloat()
                            / row["VALOR_VENDA"].ToString().ToFloat() * 100;
                    }
                    else
                    {
                        row2["PER_RENTABILIDADE_HIST"] = 0;
                    }

                    // Both profit columns are negated after the subtraction. LUCRO_BRUTO_V
                    // subtracts from the raw VALOR_VENDA, and LUCRO_GERENCIAL from the positive
                    // ValorVenda.
                    row2["LUCRO_BRUTO_V"] =
                        (row["VALOR_VENDA"].ToString().ToFloat()
                        - row["LUCRO_BRUTO_V"].ToString().ToFloat()) * (-1);

                    row2["LUCRO_GERENCIAL"] =
                         (ValorVenda
                        - row["LUCRO_GERENCIAL"].ToString().ToFloat()) * (-1);

                    // Here LUCRO_BRUTO_V is positive only when the SQL figure exceeds VALOR_VENDA,
                    // and it is then divided by the negated VALOR_VENDA. So 50000 and 52000 give
                    // 2000 and a PERC_BRUTO of -4.
                    if (row2["LUCRO_BRUTO_V"].ToString().ToFloat() > 0)
                    {
                        row2["PERC_BRUTO"] = row2["LUCRO_BRUTO_V"].ToString().ToFloat() / row2["VALOR_VENDA"].ToString().ToFloat() * 100;
                    }
                    else
                    {
                        row2["PERC_BRUTO"] = 0;
                    }

                    // The bonus and the original-header lookup happen only when
                    // FATOPERACAO_ORIGINAL is positive. Other rows keep VAL_BONUS_FAB as DBNull
                    // and keep this header's vendor, client and date. Each qualifying row costs
                    // one extra database query.
                    if (row["FATOPERACAO_ORIGINAL"].ToString().ToFloat() > 0)
                    {
                        // With ConsiderarRevenda non-zero, the lookup uses the output row's
                        // EMPRESA and REVENDA, which come from VEI.EMPRESA and VEI.REVENDA_ORIGEM.
                        // Otherwise it uses this header's EMPRESA_NOTA and REVENDA_NOTA.
                        if (ConsRevenda != 0)
                        {
                            auxiliar = row2["EMPRESA"].ToString();
                            auxiliar2 = row2["REVENDA"].ToString();
                        }
                        else
                        {
                            auxiliar = row["EMPRESA_NOTA"].ToString();
                            auxiliar2 = row["REVENDA_NOTA"].ToString();
                        }

                        // The lookup reads the vendor name, client name, date and note number of
                        // the header whose FATOPERACAO equals FATOPERACAO_ORIGINAL. Because of the
                        // inner joins, a header without a qualifying vendor or client returns no
                        // row and leaves the output unchanged.
                        string consultaVenda = " SELECT " +
                                    "   VEN.NOME, " +
                                    "   CLI.NOME AS NOMECLI, " +
                                    "   FMC.DTA_ENTRADA_SAIDA, " +
                                    "   FMC.NUMERO_NOTA_FISCAL " +
                                    " FROM " +
                                    "   FAT_MOVIMENTO_CAPA FMC " +
                                    "   INNER JOIN FAT_NOTAS_VENDEDOR FNV ON (FMC.EMPRESA = FNV.EMPRESA) AND (FMC.REVENDA = FNV.REVENDA)" +
                          "              AND (FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL) AND (FMC.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL) " +
                          "              AND (FMC.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO) AND (FMC.CONTADOR = FNV.CONTADOR) " + SQLVendedorUtilizarVendedorContrato +
                                        " INNER JOIN FAT_VENDEDOR VEN ON (FNV.EMPRESA = VEN.EMPRESA) AND (FNV.REVENDA = VEN.REVENDA) AND (FNV.VENDEDOR = VEN.VENDEDOR) " +
                                    "   INNER JOIN FAT_CLIENTE CLI ON (FMC.CLIENTE = CLI.CLIENTE) " +
                                    " WHERE FMC.FATOPERACAO = " + row["FATOPERACAO_ORIGINAL"].ToString();


                        // EMPRESA_ORIGEM/REVENDA_ORIGEM are compared only when a company filter is
                        // set and ConsiderarRevenda is non-zero. In every other case the values
                        // chosen above are compared with FMC.EMPRESA and FMC.REVENDA.
                        if (empresaRevendaAux != "" && !DepartamentoVeiculo)
                        {
                            if (ConsRevenda != 0)
                            {
                                consultaVenda = consultaVenda + " and FMC.EMPRESA_ORIGEM = " + auxiliar + " and FMC.REVENDA_ORIGEM = " + auxiliar2;

                            }
                            else
                            {
                                consultaVenda = consultaVenda + " and FMC.EMPRESA = " + auxiliar + " and FMC.REVENDA = " + auxiliar2;
                            }
                        }
                        else
                        {
                            consultaVenda = consultaVenda + " and FMC.EMPRESA = " + auxiliar + " and FMC.REVENDA = " + auxiliar2;
                        }

                        // Only the first returned row is used, and it replaces NOME_VENDEDOR,
                        // NOME_CLIENTE and DTA_VENDA.
                        DataSet dataset3 = Conexao.GetInstance().GetData(consultaVenda);
                        if (dataset3 != null && dataset3.Tables.Count > 0 && dataset3.Tables[0].Rows.Count > 0)
                        {
                            row2["NOME_VENDEDOR"] = dataset3.Tables[0].Rows[0]["NOME"].ToString();
                            row2["NOME_CLIENTE"] = dataset3.Tables[0].Rows[0]["NOMECLI"].ToString();
                            row2["DTA_VENDA"] = dataset3.Tables[0].Rows[0]["DTA_ENTRADA_SAIDA"].ToString().ToDateTime();
                            row2["NUMERO_NOTA_NFSAIDA"] = row["NUMERO_NOTA_FISCAL"].ToString().ToInt();

                        }

                        // The bonus date is DTA_VENDA after the lookup: the original header's date
                        // when a row was found, and this header's date otherwise. The same
                        // current-time fallback as in the first loop applies.
                        if (row2["DTA_VENDA"].ToString().ToDateTime().ToOADate() <= 0)
                        {
                            DtaEntradaSaida = System.DateTime.Now;
                        }
                        else
                        {
                            DtaEntradaSaida = row2["DTA_VENDA"].ToString().ToDateTime();
                        }

                        if (row["DTA_FAT_FABRICA"].ToString().ToDateTime().ToOADate() <= 0)
                        {
                            DtaAux = System.DateTime.Now;
                        }
                        else
                        {
                            DtaAux = row["DTA_FAT_FABRICA"].ToString().ToDateTime();

                        }


                        // The eligibility rule is the same as in the first loop. The bonus is
                        // negated so that it offsets the first query's bonus in totals.
                        if (row["TIPO_VENDA"].ToString() == "N" ||
                            (row["TIPO_VENDA"].ToString() != "N" & ConsBonusFabricaVD))
                        {

                            row2["VAL_BONUS_FAB"] = cal.BuscaValorBonus(row["VEICULO"].ToString(),
                                                           row["CHASSI"].ToString(),
                                                           row["MODELO"].ToString(),
                                                           row["EDICAO"].ToString(),
                                                           row["PACOTE"].ToString(),
                                                           DtaAux.ToString(),
                                                           DtaEntradaSaida.ToString(),
                                                           row["EMPRESA"].ToString().ToInt(),
                                                           row["ANO_FABRICACAO"].ToString().ToInt(),
                                                           row["ANO_MODELO"].ToString().ToInt(),
                                                           row["PORTAS"].ToString().ToInt(),
                                                           "") * (-1);
                        }
                        else
                        {
                            row2["VAL_BONUS_FAB"] = 0;
                        }
                    }

                    dataset2.Tables[0].Rows.Add(row2);
                }
            }

            // dataset2 holds only this table, with the first query's rows followed by the
            // second's, each in the order its query returned them.
            return dataset2.Tables[0];
        }

        /// <summary>
        /// Builds the body of an SQL IN list from comma-separated text. Items are trimmed and blank
        /// items are dropped. An item that parses as a long under the invariant culture is emitted
        /// bare, signed values such as -3 included. Every other item is quoted, and a number too
        /// large for long counts as another item. Empty input, or input of only blanks and commas,
        /// returns "".
        /// </summary>
        private static string MontaListaIn(string lista)
        {
            var itens = lista.Split(',')
                .Select(i => i.Trim())
                .Where(i => i != "")
                .Select(i =>
                {
                    if (long.TryParse(i, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out _))
                        return i;
                    // An item already wrapped in one pair of single quotes loses that pair, then
                    // any inner quotes are doubled and the item is wrapped again. For " 10,
                    // ,AB,'CD', E'F" the result is "10,'AB','CD','E''F'".
                    if (i.Length >= 2 && i[0] == '\'' && i[i.Length - 1] == '\'')
                        i = i.Substring(1, i.Length - 2);
                    return "'" + i.Replace("'", "''") + "'";
                });
            // string.Join enumerates the lazy query here, exactly once.
            return string.Join(",", itens);
        }

    }
}
