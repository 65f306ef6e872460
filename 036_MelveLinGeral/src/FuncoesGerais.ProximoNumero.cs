/*
 * Hands out the next number, or a block of numbers, for a counter picked by table name, company,
 * branch and a key string. Some tables keep their counter in a column of a parent row, which is
 * incremented and read back inside a transaction on a fresh connection; one table only reads its
 * counter and adds one. All other tables use a database sequence on Oracle or SQL Server major
 * version 11 and up, created on first use and seeded from the GER_NUMERADOR row, or else that row
 * itself, incremented with retries. Three private helpers turn key values into SQL literals and
 * check sequence names before they are built into statements.
 */
using System;
using System.Data;
using System.Globalization;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral;

public partial class FuncoesGerais : BaseModulo
{
    /// <summary>
    /// Most paths return the first number of the reserved block, and PIncremento sets the block
    /// size. PBancoDados and PVersaoSQLServer are looked up when left at their defaults. PCampo is
    /// either a counter name or, for the parent-row tables, several key values joined by "|" and
    /// "||". A return of 0 can mean that no counter row matched, or that a draw loop ran zero
    /// times.
    /// </summary>
    public int BuscaProximoNumero(int PEmpresa, int PRevenda, string PTabela, string PCampo, int PIncremento = 1, string PBancoDados = "", int PVersaoSQLServer = 0)
    {
        bool Eof;
        bool Encontrou;
        // Set when the sequence path was taken, so the GER_NUMERADOR existence check is skipped
        // and Encontrou then means the sequence exists.
        bool VerificouSequence;
        int cont;
        int tentativas;
        string ChaveBusca;
        string corp;
        string SQL;
        // Stays 0 on any path that reads no counter value.
        int retorno = 0;
        cont = 0;

        if (PBancoDados == "")
        {
            // An empty PBancoDados means the type comes from the connection; later checks compare
            // it with "ORACLE" and "SQLSERVER".
            PBancoDados = Conexao.BancoDados();
        }

        // The major version only decides whether SQL Server sequences may be used (11 or higher);
        // a caller that already knows it can pass it and skip this query.
        if (PBancoDados == "SQLSERVER" && PVersaoSQLServer == 0)
        {
            SQL = " select SERVERPROPERTY('productversion') VERSAO ";

            DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);

            if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
            {
                foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                {
                    string PV = Row[0].ToString();
                    // Keeps the text before the first dot as the major version, for example
                    // 15.0.2000.5 gives 15. Each returned row overwrites the value, so the last
                    // row wins.
                    PVersaoSQLServer = CNPUtils.Copy(PV, 0, PV.IndexOf(".")).ToInt();
                }
            }
        }


        // Tables in this group and the next two keep their counter in a column of a parent row,
        // addressed by keys unpacked from PCampo.
        if ((PTabela == "GMC_SG_CAPA") || (PTabela == "GMC_SG_SOLICITACAO"))
        {
            //*************************************** GMC_SG_CAPA ***************************************
            if (PTabela == "GMC_SG_CAPA")
            {
                // PCampo here is NRO_OS, a bar, then NUMERO_DN; for example "1234|ABC123" gives
                // NRO_OS 1234 and the six characters after the bar as NUMERO_DN. NumeroSql throws
                // on a non-numeric order number before any SQL runs.
                ChaveBusca = " where EMPRESA   = " + PEmpresa + " and   REVENDA   = " + PRevenda + " and   NRO_OS    = " + NumeroSql(CNPUtils.Copy(PCampo, 0, PCampo.IndexOf("|"))) + " and   NUMERO_DN = " + TextoSql(CNPUtils.Copy(PCampo, PCampo.IndexOf("|") + 1, 6));
                SQL = "select ULTIMO_LANCAMENTO from GMC_SG_CAPA";
                SQL = SQL + ChaveBusca;
                // This first read uses the shared instance, outside any transaction; the counter
                // is changed only on the separate connection below.
                DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                if (ClientDataSet != null && ClientDataSet.Tables.Count <= 0)
                {
                    foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                    {
                        retorno = 0;
                    }
                }
                else
                {
                    // Within this block the name Conexao means this new local connection, so the
                    // update, the read back, the commit and the close all run on it, not on the
                    // shared instance.
                    Conexao Conexao = new Conexao();
                    try
                    {
                        Conexao.IniciaTransacao();
                        corp = "update GMC_SG_CAPA set    ULTIMO_LANCAMENTO = ULTIMO_LANCAMENTO + 1";
                        corp = corp + ChaveBusca;
                        Conexao.ManipulasiData(corp);
                        SQL = "select ULTIMO_LANCAMENTO from GMC_SG_CAPA";
                        SQL = SQL + ChaveBusca;
                        ClientDataSet = Conexao.GetData(SQL);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                            {
                                // The value read already includes this call's increment, so
                                // subtracting 1 returns the value stored before the call; for
                                // example 7 becomes 8 and 7 is returned. No matching row leaves
                                // retorno at 0.
                                retorno = Row[0].ToString().ToInt() - 1;
                            }
                        }
                        Conexao.FazCommit();
                        Conexao.FechaConexao();
                    }
                    catch (Exception e)
                    {
                        // The increment is undone and the error is raised with the table name, so
                        // no number is returned.
                        Conexao.FazRollback();
                        throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                    }
                }
            }

            //*************************************** GMC_SG_SOLICITACAO ***************************************
            if (PTabela == "GMC_SG_SOLICITACAO")
            {
                // PCampo here is NRO_OS|NUMERO_DN||LANCAMENTO; for example "1234|ABC123||05" gives
                // NRO_OS 1234, NUMERO_DN as the text between the single bar at 4 and the double
                // bar at 11, and the two characters after the double bar as LANCAMENTO.
                ChaveBusca = " where EMPRESA    = " + PEmpresa + " and   REVENDA    = " + PRevenda + " and   NRO_OS     = " + NumeroSql(CNPUtils.Copy(PCampo, 0, PCampo.IndexOf("|"))) + " and   NUMERO_DN  = " + TextoSql(CNPUtils.Copy(PCampo, PCampo.IndexOf("|") + 1, PCampo.IndexOf("||") - 1 - PCampo.IndexOf("|"))) + " and   LANCAMENTO = " + NumeroSql(CNPUtils.Copy(PCampo, PCampo.IndexOf("||") + 2, 2));
                SQL = "select ULTIMO_ITEM from GMC_SG_SOLICITACAO";
                SQL = SQL + ChaveBusca;
                DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                if (ClientDataSet != null && ClientDataSet.Tables.Count <= 0)
                {
                    foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                    {
                        retorno = 0;
                    }
                }
                else
                {
                    Conexao Conexao = new Conexao();
                    try
                    {
                        Conexao.IniciaTransacao();
                        corp = "update GMC_SG_SOLICITACAO set    ULTIMO_ITEM = ULTIMO_ITEM + 1";
                        corp = corp + ChaveBusca;
                        Conexao.ManipulasiData(corp);
                        SQL = "select ULTIMO_ITEM from GMC_SG_SOLICITACAO";
                        SQL = SQL + ChaveBusca;
                        ClientDataSet = Conexao.GetData(SQL);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                            {
                                // Same rule as the capa counter: the ULTIMO_ITEM value after the
                                // increment, minus 1.
                                retorno = Row[0].ToString().ToInt() - 1;
                            }
                        }
                        Conexao.FazCommit();
                        Conexao.FechaConexao();
                    }
                    catch (Exception e)
                    {
                        Conexao.FazRollback();
                        throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                    }
                }
            }
        }
        else if ((PTabela == "GMC_GWM_SG_CAPA") || (PTabela == "GMC_GWM_SG_SOLICITACAO"))
        {
            //*************************************** GMC_GWM_SG_CAPA ***************************************
            if (PTabela == "GMC_GWM_SG_CAPA")
            {
                // Same layout as GMC_SG_CAPA, but the part after the bar is CODIGO_BAC and 11
                // characters are taken.
                ChaveBusca = " where EMPRESA    = " + PEmpresa + " and   REVENDA    = " + PRevenda + " and   NRO_OS     = " + NumeroSql(CNPUtils.Copy(PCampo, 0, PCampo.IndexOf("|"))) + " and   CODIGO_BAC = " + TextoSql(CNPUtils.Copy(PCampo, PCampo.IndexOf("|") + 1, 11));
                SQL = "select ULTIMO_LANCAMENTO from GMC_GWM_SG_CAPA";
                SQL = SQL + ChaveBusca;
                DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                if (ClientDataSet != null && ClientDataSet.Tables.Count <= 0)
                {
                    foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                    {
                        retorno = 0;
                    }
                }
                else
                {
                    Conexao Conexao = new Conexao();
                    try
                    {
                        Conexao.IniciaTransacao();
                        corp = "update GMC_GWM_SG_CAPA set    ULTIMO_LANCAMENTO = ULTIMO_LANCAMENTO + 1";
                        corp = corp + ChaveBusca;
                        Conexao.ManipulasiData(corp);
                        SQL = "select ULTIMO_LANCAMENTO from GMC_GWM_SG_CAPA";
                        SQL = SQL + ChaveBusca;
                        ClientDataSet = Conexao.GetData(SQL);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                            {
                                retorno = Row[0].ToString().ToInt() - 1;
                            }
                        }
                        Conexao.FazCommit();
                        Conexao.FechaConexao();
                    }
                    catch (Exception e)
                    {
                        Conexao.FazRollback();
                        Conexao.FechaConexao();
                        throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                    }
                }
            }

            //*************************************** GMC_GWM_SG_SOLICITACAO ***************************************
            if (PTabela == "GMC_GWM_SG_SOLICITACAO")
            {
                // Key layout is NRO_OS|CODIGO_BAC||LANCAMENTO, split the same way as for
                // GMC_SG_SOLICITACAO.
                ChaveBusca = " where EMPRESA    = " + PEmpresa + " and   REVENDA    = " + PRevenda + " and   NRO_OS     = " + NumeroSql(CNPUtils.Copy(PCampo, 0, PCampo.IndexOf("|"))) + " and   CODIGO_BAC = " + TextoSql(CNPUtils.Copy(PCampo, PCampo.IndexOf("|") + 1, PCampo.IndexOf("||") - 1 - PCampo.IndexOf("|"))) + " and   LANCAMENTO = " + NumeroSql(CNPUtils.Copy(PCampo, PCampo.IndexOf("||") + 2, 2));
                SQL = "select ULTIMO_ITEM from GMC_GWM_SG_SOLICITACAO";
                SQL = SQL + ChaveBusca;
                DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                if (ClientDataSet != null && ClientDataSet.Tables.Count <= 0)
                {
                    foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                    {
                        retorno = 0;
                    }
                }
                else
                {
                    Conexao Conexao = new Conexao();
                    try
                    {
                        Conexao.IniciaTransacao();
                        corp = "update GMC_GWM_SG_SOLICITACAO set    ULTIMO_ITEM = ULTIMO_ITEM + 1";
                        corp = corp + ChaveBusca;
                        Conexao.ManipulasiData(corp);
                        SQL = "select ULTIMO_ITEM from GMC_GWM_SG_SOLICITACAO";
                        SQL = SQL + ChaveBusca;
                        ClientDataSet = Conexao.GetData(SQL);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                            {
                                retorno = Row[0].ToString().ToInt() - 1;
                            }
                        }
                        Conexao.FazCommit();
                        Conexao.FechaConexao();
                    }
                    catch (Exception e)
                    {
                        Conexao.FazRollback();
                        Conexao.FechaConexao();
                        throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                    }
                }
            }
        }
        else if ((PTabela == "OFI_PECA_OS") || (PTabela == "OFI_SERVICO_OS"))
        {
            //*************************************** OFI_PECA_OS ***************************************
            if (PTabela == "OFI_PECA_OS")
            {
                // PCampo is the bare order number; both OFI_*_OS counters are columns of that
                // order's OFI_ORDEM_SERVICO row.
                ChaveBusca = " where EMPRESA  = " + PEmpresa + " and   REVENDA  = " + PRevenda + " and   NRO_OS   = " + NumeroSql(PCampo);
                SQL = "select BRIRAZO_PECA from OFI_ORDEM_SERVICO";
                SQL = SQL + ChaveBusca;
                DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                if (ClientDataSet != null && ClientDataSet.Tables.Count <= 0)
                {
                    foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                    {
                        retorno = 0;
                    }
                }
                else
                {
                    Conexao Conexao = new Conexao();
                    try
                    {
                        Conexao.IniciaTransacao();
                        corp = "update OFI_ORDEM_SERVICO set    BRIRAZO_PECA = BRIRAZO_PECA + 1";
                        corp = corp + ChaveBusca;
                        Conexao.ManipulasiData(corp);
                        SQL = "select BRIRAZO_PECA from OFI_ORDEM_SERVICO";
                        SQL = SQL + ChaveBusca;
                        ClientDataSet = Conexao.GetData(SQL);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                            {
                                // Unlike the GMC counters, the value after the increment is
                                // returned as it is; for example 4 becomes 5 and 5 is returned.
                                retorno = Row[0].ToString().ToInt();
                            }
                        }
                        Conexao.FazCommit();
                        Conexao.FechaConexao();
                    }
                    catch (Exception e)
                    {
                        Conexao.FazRollback();
                        Conexao.FechaConexao();
                        throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                    }
                }
            }

            //*************************************** OFI_SERVICO_OS ***************************************
            if (PTabela == "OFI_SERVICO_OS")
            {
                // Same order row as OFI_PECA_OS, but the PROXIMO_SERVICO column.
                ChaveBusca = " where EMPRESA  = " + PEmpresa + " and   REVENDA  = " + PRevenda + " and   NRO_OS   = " + NumeroSql(PCampo);
                SQL = "select PROXIMO_SERVICO from OFI_ORDEM_SERVICO";
                SQL = SQL + ChaveBusca;
                DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                if (ClientDataSet != null && ClientDataSet.Tables.Count <= 0)
                {
                    foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                    {
                        retorno = 0;
                    }
                }
                else
                {
                    Conexao Conexao = new Conexao();
                    try
                    {
                        Conexao.IniciaTransacao();
                        corp = "update OFI_ORDEM_SERVICO set    PROXIMO_SERVICO = PROXIMO_SERVICO + 1";
                        corp = corp + ChaveBusca;
                        Conexao.ManipulasiData(corp);
                        SQL = "select PROXIMO_SERVICO from OFI_ORDEM_SERVICO";
                        SQL = SQL + ChaveBusca;
                        ClientDataSet = Conexao.GetData(SQL);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                            {
                                retorno = Row[0].ToString().ToInt();
                            }
                        }
                        Conexao.FazCommit();
                        Conexao.FechaConexao();
                    }
                    catch (Exception e)
                    {
                        Conexao.FazRollback();
                        Conexao.FechaConexao();
                        throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                    }
                }
            }
        }
        else if ((PTabela == "OFI_SOLICITACAO") || (PTabela == "OFI_PECA_SOLICITADA") || (PTabela == "OFI_SERVICO_SOLICITADO"))
        {
            //*************************************** OFI_SOLICITACAO ***************************************
            if (PTabela == "OFI_SOLICITACAO")
            {
                // PCampo is the bare CONTATO number; the counter is a column of the matching
                // OFI_ATENDIMENTO row.
                ChaveBusca = " where EMPRESA  = " + PEmpresa + " and   REVENDA  = " + PRevenda + " and   CONTATO  = " + NumeroSql(PCampo);
                SQL = "select BRIRAZO_SOLICITACAO from OFI_ATENDIMENTO";
                SQL = SQL + ChaveBusca;
                DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                // A null result or one without tables returns 0 and leaves the counter untouched;
                // an empty table still goes on to the update, which then matches no row and leaves
                // retorno at 0.
                if (ClientDataSet == null || (ClientDataSet != null && ClientDataSet.Tables.Count == 0))
                {
                    retorno = 0;
                }
                else
                {
                    Conexao Conexao = new Conexao();
                    try
                    {
                        Conexao.IniciaTransacao();
                        corp = "update OFI_ATENDIMENTO set    BRIRAZO_SOLICITACAO = BRIRAZO_SOLICITACAO + 1";
                        corp = corp + ChaveBusca;
                        Conexao.ManipulasiData(corp);
                        SQL = "select BRIRAZO_SOLICITACAO from OFI_ATENDIMENTO";
                        SQL = SQL + ChaveBusca;
                        ClientDataSet = Conexao.GetData(SQL, null, true);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                            {
                                // Value after the increment minus 1, so the value from before the
                                // call is returned, as in the GMC counters.
                                retorno = Row[0].ToString().ToInt() - 1;
                            }
                        }
                        Conexao.FazCommit();
                        Conexao.FechaConexao();
                    }
                    catch (Exception e)
                    {
                        Conexao.FazRollback();
                        Conexao.FechaConexao();
                        throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                    }
                }
            }

            //*************************************** OFI_PECA_SOLICITADA ***************************************
            if (PTabela == "OFI_PECA_SOLICITADA")
            {
                // PCampo is CONTATO|NRO_SOLICITACAO, with five characters taken after the bar; the
                // counter is a column of the matching OFI_SOLICITACAO row.
                ChaveBusca = " where EMPRESA  = " + PEmpresa + " and   REVENDA  = " + PRevenda + " and   CONTATO  = " + NumeroSql(CNPUtils.Copy(PCampo, 0, PCampo.IndexOf("|"))) + " and   NRO_SOLICITACAO = " + NumeroSql(CNPUtils.Copy(PCampo, PCampo.IndexOf("|") + 1, 5));
                SQL = "select BRIRAZO_PECA from OFI_SOLICITACAO";
                SQL = SQL + ChaveBusca;
                DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                if (ClientDataSet == null || (ClientDataSet != null && ClientDataSet.Tables.Count == 0))
                {
                    retorno = 0;
                }
                else
                {
                    Conexao Conexao = new Conexao();
                    try
                    {
                        Conexao.IniciaTransacao();
                        corp = "update OFI_SOLICITACAO set    BRIRAZO_PECA = BRIRAZO_PECA + 1";
                        corp = corp + ChaveBusca;
                        Conexao.ManipulasiData(corp);
                        SQL = "select BRIRAZO_PECA from OFI_SOLICITACAO";
                        SQL = SQL + ChaveBusca;
                        ClientDataSet = Conexao.GetData(SQL, null, true);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                            {
                                retorno = Row[0].ToString().ToInt() - 1;
                            }
                        }
                        Conexao.FazCommit();
                        Conexao.FechaConexao();
                    }
                    catch (Exception e)
                    {
                        Conexao.FazRollback();
                        Conexao.FechaConexao();
                        throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                    }
                }
            }

            //*************************************** OFI_SERVICO_SOLICITADO ***************************************
            if (PTabela == "OFI_SERVICO_SOLICITADO")
            {
                // Same key as OFI_PECA_SOLICITADA, counting PROXIMO_SERVICO instead.
                ChaveBusca = " where EMPRESA  = " + PEmpresa + " and   REVENDA  = " + PRevenda + " and   CONTATO  = " + NumeroSql(CNPUtils.Copy(PCampo, 0, PCampo.IndexOf("|"))) + " and   NRO_SOLICITACAO = " + NumeroSql(CNPUtils.Copy(PCampo, PCampo.IndexOf("|") + 1, 5));
                SQL = "select PROXIMO_SERVICO from OFI_SOLICITACAO";
                SQL = SQL + ChaveBusca;
                DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                if (ClientDataSet == null || (ClientDataSet != null && ClientDataSet.Tables.Count == 0))
                {
                    retorno = 0;
                }
                else
                {
                    Conexao Conexao = new Conexao();
                    try
                    {
                        Conexao.IniciaTransacao();
                        corp = "update OFI_SOLICITACAO set    PROXIMO_SERVICO = PROXIMO_SERVICO + 1";
                        corp = corp + ChaveBusca;
                        Conexao.ManipulasiData(corp);
                        SQL = "select PROXIMO_SERVICO from OFI_SOLICITACAO";
                        SQL = SQL + ChaveBusca;
                        ClientDataSet = Conexao.GetData(SQL, null, true);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            foreach (DataRow Row in ClientDataSet.Tables[0].Rows)
                            {
                                retorno = Row[0].ToString().ToInt() - 1;
                            }
                        }
                        Conexao.FazCommit();
                        Conexao.FechaConexao();
                    }
                    catch (Exception e)
                    {
                        Conexao.FazRollback();
                        Conexao.FechaConexao();
                        throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                    }
                }
            }
        }
        else if (PTabela == "OFI_PECA_PENDENTE")
        {
            // PCampo is CONTATO|ITEM_ESTOQUE, with seven characters taken after the bar. This
            // branch only reads: it returns the stored CONTADOR plus 1, or 1 when no row matches,
            // and writes nothing, so two calls in a row return the same number.
            ChaveBusca = " where EMPRESA  = " + PEmpresa + " and   REVENDA  = " + PRevenda + " and   CONTATO  = " + NumeroSql(CNPUtils.Copy(PCampo, 0, PCampo.IndexOf("|"))) + " and   ITEM_ESTOQUE = " + NumeroSql(CNPUtils.Copy(PCampo, PCampo.IndexOf("|") + 1, 7));
            SQL = "select CONTADOR from OFI_PECA_PENDENTE";
            SQL = SQL + ChaveBusca;
            DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
            if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
            {
                if (ClientDataSet.Tables[0].Rows.Count == 0)
                {
                    retorno = 1;
                }
                else
                {
                    // If several rows match, only the first row's CONTADOR is used.
                    retorno = ClientDataSet.Tables[0].Rows[0][0].ToString().ToInt() + 1;
                }
            }
        }
        else
        {
            // Loads the list of existing sequences; Rows.Find below searches it by the DataTable's
            // primary key.
            DataTable CdsSequences = new DataTable();
            CdsSequences = PovoaCdsSequences(PBancoDados, PVersaoSQLServer);
            // Key of the GER_NUMERADOR row: company, branch, PCampo as NUMERADOR and PTabela as
            // TABELA.
            ChaveBusca = " where EMPRESA   = " + PEmpresa + " and   REVENDA   = " + PRevenda + " and   NUMERADOR = " + TextoSql(PCampo) + " and   TABELA    = " + TextoSql(PTabela);
            Encontrou = false;
            VerificouSequence = false;
            // Sequence names are a base, then E and the company, then R and the branch;
            // CTB_LANCAMENTO uses PCampo as the base, so NUMERO with company 3 and branch 1 gives
            // NUMEROE3R1.
            if (PTabela == "CTB_LANCAMENTO")
            {
                // Sequences are used only on Oracle or on SQL Server major version 11 or higher;
                // anywhere else VerificouSequence stays false and the GER_NUMERADOR row is used.
                if (PBancoDados == "ORACLE" || (PBancoDados == "SQLSERVER" && PVersaoSQLServer >= 11))
                {
                    VerificouSequence = true;
                    // PCampo becomes part of the sequence name and goes unquoted into create and
                    // nextval statements, so it is limited here to letters, digits and
                    // underscores; a bad name throws before any query.
                    ValidaNomeSequence(PCampo);
                    DataRow Row = CdsSequences.Rows.Find(PCampo + "E" + PEmpresa + "R" + PRevenda);
                    // A hit counts only when the found row's SEQUENCE_NAME equals the built name
                    // exactly.
                    if (Row != null && Row["SEQUENCE_NAME"].ToString() == PCampo + "E" + PEmpresa + "R" + PRevenda)
                    {
                        Encontrou = true;
                    }
                    else
                    {
                        // On a miss the list is loaded again and searched once more, so a sequence
                        // created since the first load is still found.
                        CdsSequences = PovoaCdsSequences(PBancoDados, PVersaoSQLServer);
                        Row = CdsSequences.Rows.Find(PCampo + "E" + PEmpresa + "R" + PRevenda);
                        if (Row != null && Row["SEQUENCE_NAME"].ToString() == PCampo + "E" + PEmpresa + "R" + PRevenda)
                        {
                            Encontrou = true;
                        }
                    }
                }
            }
            // For these tables the base of the name is PTabela itself, which can only be one of
            // the fixed names listed, so no name check is made.
            if (((PTabela == "GER_LOG_CADASTROS") || (PTabela == "CAC_CONTATO") || (PTabela == "GER_OPERACAO") || (PTabela == "FAT_OPERACAO") || (PTabela == "ILS_PPSVW") || (PTabela == "GER_LOG_ENVIO_XML") || (PTabela == "FAT_REQUISICAO_NFE") || (PTabela == "MOB_FOTO_CAPA")) && Encontrou == false)
            {
                if (PBancoDados == "ORACLE" || (PBancoDados == "SQLSERVER" && PVersaoSQLServer >= 11))
                {
                    VerificouSequence = true;
                    DataRow Row = CdsSequences.Rows.Find(PTabela + "E" + PEmpresa + "R" + PRevenda);
                    if (Row != null && Row["SEQUENCE_NAME"].ToString() == PTabela + "E" + PEmpresa + "R" + PRevenda)
                    {
                        Encontrou = true;
                    }
                    else
                    {
                        CdsSequences = PovoaCdsSequences(PBancoDados, PVersaoSQLServer);
                        Row = CdsSequences.Rows.Find(PTabela + "E" + PEmpresa + "R" + PRevenda);
                        if (Row != null && Row["SEQUENCE_NAME"].ToString() == PTabela + "E" + PEmpresa + "R" + PRevenda)
                        {
                            Encontrou = true;
                        }
                    }
                }
            }
            if ((PTabela == "FIN_TITULO") && Encontrou == false)
            {
                if (PBancoDados == "ORACLE" || (PBancoDados == "SQLSERVER" && PVersaoSQLServer >= 11))
                {
                    VerificouSequence = true;
                    ValidaNomeSequence(PCampo);
                    // FIN_TITULO joins the table name and PCampo, for example
                    // FIN_TITULONUMEROE3R1, so each PCampo gets its own sequence.
                    DataRow Row = CdsSequences.Rows.Find(PTabela + PCampo + "E" + PEmpresa + "R" + PRevenda);
                    if (Row != null && Row["SEQUENCE_NAME"].ToString() == PTabela + PCampo + "E" + PEmpresa + "R" + PRevenda)
                    {
                        Encontrou = true;
                    }
                    else
                    {
                        CdsSequences = PovoaCdsSequences(PBancoDados, PVersaoSQLServer);
                        Row = CdsSequences.Rows.Find(PTabela + PCampo + "E" + PEmpresa + "R" + PRevenda);
                        if (Row != null && Row["SEQUENCE_NAME"].ToString() == PTabela + PCampo + "E" + PEmpresa + "R" + PRevenda)
                        {
                            Encontrou = true;
                        }
                    }
                }
            }
            // Tables with no sequence, or databases where sequences are not used, only check
            // whether their GER_NUMERADOR row exists.
            if (VerificouSequence == false)
            {
                SQL = "select PROXIMO_NUMERO from GER_NUMERADOR";
                SQL = SQL + ChaveBusca;
                DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                // The row must be present; an empty result leaves Encontrou false and leads to the
                // insert below.
                if (ClientDataSet != null && ClientDataSet.Tables.Count > 0 && ClientDataSet.Tables[0].Rows.Count > 0)
                {
                    Encontrou = true;
                }
            }

            // Not found means either the sequence does not exist yet, and is created below, or
            // there is no GER_NUMERADOR row, which is inserted.
            if (Encontrou == false)
            {
                if (PTabela == "CTB_LANCAMENTO")
                {
                    if (PBancoDados == "ORACLE" || (PBancoDados == "SQLSERVER" && PVersaoSQLServer >= 11))
                    {
                        SQL = "select PROXIMO_NUMERO from GER_NUMERADOR";
                        SQL = SQL + ChaveBusca;
                        DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            if (ClientDataSet.Tables[0].Rows.Count == 0)
                            {
                                cont = 1;
                            }
                            else
                            {
                                // The new sequence starts one past the stored GER_NUMERADOR value,
                                // or at 1 if there is none, so it carries on from the old counter;
                                // for example stored 250 gives start 251.
                                cont = ClientDataSet.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString().ToInt() + 1;
                            }
                        }
                        // The sequence runs from 1 to 999999999 in steps of 1 with 20 values
                        // cached; Oracle also gets the ORDER option.
                        SQL = "create sequence " + PCampo + "E" + PEmpresa + "R" + PRevenda + " minvalue 1 maxvalue 999999999 start with " + cont + " increment by 1 cache 20";
                        if (PBancoDados == "ORACLE")
                        {
                            SQL = SQL + " order";
                        }
                        Conexao.GetInstance().ManipulasiData(SQL);

                        // PIncremento values are drawn at once, so the sequence's next value is
                        // cont + PIncremento; the caller gets cont, and the next call's rule (last
                        // draw minus PIncremento plus 1) starts right after this block.
                        for (int increm = 1; increm < PIncremento + 1; increm++)
                        {
                            if (PBancoDados == "ORACLE")
                            {
                                SQL = "select " + PCampo + "E" + PEmpresa + "R" + PRevenda + ".nextval PROXIMO_NUMERO from dual";
                            }
                            else
                            {
                                SQL = "select next value for " + PCampo + "E" + PEmpresa + "R" + PRevenda + " PROXIMO_NUMERO";
                            }
                            // The drawn values are not kept; the draws only move the sequence
                            // forward.
                            Conexao.GetInstance().ManipulasiData(SQL);
                        }
                        retorno = cont;
                        return retorno;
                    }
                }
                if (((PTabela == "GER_LOG_CADASTROS") || (PTabela == "CAC_CONTATO") || (PTabela == "GER_OPERACAO") || (PTabela == "FAT_OPERACAO") || (PTabela == "ILS_PPSVW") || (PTabela == "GER_LOG_ENVIO_XML") || (PTabela == "FAT_REQUISICAO_NFE") || (PTabela == "MOB_FOTO_CAPA")))
                {
                    if (PBancoDados == "ORACLE" || (PBancoDados == "SQLSERVER" && PVersaoSQLServer >= 11))
                    {
                        if (PTabela == "CAC_CONTATO")
                        {
                            // CAC_CONTATO seeds from the highest PROXIMO_NUMERO over every
                            // NUMERADOR of the table, not only PCampo's row.
                            SQL = "select max(PROXIMO_NUMERO) PROXIMO_NUMERO from GER_NUMERADOR" + " where EMPRESA = " + PEmpresa + "   and REVENDA = " + PRevenda + "   and TABELA  = '" + PTabela + "'";
                        }
                        else if (PTabela == "MOB_FOTO_CAPA")
                        {
                            // MOB_FOTO_CAPA seeds from the highest ID_FOTO in the table itself,
                            // across all companies and branches.
                            SQL = "select max(ID_FOTO) PROXIMO_NUMERO from MOB_FOTO_CAPA";
                        }
                        else
                        {
                            SQL = "select PROXIMO_NUMERO from GER_NUMERADOR";
                            SQL = SQL + ChaveBusca;
                        }

                        DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                        if (ClientDataSet != null && ClientDataSet.Tables.Count > 0)
                        {
                            if (ClientDataSet.Tables[0].Rows.Count == 0)
                            {
                                cont = 1;
                            }
                            else
                            {
                                cont = ClientDataSet.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString().ToInt() + 1;
                            }
                        }
                        SQL = "create sequence " + PTabela + "E" + PEmpresa.ToString() + "R" + PRevenda.ToString() + " minvalue 1 maxvalue 999999999 start with " + cont.ToString() + " increment by 1 cache 20";
                        if (PBancoDados == "ORACLE")
                        {
                            SQL = SQL + " order";
                        }
                        Conexao.GetInstance().ManipulasiData(SQL);

                        for (int increm = 1; increm < PIncremento + 1; increm++)
                        {
                            if (PBancoDados == "ORACLE")
                            {
                                SQL = "select " + PTabela + "E" + PEmpresa.ToString() + "R" + PRevenda.ToString() + ".nextval PROXIMO_NUMERO from dual";
                            }
                            else
                            {
                                SQL = "select next value for " + PTabela + "E" + PEmpresa.ToString() + "R" + PRevenda.ToString() + " PROXIMO_NUMERO";
                            }
                            Conexao.GetInstance().GetData(SQL);
                        }
                        // With PIncremento 1 one extra value is drawn, so cont and cont + 1 are
                        // used up; the next call, which returns its draw minus PIncremento, then
                        // draws cont + 2 and returns cont + 1.
                        if (PIncremento == 1)
                        {
                            Conexao.GetInstance().GetData(SQL);
                        }
                        retorno = cont;
                        return retorno;
                    }
                }
                if (PTabela == "FIN_TITULO")
                {
                    if (PBancoDados == "ORACLE" || (PBancoDados == "SQLSERVER" && PVersaoSQLServer >= 11))
                    {
                        SQL = "select PROXIMO_NUMERO from GER_NUMERADOR";
                        SQL = SQL + ChaveBusca;
                        DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                        // If the counter query gives no result table, this returns 0 and creates
                        // no sequence.
                        if (ClientDataSet == null || (ClientDataSet != null && ClientDataSet.Tables.Count == 0))
                        {
                            return retorno;
                        }
                        if (ClientDataSet.Tables[0].Rows.Count == 0)
                        {
                            cont = 1;
                        }
                        else
                        {
                            // An existing counter is moved forward by 40000 when the sequence is
                            // created; for example stored 1200 gives start 41200.
                            cont = ClientDataSet.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString().ToInt() + 40000;
                        }
                        SQL = "create sequence " + PTabela + PCampo + "E" + PEmpresa + "R" + PRevenda + " minvalue 1 maxvalue 999999999 start with " + cont + " increment by 1 cache 20";
                        if (PBancoDados == "ORACLE")
                        {
                            SQL = SQL + " order";
                        }
                        Conexao.GetInstance().ManipulasiData(SQL);
                        // PIncremento + 1 values are drawn, as in BuscaProximoNumeroTran, because the
                        // next call returns its last value drawn minus PIncremento.
                        for (int increm = 1; increm < PIncremento + 2; increm++)
                        {
                            if (PBancoDados == "ORACLE")
                            {
                                SQL = "select " + PTabela + PCampo + "E" + PEmpresa + "R" + PRevenda + ".nextval PROXIMO_NUMERO from dual";
                            }
                            else
                            {
                                SQL = "select next value for " + PTabela + PCampo + "E" + PEmpresa + "R" + PRevenda + " PROXIMO_NUMERO";
                            }
                            Conexao.GetInstance().ManipulasiData(SQL);
                        }
                        // cont is the first value drawn; the sequence's next value is cont +
                        // PIncremento + 1.
                        retorno = cont;
                        return retorno;
                    }
                }
                // No sequence path applies, so a GER_NUMERADOR row is inserted on a separate
                // connection inside its own transaction.
                Conexao ConexaoNumerador = new Conexao();
                try
                {
                    if (PTabela == "FAT_NFSE" && PCampo == "LOTE")
                    {
                        // This read uses branch 1 whatever PRevenda is, while the insert below
                        // uses PRevenda.
                        SQL = " select PROXIMO_NUMERO   from GER_NUMERADOR  where EMPRESA   = " + PEmpresa.ToString() + "    and REVENDA   = 1    and NUMERADOR = '" + PCampo + "'    and TABELA    = '" + PTabela + "'";
                        DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                        if (ClientDataSet.Tables[0].Rows.Count == 0)
                        {
                            ConexaoNumerador.IniciaTransacao();
                            // The stored value is the next free number, so storing PIncremento + 1
                            // reserves 1 through PIncremento, and 1 is returned.
                            SQL = "insert into GER_NUMERADOR values(" + PEmpresa.ToString() + "," + PRevenda.ToString() + ",'" + PCampo + "','" + PTabela + "'," + (PIncremento + 1).ToString() + ")";
                            ConexaoNumerador.ManipulasiData(SQL);
                            ConexaoNumerador.FazCommit();
                            retorno = 1;
                        }
                        else
                        {
                            ConexaoNumerador.IniciaTransacao();
                            // With a branch 1 row present, the new row starts at that row's value
                            // plus PIncremento, and the branch 1 value itself is returned; for
                            // example 40 with PIncremento 2 stores 42 and returns 40.
                            SQL = "insert into GER_NUMERADOR values(" + PEmpresa.ToString() + "," + PRevenda.ToString() + ",'" + PCampo + "','" + PTabela + "'," + (PIncremento + ClientDataSet.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString().ToInt()).ToString() + ")";
                            ConexaoNumerador.ManipulasiData(SQL);
                            ConexaoNumerador.FazCommit();
                            retorno = ClientDataSet.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString().ToInt();
                        }
                    }
                    else
                    {
                        ConexaoNumerador.IniciaTransacao();
                        // Same reservation as above: the new row stores PIncremento + 1, and the
                        // call returns 1, which is set after the try.
                        SQL = "insert into GER_NUMERADOR values(" + PEmpresa + "," + PRevenda + "," + TextoSql(PCampo) + "," + TextoSql(PTabela) + "," + (PIncremento + 1).ToString() + ")";
                        ConexaoNumerador.ManipulasiData(SQL);
                        ConexaoNumerador.FazCommit();
                    }
                    ConexaoNumerador.FechaConexao();
                }
                catch (Exception e)
                {
                    ConexaoNumerador.FazRollback();
                    ConexaoNumerador.FechaConexao();
                    throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                }

                // The LOTE case has already set retorno from the row it read, so only other new
                // rows return 1.
                if (!(PTabela == "FAT_NFSE" && PCampo == "LOTE"))
                {
                    retorno = 1;
                }
            }
            else
            {
                // An existing sequence is drawn PIncremento times; the rule for the returned value
                // differs by table group, in line with how many values each creation path drew.
                if (PTabela == "CTB_LANCAMENTO")
                {
                    if (PBancoDados == "ORACLE" || (PBancoDados == "SQLSERVER" && PVersaoSQLServer >= 11))
                    {
                        // Draws PIncremento values. The last value minus PIncremento, plus 1, is
                        // returned.
                        for (int increm = 1; increm < PIncremento + 1; increm++)
                        {
                            if (PBancoDados == "ORACLE")
                            {
                                SQL = "select " + PCampo + "E" + PEmpresa + "R" + PRevenda + ".nextval PROXIMO_NUMERO from dual";
                            }
                            else
                            {
                                SQL = "select next value for " + PCampo + "E" + PEmpresa + "R" + PRevenda + " PROXIMO_NUMERO";
                            }
                            DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                            // For example, with PIncremento 3 the draws are 101, 102 and 103, and
                            // 103 - 3 + 1 gives 101.
                            retorno = ClientDataSet.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString().ToInt() - PIncremento + 1;
                        }
                        return retorno;
                    }
                }
                if (((PTabela == "GER_LOG_CADASTROS") || (PTabela == "CAC_CONTATO") || (PTabela == "GER_OPERACAO") || (PTabela == "FAT_OPERACAO") || (PTabela == "ILS_PPSVW") || (PTabela == "GER_LOG_ENVIO_XML") || (PTabela == "FAT_REQUISICAO_NFE") || (PTabela == "MOB_FOTO_CAPA")))
                {
                    if (PBancoDados == "ORACLE" || (PBancoDados == "SQLSERVER" && PVersaoSQLServer >= 11))
                    {
                        for (int increm = 1; increm < PIncremento + 1; increm++)
                        {
                            if (PBancoDados == "ORACLE")
                            {
                                SQL = "select " + PTabela + "E" + PEmpresa + "R" + PRevenda + ".nextval PROXIMO_NUMERO from dual";
                            }
                            else
                            {
                                SQL = "select next value for " + PTabela + "E" + PEmpresa + "R" + PRevenda + " PROXIMO_NUMERO";
                            }
                            DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                            // Returns the last value drawn
                            // minus PIncremento.
                            retorno = ClientDataSet.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString().ToInt() - PIncremento;
                        }
                        return retorno;
                    }
                }
                if (PTabela == "FIN_TITULO")
                {
                    if (PBancoDados == "ORACLE" || (PBancoDados == "SQLSERVER" && PVersaoSQLServer >= 11))
                    {
                        // Same as the group above: the last draw minus PIncremento, which fits the
                        // extra value drawn when the sequence was created.
                        for (int increm = 1; increm < PIncremento + 1; increm++)
                        {
                            if (PBancoDados == "ORACLE")
                            {
                                SQL = "select " + PTabela + PCampo + "E" + PEmpresa + "R" + PRevenda + ".nextval PROXIMO_NUMERO from dual";
                            }
                            else
                            {
                                SQL = "select next value for " + PTabela + PCampo + "E" + PEmpresa + "R" + PRevenda + " PROXIMO_NUMERO";
                            }
                            DataSet ClientDataSet = Conexao.GetInstance().GetData(SQL);
                            retorno = ClientDataSet.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString().ToInt() - PIncremento;
                        }
                        return retorno;
                    }
                }
                // The GER_NUMERADOR row exists, so it is incremented by PIncremento and read back
                // on one connection, within one transaction.
                Conexao ConexaoNumerador = new Conexao();
                Eof = false;
                tentativas = 0;
                // A failed update is rolled back and retried, up to 10 attempts in total. After
                // the tenth failure the error is raised and no number is returned.
                while (!Eof)
                {
                    ConexaoNumerador.IniciaTransacao();
                    // Incrementing by PIncremento reserves the whole block in a single statement.
                    SQL = " update GER_NUMERADOR set PROXIMO_NUMERO = PROXIMO_NUMERO + " + PIncremento;
                    SQL = SQL + ChaveBusca;
                    Eof = true;
                    try
                    {
                        // Eof was set true before the update, so only a failure sets it back to
                        // false and repeats the loop with a new transaction.
                        ConexaoNumerador.ManipulasiData(SQL);
                    }
                    catch (Exception e)
                    {
                        ConexaoNumerador.FazRollback();
                        ConexaoNumerador.FechaConexao();
                        // Counts failed attempts across loop passes.
                        tentativas++;
                        if (tentativas == 10)
                        {
                            throw new BeltaroException("Erro ao atualizar numerador (" + PTabela + "): " + e.Message);
                        }
                        else
                        {
                            Eof = false;
                        }
                    }
                }
                SQL = "select PROXIMO_NUMERO from GER_NUMERADOR";
                SQL = SQL + ChaveBusca;
                // The read runs on the same connection and transaction as the update, so it sees
                // this call's increment.
                DataSet ClientDataSet2 = ConexaoNumerador.GetData(SQL, null, true);
                // The value after the update minus PIncremento is the first reserved number; for
                // example 50 becomes 53 with PIncremento 3, 50 is returned, and 50, 51 and 52 go
                // to the caller.
                retorno = ClientDataSet2.Tables[0].Rows[0]["PROXIMO_NUMERO"].ToString().ToInt() - PIncremento;
                // The commit comes after the read, so the increment and the returned value belong
                // to the same transaction.
                ConexaoNumerador.FazCommit();
                ConexaoNumerador.FechaConexao();
            }
        }

        return retorno;
    }

    /// <summary>
    /// Wraps a value in single quotes and doubles any quote inside it, so a text key goes into the
    /// statement as one literal; for example AB'C becomes 'AB''C', and null is treated as an empty
    /// value.
    /// </summary>
    private static string TextoSql(string valor)
    {
        return "'" + (valor ?? "").Replace("'", "''") + "'";
    }

    /// <summary>
    /// Accepts only an integer that fits in a long, parsed with the invariant culture and allowing
    /// surrounding spaces and a sign, then writes it back as plain digits; for example " 0042"
    /// gives 42, while "12a" raises BeltaroException naming the value.
    /// </summary>
    private static string NumeroSql(string valor)
    {
        if (!long.TryParse(valor, NumberStyles.Integer, CultureInfo.InvariantCulture, out long numero))
        {
            throw new BeltaroException("Erro ao atualizar numerador: valor inválido (" + valor + ")");
        }
        return numero.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Throws for any character that is not a letter, digit or underscore, and null passes as
    /// empty. char.IsLetterOrDigit accepts Unicode letters and digits, not only ASCII ones.
    /// </summary>
    private static void ValidaNomeSequence(string nome)
    {
        foreach (char c in nome ?? "")
        {
            if (!char.IsLetterOrDigit(c) && c != '_')
            {
                throw new BeltaroException("Erro ao atualizar numerador: nome inválido (" + nome + ")");
            }
        }
    }
}
