/*
 * Works out a numeric credit status code for a workshop attendance or service order. It runs a
 * chain of SQL queries through Conexao.GetInstance().GetData against FIN_PARAMETRO, OFI_PARAMETRO,
 * client or client-group credit data and open title balances. The static method builds each query
 * by string concatenation, reads the DataSet rows and keeps a running result in mRetorno that
 * later checks overwrite, so the order of the checks decides the returned code. The department
 * origin, client grouping and accepted payment types are read first because every later query
 * depends on them. The limit check can return 3 at once when monthly limits are on and
 * installments are passed.
 */
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Utils;

namespace MelveLin.Geral
{
    //Class to objectify functions from FUNCOES_GERAIS module
    public partial class FuncoesGerais : BaseModulo
    {
        /// <summary>
        /// Returns 0 when no check fires, otherwise the code from the last check that fired. The
        /// codes are 10 to 13 from BLOQUEIO_CREDITO, 1 or 2 from SITUACAO_CREDITO, 3 when the
        /// balance exceeds LIMITE_CREDITO, 4 when overdue days exceed the parameter, 8 for titles
        /// in status CD, and 9 when days since DTA_ULTIMO_MOVIMENTO exceed the PF or PJ parameter.
        /// pStatus selects which overdue checks run, and parcelas matters only when the monthly
        /// limit parameter is on.
        /// </summary>
        public static int VerificaCreditoClienteA(int pEmpresa, int pRevenda, long pContato, int pContador, int pNroOS,
                                           int pCliente, int pStatus, string pTipoServicoOS, DateTime pDataProcessamento, List<ParcelaCondicaoPagamento> parcelas = null)
        {
            int mRetorno = 0;
            // mOrigem holds the IDENTIFICACAO of the attendance's department. The value "O"
            // selects the OFICINA day-block flag and is the only origin for which the
            // last-movement check runs.
            string mOrigem = string.Empty;
            // mTipos and mTipos1 become SQL fragments appended after a TIPO column. mTipos can
            // list card, cheque and receivable types as enabled in FIN_PARAMETRO, while mTipos1
            // can list only CH and CR, so card titles never enter the cheque-return and overdue
            // queries through an IN list.
            string mTipos = string.Empty;
            string mTipos1 = string.Empty;
            // mBloqueio receives BLOQUEIO_CREDITO and mBloqueioOrc receives SITUACAO_CREDITO. An
            // empty mBloqueio, as when no credit row is found, skips every check inside the credit
            // block.
            string mBloqueio = string.Empty;
            string mBloqueioOrc = string.Empty;
            string mComando = string.Empty;
            string mConceito;
            // These balance terms feed the comparison mTitulos - (mTitRec + mDevTit) + mDevChq +
            // mAdiantamento > mLimite. Each holds the last VALOR read from its SUM query.
            double mLimite = 0;
            double mTitulos = 0;
            double mTitRec = 0;
            double mDevTit = 0;
            double mDevChq = 0;
            double mAdiantamento = 0;
            bool mUtilizaGrupo = false;
            // mLimMensal switches the limit check to a per-month calculation, which only runs when
            // parcelas is also non-null and non-empty.
            bool mLimMensal = false;
            bool mCondicao = false;
            bool mTestaVenc = false;
            bool mFlagRetorno = false;
            int mGrupoCliente = 0;
            int mDiasParcela = 0;
            // mDiasBloqueio is the allowed number of overdue days, with -1 meaning the
            // overdue-days check is skipped. mDiasInad collects the largest overdue day count
            // found among the listed titles.
            int mDiasBloqueio = 0;
            int mDiasInad = 0;
            int mPessoaFisicaSemPass = 0;
            int mPessoaJuridicaSemPass = 0;
            DateTime mDataRef;
            DateTime mDataFinal;
            // Doubling single quotes lets the service type sit inside a quoted SQL literal. When
            // pTipoServicoOS is null, the null-conditional yields null, and concatenating null
            // into the query gives an empty literal ''.
            string mTipoServicoOS = pTipoServicoOS?.Replace("'", "''");

            // Reads the department identification of the attendance matching pEmpresa, pRevenda
            // and pContato. With several rows the last one wins; with none, mOrigem stays empty
            // and is treated as any origin other than "O".
            mComando = "select D.IDENTIFICACAO       " +
                      "from GER_DEPARTAMENTO D,        " +
                      "     OFI_ATENDIMENTO O    " +
                      "where O.EMPRESA = " + pEmpresa + "   " +
                      "  and O.REVENDA = " + pRevenda + "   " +
                      "  and O.CONTATO = " + pContato + "   " +
                      "  and D.EMPRESA = O.EMPRESA   " +
                      "  and D.REVENDA = O.REVENDA   " +
                      "  and D.DEPARTAMENTO = O.DEPARTAMENTO";
            // Each query result is read inside a using block, so the DataSet is disposed when the
            // block ends. The same pattern repeats for every query below.
            using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
            {
                foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                {
                    mOrigem = registro["IDENTIFICACAO"].ToString();
                }
            }

            // For status 3, the latest GER_APROVACAO entry is read. It is keyed through the
            // service order's contact when pNroOS is positive, or through pContato otherwise, and
            // the MAX(APROVACAO) subquery picks the highest approval number for that contact.
            if (pStatus == 3)
            {
                if (pNroOS > 0)
                {
                    mComando = "Select APR.APROVADO from GER_APROVACAO APR, OFI_ORDEM_SERVICO OS " +
                               "where OS.EMPRESA  = " + pEmpresa + "   " +
                               "  and OS.REVENDA  = " + pRevenda + "   " +
                               "  and OS.NRO_OS   = " + pNroOS + "   " +
                               "  and APR.EMPRESA = OS.EMPRESA   " +
                               "  and APR.REVENDA = OS.REVENDA   " +
                               "  and APR.CONTATO = OS.CONTATO   " +
                               "  and APR.APROVACAO = (Select MAX(APROVACAO) from GER_APROVACAO where EMPRESA = OS.EMPRESA   " +
                               "                      and REVENDA = OS.REVENDA   " +
                               "                      and CONTATO = OS.CONTATO)";
                }
                else
                {
                    mComando = "Select APROVADO from GER_APROVACAO " +
                               "where EMPRESA   = " + pEmpresa + "   " +
                               "  and REVENDA   = " + pRevenda + "   " +
                               "  and APROVACAO = (Select MAX(APROVACAO) from GER_APROVACAO " +
                               "                    where EMPRESA = " + pEmpresa + "   " +
                               "                      and REVENDA = " + pRevenda + "   " +
                               "                      and CONTATO = " + pContato + ")";
                }
                using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                {
                    foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                    {
                        if (registro["APROVADO"].ToString() == "S")
                        {
                            break;
                        }
                    }
                }
            }

            // Both parameter flags start false and are only ever set to true. With several
            // FIN_PARAMETRO rows, any row marked S turns the feature on.
            mUtilizaGrupo = false;
            mComando = " select UTILIZAR_LIMITE_GRUPO, LIMITE_CREDITO_MENSAL " +
                     "    from FIN_PARAMETRO  " +
                     "   where EMPRESA = " + pEmpresa + "    " +
                     "     and REVENDA = " + pRevenda;
            using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
            {
                foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                {
                    if (registro["UTILIZAR_LIMITE_GRUPO"].ToString() == "S")
                    {
                        mUtilizaGrupo = true;
                    }
                    if (registro["LIMITE_CREDITO_MENSAL"].ToString() == "S")
                    {
                        mLimMensal = true;
                    }
                }
            }
            // Grouping is kept only when the client has a positive GRUPO_CLIENTE; otherwise it is
            // switched off and all later sums use pCliente alone. If FAT_CLIENTE returns no row,
            // mUtilizaGrupo stays true with mGrupoCliente still 0.
            if (mUtilizaGrupo)
            {
                mComando = " select GRUPO_CLIENTE " +
                          "   from FAT_CLIENTE   " +
                          "  where CLIENTE = " + pCliente;

                using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                {
                    foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                    {
                        if (registro["GRUPO_CLIENTE"].ToString().ToInt() > 0)
                        {
                            mGrupoCliente = registro["GRUPO_CLIENTE"].ToString().ToInt();
                        }
                        else
                        {
                            mUtilizaGrupo = false;
                        }
                    }
                }
            }

            // Each enabled flag appends a quoted type code plus a trailing comma, and the comma is
            // stripped below. The cheque line assigns mTipos1 where mTipos appends; for a first
            // row the two behave the same because mTipos1 starts empty.
            mComando = " select CONS_LIMITECRED_CARTAO," +
                              "CONS_LIMITECRED_CHEQUE,    " +
                              "CONS_LIMITECRED_CTARECEBER " +
                     "   from FIN_PARAMETRO  " +
                     "  where EMPRESA = " + pEmpresa + "    " +
                     "    and REVENDA = " + pRevenda;
            using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
            {
                foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                {
                    //Tipo de pagamento usado para consultar títulos em aberto
                    if (registro["CONS_LIMITECRED_CARTAO"].ToString() == "S")
                    {
                        mTipos = mTipos + "'CT'" + ",";
                    }
                    if (registro["CONS_LIMITECRED_CHEQUE"].ToString() == "S")
                    {
                        mTipos = mTipos + "'CH'" + ",";
                        mTipos1 = "'CH'" + ",";
                    }
                    if (registro["CONS_LIMITECRED_CTARECEBER"].ToString() == "S")
                    {
                        mTipos = mTipos + "'CR'" + ",";
                        mTipos1 = mTipos1 + "'CR'" + ",";
                    }
                }
            }

            // Drops the trailing comma and wraps the list: with card and cheque enabled,
            // "'CT','CH'," becomes "IN ('CT','CH')". With nothing enabled, the fragment becomes a
            // NOT IN list of seven codes, so the sums then cover only titles of other types.
            if (!string.IsNullOrEmpty(mTipos.Trim()))
            {
                mTipos = mTipos.Substring(0, mTipos.Length - 1);
                mTipos = $"IN ({mTipos})";
            }
            else
            {
                mTipos = "NOT IN ('CR', 'CT', 'CH', 'AD', 'BC', 'CX', 'CP')";
            }

            // mTipos1 gets the same shaping. With only card enabled, mTipos is "IN ('CT')" while
            // mTipos1 has no entries and falls back to the NOT IN list.
            if (!string.IsNullOrEmpty(mTipos1.Trim()))
            {
                mTipos1 = mTipos1.Substring(0, mTipos1.Length - 1);
                mTipos1 = $"IN ({mTipos1})";
            }
            else
            {
                mTipos1 = "NOT IN ('CR', 'CT', 'CH', 'AD', 'BC', 'CX', 'CP')";
            }

            // Credit situation, block code, concept and limit come from FAT_GRUPO_CLIENTE when
            // grouping is active, and from FAT_CLIENTE otherwise.
            if (mUtilizaGrupo)
            {
                mComando = " select SITUACAO_CREDITO,         " +
                           "        BLOQUEIO_CREDITO,         " +
                           "        CONCEITO,                 " +
                           "        LIMITE_CREDITO       " +
                           "   from FAT_GRUPO_CLIENTE   " +
                           "  where GRUPO_CLIENTE =   " + mGrupoCliente;
            }
            else
            {
                mComando = " select SITUACAO_CREDITO,         " +
                           "        BLOQUEIO_CREDITO,         " +
                           "        CONCEITO,                 " +
                           "        LIMITE_CREDITO       " +
                           "   from FAT_CLIENTE         " +
                           "  where CLIENTE =         " + pCliente;
            }

            using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
            {
                foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                {
                    // The last row read wins. If no row matches, both codes stay empty and mLimite
                    // stays 0.
                    mBloqueioOrc = registro["SITUACAO_CREDITO"].ToString();
                    mBloqueio = registro["BLOQUEIO_CREDITO"].ToString();
                    mConceito = registro["CONCEITO"].ToString();
                    mLimite = registro["LIMITE_CREDITO"].ToString().ToFloat();
                }
            }

            // The credit block runs only for a non-empty block code other than "0". The emptiness
            // test also keeps mBloqueio[0] from indexing an empty string; since & evaluates both
            // sides, the order of the two tests does not change the result.
            if (mBloqueio != "0" & !string.IsNullOrEmpty(mBloqueio))
            {
                // Only the first character is mapped: "2" gives 10, "3" gives 11, "4" gives 12 and
                // "5" gives 13, while "1" or any other character leaves mRetorno at 0. Any later
                // check in the block can still replace these codes.
                switch (mBloqueio[0])
                {
                    case '2':
                        mRetorno = 10;
                        break;
                    case '3':
                        mRetorno = 11;
                        break;
                    case '4':
                        mRetorno = 12;
                        break;
                    case '5':
                        mRetorno = 13;
                        break;
                }

                // mCondicao becomes true if the attendance has any payment form whose condition
                // has TIPO_PAGTO P, F or N. A positive pContador narrows the search to that
                // counter.
                mComando = " Select FP.CONDICAO, CP.TIPO_PAGTO from OFI_FORMA_PAGAMENTO FP" +
                           ", FAT_CONDICAO_PAGAMENTO CP where FP.EMPRESA  = " + pEmpresa + "   " +
                           "  and FP.REVENDA  = " + pRevenda + "   " +
                           "  and FP.CONTATO  = " + pContato + "   " +
                           "  and CP.EMPRESA  = FP.EMPRESA   " +
                           "  and CP.CONDICAO = FP.CONDICAO   " +
                           "  and CP.TIPO_PAGTO in ('P', 'F', 'N') ";
                if (pContador > 0)
                {
                    mComando = mComando + "   and FP.CONTADOR = " + pContador;
                }

                using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                {
                    foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                    {
                        mCondicao = true;
                    }
                }

                // The service-order payment forms for the same service type are checked the same
                // way and can also set mCondicao. The flag is never reset to false, so either
                // source is enough.
                mComando = "Select FP.CONDICAO, CP.TIPO_PAGTO " +
                           " from OFI_FORMA_PAGAMENTO_OS FP" +
                           ", FAT_CONDICAO_PAGAMENTO CP where FP.EMPRESA  = " + pEmpresa + "   " +
                           "  and FP.REVENDA  = " + pRevenda + "   " +
                           "  and FP.NRO_OS   = " + pNroOS + "   " +
                           "  and FP.TIPO_SERVICO_OS = '" + mTipoServicoOS + "'   " +
                           "  and CP.EMPRESA  = FP.EMPRESA   " +
                           "  and CP.CONDICAO = FP.CONDICAO   " +
                           "  and CP.TIPO_PAGTO in ('P', 'F', 'N')";

                using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                {
                    foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                    {
                        mCondicao = true;
                    }
                }

                // A situation of "0" with a qualifying condition replaces the block-code result
                // with 1.
                if (mBloqueioOrc == "0" & mCondicao)
                {
                    mRetorno = 1;
                }

                // Example: block code "3" first gives 11. With situation "1" and a qualifying
                // condition, 11 is replaced by 2, because "3" is neither "0" nor "1".
                if (mBloqueioOrc == "1" & mCondicao & mBloqueio != "0" & mBloqueio != "1")
                {
                    mRetorno = 2;
                }

                // The limit check only runs when a qualifying payment condition was found.
                if (mCondicao)
                {
                    // With the monthly limit on and installments passed, each iteration sums the
                    // client or group balance for one calendar month. It returns 3 at once if the
                    // balance exceeds the limit, which skips the overdue, CD-status and
                    // last-movement checks that follow.
                    if (mLimMensal && parcelas != null && parcelas.Count > 0)
                    {
                        foreach (var parcela in parcelas)
                        {
                            var dataVencimento = pDataProcessamento.AddDays(mDiasParcela);
                            // mDataRef is built from 1 and the due date's month and year. Adding
                            // one month and subtracting one day gives the window end, so a start
                            // of 1 March gives an end of 31 March.
                            mDataRef = new Infra.Utils.DateTimeBeltaro(1, dataVencimento.Month, dataVencimento.Year, 0, 0, 0).ToDateTime();
                            mDataFinal = mDataRef.AddMonths(1);
                            mDataFinal = mDataFinal.AddDays(-1);


                            // Sums the face value of non-cancelled titles of the accepted types
                            // that fall due in the month window. Titles whose operation matches a
                            // FAT_MOVIMENTO_CAPA row with a contact of ORIGEM V are left out, and
                            // the other sums below apply a comparable exclusion.
                            mComando = "Select SUM(FTI.VAL_TITULO) VALOR " +
                                       " from FIN_TITULO FTI";
                            // With grouping on, the client filter becomes a subquery over every
                            // client of the group, so the balance covers the whole group rather
                            // than pCliente alone.
                            if (mUtilizaGrupo)
                            {
                                mComando = mComando + " where FTI.CLIENTE in (Select CLIENTE from FAT_CLIENTE" +
                                                      "                       where GRUPO_CLIENTE = " + mGrupoCliente + ")";
                            }
                            else
                            {
                                mComando = mComando + " where FTI.CLIENTE  = " + pCliente;
                            }
                            mComando = mComando + "   and FTI.DTA_VENCIMENTO between " + CNPUtils.DataPSql(mDataRef, Conexao.BancoDados()) +
                                                               "   and " + CNPUtils.DataPSql(mDataFinal, Conexao.BancoDados()) +
                                                               "   and FTI.STATUS <> 'CA'" +
                                                               "   and FTI.TIPO  " + mTipos +
                                                               "   and not exists (" +
                                                               "           select FMC.CLIENTE " +
                                                               "           from FAT_MOVIMENTO_CAPA FMC " +
                                                               "             inner join CAC_CONTATO CCO on (FMC.EMPRESA = CCO.EMPRESA" +
                                                               "                                     AND FMC.REVENDA = CCO.REVENDA" +
                                                               "                                     AND FMC.CONTATO = CCO.CONTATO)" +
                                                               "           where FTI.EMPRESA  = FMC.EMPRESA" +
                                                               "             and FTI.REVENDA  = FMC.REVENDA" +
                                                               "             and FTI.OPERACAO = FMC.OPERACAO" +
                                                               "             and CCO.ORIGEM   = 'V') ";

                            using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                            {
                                foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                                {
                                    // mTitulos is reassigned on every installment iteration, so
                                    // each comparison uses only that month's sums.
                                    mTitulos = registro["VALOR"].ToString().ToFloat();
                                }
                            }

                            // Paid amounts are filtered twice, to TIPO CH or CR and to mTipos, so
                            // only types in both lists count; a card-only setting therefore gives
                            // no paid amount here. The payment's title must also fall due within
                            // the same month window.
                            mComando = "Select SUM(FTP.VAL_PAGAMENTO) VALOR from FIN_TITULO_PAGAMENTO FTP ";
                            if (mUtilizaGrupo)
                            {
                                mComando = mComando + "where FTP.CLIENTE in (Select CLIENTE from FAT_CLIENTE" +
                                                      "                       where GRUPO_CLIENTE = " + mGrupoCliente + ")";
                            }
                            else
                            {
                                mComando = mComando + "where FTP.CLIENTE = " + pCliente;
                            }
                            mComando = mComando + "   and FTP.TIPO IN ( 'CH','CR')" +
                                                               "   and FTP.TITULO not in (select FTI.TITULO from FIN_TITULO FTI " +
                                                               "   inner join FAT_MOVIMENTO_CAPA FMC " +
                                                               "   ON (FTI.EMPRESA = FMC.EMPRESA " +
                                                               "   AND FTI.REVENDA = FMC.REVENDA " +
                                                               "   AND FTI.OPERACAO = FMC.OPERACAO) " +
                                                               "   where FTI.EMPRESA = FTP.EMPRESA " +
                                                               "   and FTI.REVENDA = FTP.REVENDA " +
                                                               "   and FTI.TITULO = FTP.TITULO " +
                                                               "   and FTI.DUPLICATA = FTP.DUPLICATA " +
                                                               "   and FTI.CLIENTE = FTP.CLIENTE " +
                                                               "   and FTI.TIPO = FTP.TIPO " +
                                                               "   and exists (select EMPRESA, REVENDA, CONTATO from CAC_CONTATO CCO " +
                                                               "   where CCO.ORIGEM = 'V' " +
                                                               "   and FMC.EMPRESA = CCO.EMPRESA " +
                                                               "   AND FMC.REVENDA = CCO.REVENDA " +
                                                               "   AND FMC.CONTATO = CCO.CONTATO)) " +
                                                               "   and FTP.TIPO " + mTipos +
                                                               "   and exists (select FTI.TITULO from FIN_TITULO FTI " +
                                                               "   where FTI.EMPRESA = FTP.EMPRESA " +
                                                               "   and FTI.REVENDA = FTP.REVENDA " +
                                                               "   and FTI.TITULO = FTP.TITULO " +
                                                               "   and FTI.DUPLICATA = FTP.DUPLICATA " +
                                                               "   and FTI.CLIENTE = FTP.CLIENTE " +
                                                               "   and FTI.TIPO = FTP.TIPO " +
                                                               "   and FTI.DTA_VENCIMENTO between " + CNPUtils.DataPSql(mDataRef, Conexao.BancoDados()) +
                                                               "   and " + CNPUtils.DataPSql(mDataFinal, Conexao.BancoDados()) +
                                                               "   and not exists (select FMC.NUMERO_NOTA_FISCAL " +
                                                               "                    from FAT_MOVIMENTO_CAPA FMC " +
                                                               "                      inner join CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA " +
                                                               "                    AND FMC.REVENDA = CCO.REVENDA " +
                                                               "                     AND FMC.CONTATO = CCO.CONTATO) " +
                                                               "                    where CCO.ORIGEM    = 'V'" +
                                                               "                   and   FTI.EMPRESA = FMC.EMPRESA" +
                                                               "                      and   FTI.REVENDA = FMC.REVENDA" +
                                                               "                      and   FTI.OPERACAO = FMC.OPERACAO))";
                            using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                            {
                                foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                                {
                                    mTitRec = registro["VALOR"].ToString().ToFloat();
                                }
                            }

                            // Returned-title amounts are joined to FIN_TITULO on all key columns
                            // so the title's due date can be limited to the month window.
                            mComando = "Select SUM(FDE.VAL_DEVOLUCAO) VALOR " +
                                       " from FIN_DEVOLUCAO FDE,        FIN_TITULO FTI " +
                                       "    ";
                            if (mUtilizaGrupo)
                            {
                                mComando = mComando + " where FDE.CLIENTE in (Select CLIENTE from FAT_CLIENTE" +
                                                      "                       where GRUPO_CLIENTE = " + mGrupoCliente + ")";
                            }
                            else
                            {
                                mComando = mComando + " where FDE.CLIENTE  = " + pCliente;
                            }
                            mComando = mComando + "   and FTI.EMPRESA = FDE.EMPRESA" +
                                                               "   and FTI.REVENDA = FDE.REVENDA" +
                                                               "   and FTI.TITULO  = FDE.TITULO " +
                                                               "   and FTI.DUPLICATA = FDE.DUPLICATA" +
                                                               "   and FTI.CLIENTE = FDE.CLIENTE" +
                                                               "   and FTI.TIPO    = FDE.TIPO   " +
                                                               "   and FTI.DTA_VENCIMENTO between " + CNPUtils.DataPSql(mDataRef, Conexao.BancoDados()) +
                                                               "    and " + CNPUtils.DataPSql(mDataFinal, Conexao.BancoDados()) + "   " +
                                                               "and FDE.TIPO  " + mTipos +
                                                               "   and not exists (select FMC.NUMERO_NOTA_FISCAL " +
                                                               "                   from  FAT_MOVIMENTO_CAPA FMC " +
                                                               "                       inner join CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA " +
                                                               "                     AND FMC.REVENDA = CCO.REVENDA " +
                                                               "                     AND FMC.CONTATO = CCO.CONTATO) " +
                                                               "                   where CCO.ORIGEM    = 'V'" +
                                                               "                  and   FTI.EMPRESA = FMC.EMPRESA" +
                                                               "                     and   FTI.REVENDA = FMC.REVENDA" +
                                                               "                     and   FTI.OPERACAO = FMC.OPERACAO )";
                            using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                            {
                                foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                                {
                                    mDevTit = registro["VALOR"].ToString().ToFloat();
                                }
                            }
                            // Cheque-return amounts use mTipos1, so only cheque and receivable
                            // types count. Unlike the other returns, this value is added to the
                            // balance rather than subtracted.
                            mComando = "Select SUM(FDC.VAL_DEVOLUCAO) VALOR " +
                                       " from FIN_DEVOLUCAO_CHEQUE FDC,       FIN_TITULO FTI" +
                                       "         ";
                            if (mUtilizaGrupo)
                            {
                                mComando = mComando + " where FDC.CLIENTE in (Select CLIENTE from FAT_CLIENTE" +
                                                      "                        where GRUPO_CLIENTE = " + mGrupoCliente + ")";
                            }
                            else
                            {
                                mComando = mComando + " where FDC.CLIENTE  = " + pCliente;
                            }
                            mComando = mComando + "   and FTI.EMPRESA = FDC.EMPRESA" +
                                                               "   and FTI.REVENDA = FDC.REVENDA" +
                                                               "   and FTI.TITULO  = FDC.TITULO " +
                                                               "   and FTI.DUPLICATA = FDC.DUPLICATA" +
                                                               "   and FTI.CLIENTE = FDC.CLIENTE" +
                                                               "   and FTI.TIPO    = FDC.TIPO   " +
                                                               "   and FTI.DTA_VENCIMENTO between " + CNPUtils.DataPSql(mDataRef, Conexao.BancoDados()) +
                                                               "   and " + CNPUtils.DataPSql(mDataFinal, Conexao.BancoDados()) + "   " +
                                                               "and FDC.TIPO  " + mTipos1 +
                                                               "   and not exists (select FMC.NUMERO_NOTA_FISCAL " +
                                                               "                    from FAT_MOVIMENTO_CAPA FMC " +
                                                               "                      inner join CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA " +
                                                               "                    AND FMC.REVENDA = CCO.REVENDA " +
                                                               "                     AND FMC.CONTATO = CCO.CONTATO) " +
                                                               "                   where CCO.ORIGEM    = 'V'" +
                                                               "                  and   FTI.EMPRESA   = FMC.EMPRESA" +
                                                               "                    and   FTI.REVENDA   = FMC.REVENDA" +
                                                               "                    and   FTI.OPERACAO  = FMC.OPERACAO )";

                            using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                            {
                                foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                                {
                                    mDevChq = registro["VALOR"].ToString().ToFloat();
                                }
                            }
                            // Example: titles 5000, paid 1000, returned 200, returned cheques 300
                            // and advance 0 give 5000 - 1200 + 300 = 4100, which exceeds a limit
                            // of 4000 and returns 3. mAdiantamento is only assigned in the other
                            // branch, so here it keeps its initial 0.
                            if ((mTitulos - (mTitRec + mDevTit) + mDevChq + mAdiantamento) > mLimite)
                            {
                                return 3;
                            }
                        }
                    }
                    else
                    {
                        // Without the monthly path, the whole open balance is compared. The
                        // advance is first read as the sum of the attendance payment forms with
                        // ORIGEM P, and a positive pContador narrows it to that counter.
                        mComando = "Select SUM(VALOR) VALOR " +
                                   " from OFI_FORMA_PAGAMENTO " +
                                   " where EMPRESA  = " + pEmpresa + "   " +
                                   "  and REVENDA   = " + pRevenda + "   " +
                                   "  and CONTATO   = " + pContato + "   " +
                                   "  and ORIGEM    = 'P'";
                        if (pContador > 0)
                        {
                            mComando = mComando + "   and CONTADOR = " + pContador;
                        }
                        using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                        {
                            foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                            {
                                mAdiantamento = registro["VALOR"].ToString().ToFloat();
                            }
                        }

                        // For a service order, the advance is read again from the OS payment forms
                        // with ORIGEM G for the same service type. That sum replaces the
                        // attendance value rather than adding to it.
                        if (pNroOS > 0)
                        {
                            mComando = "Select SUM(VALOR) VALOR " +
                                       " from OFI_FORMA_PAGAMENTO_OS" +
                                       " where EMPRESA  = " + pEmpresa + "   " +
                                       "  and REVENDA  = " + pRevenda + "   " +
                                       "  and NRO_OS   = " + pNroOS + "   " +
                                       "  and TIPO_SERVICO_OS = '" + mTipoServicoOS + "'   " +
                                       "  and ORIGEM   = 'G'";
                            using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                            {
                                foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                                {
                                    mAdiantamento = registro["VALOR"].ToString().ToFloat();
                                }
                            }
                        }

                        // Uses the same title sum as the monthly path but with no due-date window,
                        // so every non-cancelled title of the accepted types counts.
                        mComando = "Select SUM(FTI.VAL_TITULO) VALOR " +
                                   " from FIN_TITULO FTI";
                        if (mUtilizaGrupo)
                        {
                            mComando = mComando + " where FTI.CLIENTE in (Select CLIENTE from FAT_CLIENTE" +
                                                  "                        where GRUPO_CLIENTE = " + mGrupoCliente + ")";
                        }
                        else
                        {
                            mComando = mComando + " where FTI.CLIENTE  = " + pCliente;
                        }
                        mComando = mComando + "   and FTI.STATUS <> 'CA'" +
                                                           "   and FTI.TIPO  " + mTipos +
                                                           "   and not exists (" +
                                                           "           select FMC.CLIENTE " +
                                                           "           from FAT_MOVIMENTO_CAPA FMC " +
                                                           "             inner join CAC_CONTATO CCO on (FMC.EMPRESA = CCO.EMPRESA" +
                                                           "                                     AND FMC.REVENDA = CCO.REVENDA" +
                                                           "                                     AND FMC.CONTATO = CCO.CONTATO)" +
                                                           "           where FTI.EMPRESA  = FMC.EMPRESA" +
                                                           "             and FTI.REVENDA  = FMC.REVENDA" +
                                                           "             and FTI.OPERACAO = FMC.OPERACAO" +
                                                           "             and CCO.ORIGEM   = 'V') ";
                        using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                        {
                            foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                            {
                                mTitulos = registro["VALOR"].ToString().ToFloat();
                            }
                        }

                        // Here the paid amount is filtered only by mTipos and drops titles through
                        // NOT IN on TITULO. The excluded titles are those linked through
                        // FAT_MOVIMENTO_CAPA to a contact of ORIGEM V.
                        mComando = "Select SUM(FTP.VAL_PAGAMENTO) VALOR " +
                                   " from FIN_TITULO_PAGAMENTO FTP";
                        if (mUtilizaGrupo)
                        {
                            mComando = mComando + " where FTP.CLIENTE in (Select CLIENTE from FAT_CLIENTE" +
                                                  "                       where GRUPO_CLIENTE = " + mGrupoCliente + ")";
                        }
                        else
                        {
                            mComando = mComando + " where FTP.CLIENTE  = " + pCliente;
                        }
                        mComando = mComando + "   and FTP.TIPO " + mTipos +
                                                              "   and FTP.TITULO not in (select FTI.TITULO " +
                                                              "                          from FIN_TITULO FTI " +
                                                              "                               inner join FAT_MOVIMENTO_CAPA FMC ON (FTI.EMPRESA = FMC.EMPRESA AND FTI.REVENDA = FMC.REVENDA AND FTI.OPERACAO = FMC.OPERACAO) " +
                                                              "                               inner join CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA AND FMC.REVENDA = CCO.REVENDA AND FMC.CONTATO = CCO.CONTATO) " +
                                                              "                          where CCO.ORIGEM    = 'V'" +
                                                              "                           and   FTI.EMPRESA   = FTP.EMPRESA " +
                                                              "                            and   FTI.REVENDA   = FTP.REVENDA " +
                                                              "                            and   FTI.TITULO    = FTP.TITULO " +
                                                              "                            and   FTI.DUPLICATA = FTP.DUPLICATA " +
                                                              "                            and   FTI.CLIENTE   = FTP.CLIENTE " +
                                                              "                            and   FTI.TIPO      = FTP.TIPO )";
                        using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                        {
                            foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                            {
                                mTitRec = registro["VALOR"].ToString().ToFloat();
                            }
                        }

                        // The returned-title and cheque-return sums follow the same pattern
                        // without the date join. The cheque query is again limited to mTipos1.
                        mComando = "Select SUM(FDE.VAL_DEVOLUCAO) VALOR " +
                                   " from FIN_DEVOLUCAO FDE";
                        if (mUtilizaGrupo)
                        {
                            mComando = mComando + " where FDE.CLIENTE in (Select CLIENTE from FAT_CLIENTE" +
                                                  "                       where GRUPO_CLIENTE = " + mGrupoCliente + ")";
                        }
                        else
                        {
                            mComando = mComando + " where FDE.CLIENTE  = " + pCliente;
                        }
                        mComando = mComando + "   and FDE.TIPO  " + mTipos +
                                                              "   and FDE.TITULO not in (select FTI.TITULO " +
                                                              "                   from FIN_TITULO FTI " +
                                                              "                       inner join FAT_MOVIMENTO_CAPA FMC ON (FTI.EMPRESA = FMC.EMPRESA AND FTI.REVENDA = FMC.REVENDA AND FTI.OPERACAO = FMC.OPERACAO) " +
                                                              "                       inner join CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA AND FMC.REVENDA = CCO.REVENDA AND FMC.CONTATO = CCO.CONTATO) " +
                                                              "                   where CCO.ORIGEM    = 'V'" +
                                                              "                  and   FTI.EMPRESA   = FDE.EMPRESA " +
                                                              "                    and   FTI.REVENDA   = FDE.REVENDA " +
                                                              "                    and   FTI.TITULO    = FDE.TITULO " +
                                                              "                    and   FTI.DUPLICATA = FDE.DUPLICATA " +
                                                              "                   and   FTI.CLIENTE   = FDE.CLIENTE " +
                                                              "                   and   FTI.TIPO      = FDE.TIPO )";
                        using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                        {
                            foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                            {
                                mDevTit = registro["VALOR"].ToString().ToFloat();
                            }
                        }

                        mComando = "Select SUM(FDC.VAL_DEVOLUCAO) VALOR " +
                                   " from FIN_DEVOLUCAO_CHEQUE FDC";
                        if (mUtilizaGrupo)
                        {
                            mComando = mComando + " where FDC.CLIENTE in (Select CLIENTE from FAT_CLIENTE" +
                                                  "                       where GRUPO_CLIENTE = " + mGrupoCliente + ")";
                        }
                        else
                        {
                            mComando = mComando + " where FDC.CLIENTE  = " + pCliente;
                        }
                        mComando = mComando + "   and FDC.TIPO  " + mTipos1 +
                                                              "   and FDC.TITULO not in (select FTI.TITULO " +
                                                              "                   from FIN_TITULO FTI " +
                                                              "                       inner join FAT_MOVIMENTO_CAPA FMC ON (FTI.EMPRESA = FMC.EMPRESA AND FTI.REVENDA = FMC.REVENDA AND FTI.OPERACAO = FMC.OPERACAO) " +
                                                              "                       inner join CAC_CONTATO CCO ON (FMC.EMPRESA = CCO.EMPRESA AND FMC.REVENDA = CCO.REVENDA AND FMC.CONTATO = CCO.CONTATO) " +
                                                              "                   where CCO.ORIGEM    = 'V'" +
                                                              "                  and   FTI.EMPRESA   = FDC.EMPRESA " +
                                                              "                   and   FTI.REVENDA   = FDC.REVENDA " +
                                                              "                   and   FTI.TITULO    = FDC.TITULO " +
                                                              "                   and   FTI.DUPLICATA = FDC.DUPLICATA " +
                                                              "                  and   FTI.CLIENTE   = FDC.CLIENTE " +
                                                              "                  and   FTI.TIPO      = FDC.TIPO )";
                        using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                        {
                            foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                            {
                                mDevChq = registro["VALOR"].ToString().ToFloat();
                            }
                        }

                        // Unlike the monthly path, this only records 3. The overdue, CD-status and
                        // last-movement checks below can still replace it with 4, 8 or 9.
                        if ((mTitulos - (mTitRec + mDevTit) + mDevChq + mAdiantamento) > mLimite)
                        {
                            mRetorno = 3;
                        }
                    }
                }

                // The overdue checks run for status 1 or 4 regardless of payment condition, and
                // for status 2 or 3 only when a qualifying condition was found. Any other status
                // value skips them.
                mFlagRetorno = false;
                if (pStatus == 1 || pStatus == 4)
                {
                    mFlagRetorno = true;
                }
                else if ((pStatus == 2 || pStatus == 3) & mCondicao)
                {
                    mFlagRetorno = true;
                }

                if (mFlagRetorno)
                {
                    // A non-empty DIAS_BLOQUEIO_CREDITO takes effect only when the flag matching
                    // the origin is S: OFICINA for origin "O", BALCAO for any other. Otherwise
                    // mDiasBloqueio stays -1. Example: origin "O", 30 days and OFICINA = "S" give
                    // 30.
                    mComando = "Select DIAS_BLOQUEIO_CREDITO, " +
                                             "DIAS_BLOQUEIO_CREDITO_BALCAO, " +
                                             "     DIAS_BLOQUEIO_CREDITO_OFICINA " +
                               " from FIN_PARAMETRO where EMPRESA  = " + pEmpresa + "   " +
                               "  and REVENDA  = " + pRevenda;
                    using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                    {
                        foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                        {
                            if (!string.IsNullOrEmpty(registro["DIAS_BLOQUEIO_CREDITO"].ToString()))
                            {
                                mDiasBloqueio = -1;
                                if (mOrigem == "O")
                                {
                                    if (registro["DIAS_BLOQUEIO_CREDITO_OFICINA"].ToString() == "S")
                                    {
                                        mDiasBloqueio = registro["DIAS_BLOQUEIO_CREDITO"].ToString().ToInt();
                                    }
                                }
                                else
                                {
                                    if (registro["DIAS_BLOQUEIO_CREDITO_BALCAO"].ToString() == "S")
                                    {
                                        mDiasBloqueio = registro["DIAS_BLOQUEIO_CREDITO"].ToString().ToInt();
                                    }
                                }
                            }
                            else
                            {
                                mDiasBloqueio = -1;
                            }
                        }
                    }

                    // Lists due dates of titles in status EM, PP or CD, with types in mTipos1,
                    // that fell due before the processing date.
                    mComando = "Select DTA_VENCIMENTO " +
                               " from FIN_TITULO";
                    if (mUtilizaGrupo)
                    {
                        mComando = mComando + " where CLIENTE in (Select CLIENTE from FAT_CLIENTE" +
                                              "                   where GRUPO_CLIENTE = " + mGrupoCliente + ")";
                    }
                    else
                    {
                        mComando = mComando + " where CLIENTE  = " + pCliente;
                    }
                    mComando = mComando + "   and STATUS in ('EM', 'PP', 'CD')" +
                                          "   and TIPO  " + mTipos1 +
                                          "   and DTA_VENCIMENTO < " + CNPUtils.DataPSql(pDataProcessamento, Conexao.BancoDados());

                    using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                    {
                        // When a day limit is set, the loop keeps the largest difference in whole
                        // days. Processing on 10 June with the oldest due date 1 May gives 40,
                        // which exceeds a limit of 30 and sets 4. When the limit is -1 the query
                        // still runs, but its rows are not read.
                        if (mDiasBloqueio > -1)
                        {
                            foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                            {
                                if ((pDataProcessamento - registro["DTA_VENCIMENTO"].ToString()
                                    .ToDateTime()).Days > mDiasInad)
                                {
                                    mDiasInad = (pDataProcessamento - registro["DTA_VENCIMENTO"].ToString()
                                        .ToDateTime()).Days;
                                }
                            }

                            if (mDiasInad > mDiasBloqueio)
                            {
                                mRetorno = 4;
                            }
                        }
                    }

                    // When the overdue check did not give 4, any title in status CD with a type in
                    // mTipos1 sets 8, replacing whatever was set before. This runs even when
                    // mDiasBloqueio is -1.
                    if (mRetorno != 4)
                    {
                        mComando = "Select TITULO from FIN_TITULO";
                        if (mUtilizaGrupo)
                        {
                            mComando = mComando + " where CLIENTE in (Select CLIENTE from FAT_CLIENTE" +
                                                  "                    where GRUPO_CLIENTE = " + mGrupoCliente + ")";
                        }
                        else
                        {
                            mComando = mComando + " where CLIENTE  = " + pCliente;
                        }
                        mComando = mComando + "   and STATUS = 'CD'" +
                                              "   and TIPO  " + mTipos1;
                        using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                        {
                            foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                            {
                                mRetorno = 8;
                            }
                        }
                    }
                }
            }

            // mTestaVenc is set when either blocking flag is S, and only then are the PF and PJ
            // day limits read. A limit of 0 disables the matching check.
            mComando = "Select BLOQUEAR_CLIENTE_SEM_CREDITO,        " +
                       "      BLOQUEAR_PF_SEM_PASSAGEM,        " +
                       "      BLOQUEAR_PJ_SEM_PASSAGEM,        " +
                       "      BLOQUEAR_SEM_ORCAMENTO    " +
                       "from OFI_PARAMETRO " +
                       "where EMPRESA = " + pEmpresa + "   " +
                       "  and REVENDA = " + pRevenda;
            using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
            {
                foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                {
                    if (registro["BLOQUEAR_CLIENTE_SEM_CREDITO"].ToString() == "S" ||
                        registro["BLOQUEAR_SEM_ORCAMENTO"].ToString() == "S")
                    {
                        mTestaVenc = true;
                        mPessoaFisicaSemPass = registro["BLOQUEAR_PF_SEM_PASSAGEM"].ToString()
                            .ToInt();
                        mPessoaJuridicaSemPass = registro["BLOQUEAR_PJ_SEM_PASSAGEM"].ToString()
                            .ToInt();
                    }
                }
            }

            // Runs only for origin "O" and sits outside the credit block, so it also applies to
            // clients with no block code. Example: FISJUR F, a PF limit of 180 and 200 days since
            // DTA_ULTIMO_MOVIMENTO give 9, replacing any earlier code.
            if (mTestaVenc && mOrigem == "O")
            {
                mComando = "Select DTA_ULTIMO_MOVIMENTO, FISJUR " +
                           " from FAT_CLIENTE where CLIENTE = " + pCliente;
                using (System.Data.DataSet dados = Conexao.GetInstance().GetData(mComando))
                {
                    foreach (System.Data.DataRow registro in dados.Tables[0].Rows)
                    {
                        // Persons marked F and J are tested separately against their own limits;
                        // any other FISJUR value skips both tests.
                        if (registro["FISJUR"].ToString() == "F" && mPessoaFisicaSemPass > 0)
                        {
                            if ((pDataProcessamento -
                                 registro["DTA_ULTIMO_MOVIMENTO"].ToString().ToDateTime()).Days >
                                mPessoaFisicaSemPass)
                            {
                                mRetorno = 9;
                            }
                        }
                        if (registro["FISJUR"].ToString() == "J" && mPessoaJuridicaSemPass > 0)
                        {
                            if ((pDataProcessamento -
                                 registro["DTA_ULTIMO_MOVIMENTO"].ToString().ToDateTime()).Days >
                                mPessoaJuridicaSemPass)
                            {
                                mRetorno = 9;
                            }
                        }
                    }
                }
            }
            // Every path reaches this line except the monthly limit breach, and the value returned
            // is whichever check assigned mRetorno last.
            return mRetorno;
        }
    }
}
