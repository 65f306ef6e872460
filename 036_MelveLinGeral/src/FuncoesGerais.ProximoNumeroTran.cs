/*
 * Hands out the next number for a company, a branch and a key, and returns it to the caller.
 * BuscaProximoNumeroTran picks its path from the Tabela name. Some tables bump a counter column on
 * an existing parent row and return the value it held before. OFI_PECA_PENDENTE only reads a
 * counter and adds 1. A fixed set of tables on Oracle, or on SQL Server version 11 and later, use
 * a database sequence that is created on first use, and every other table keeps a row in
 * GER_NUMERADOR. When the caller passes no transaction, one is opened through DbContext and
 * committed or rolled back here; NomeSequenceValido checks Campo before it is written into
 * sequence names.
 */
using System;
using System.Data;

using MelveLin.Infra;
using MelveLin.Infra.Modulos;

using MelveLin.Utils.CNPComponentes;

using MelveLin.ExceptionManager;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        //**************************************************************************
        // Atualiza o numerador na tabela de controle (GER_NUMERADOR) e retorna
        // o GER_NUMERADOR que deve ser usado no processo para qual esta numerador
        // foi usado
        //**************************************************************************
        public int BuscaProximoNumeroTran(int Empresa,
                                          int Revenda,
                                          string Tabela,
                                          string Campo,
                                          int Incremento = 1,  // indica o incremento do próximo numero
                                          string BancoDados = "",
                                          int VersaoSQLServer = 0,
                                          IDbTransaction Conexao = null)
        {
            // The counter-column paths return 0 when no value is found. On the GER_NUMERADOR paths
            // the returned number is the first of Incremento values set aside for the caller. The
            // sequence paths derive it from the values they fetch. The counter-column paths and
            // OFI_PECA_PENDENTE ignore Incremento entirely and always move by one.
            string SWhere = "";
            string sSql = "";
            string InstrucaoSQL = "";
            bool Achou;
            // Counts failed GER_NUMERADOR updates in the retry loop below; a byte is wide enough
            // because the loop gives up at 10.
            byte NumeroTentativas;
            // Stays 0 unless a path assigns it, which is why a counter column with no value
            // returns 0.
            int ProximoNumero = 0;
            // Start value for a sequence created on first use, computed from GER_NUMERADOR or from
            // another sequence; the creating paths also return it.
            int ValorInicial = 0;
            bool FoiGravado;
            string sSqlAux = "";
            // Bound parameters for the current key. Empresa and Revenda are formatted as integers
            // straight into the SQL text, while the text pieces cut from Campo travel as
            // parameters.
            object ParametrosWhere = new { };

            // True when the caller supplied a transaction. In that case this method neither
            // commits nor rolls back, and the caller's transaction decides whether the counter
            // changes persist.
            bool NovaConexao = (Conexao != null);
            if (!NovaConexao)
            {
                // Without a caller transaction, one is opened here so that every read, update,
                // insert and sequence call below runs on the same transaction. It is committed at
                // the end or rolled back in the catch.
                Conexao = DbContext.IniciaTransacao();
            }

            try
            {
                // An empty BancoDados falls back to the database kind of the configured
                // connection; the values tested later are ORACLE and SQLSERVER, and any other
                // value uses GER_NUMERADOR for the sequence tables.
                if (string.IsNullOrEmpty(BancoDados))
                {
                    BancoDados = MelveLinDbContextBuilder.ObterConexaoDat().BancoDados;
                }
                // The server is queried only when the caller did not pass a version. The major
                // version decides whether SQL Server counts as able to use sequences, which the
                // checks below require to be 11 or higher.
                if (BancoDados == "SQLSERVER" && VersaoSQLServer == 0)
                {
                    sSqlAux = " select SERVERPROPERTY('productversion') VERSAO ";
                    // An empty result leaves VersaoSQLServer at 0, so SQL Server then takes the
                    // GER_NUMERADOR paths instead of sequences.
                    string result = DbContext.ExecuteScalar<string>(sSqlAux, new { }, Conexao);
                    if (!string.IsNullOrEmpty(result))
                    {
                        // Keeps the text before the first dot as the major version, so 15.0.2000.5
                        // gives 15 and 10.50.1600.1 gives 10.
                        VersaoSQLServer = CNPUtils.Copy(result, 0, result.IndexOf(".")).ToInt();
                    }
                }
                // Counter-column paths: each reads a counter on a parent row, adds 1 to it in
                // place, reads it again and returns the new value minus 1, which is the value it
                // held before this call.
                if (Tabela == "GMC_SG_CAPA" || Tabela == "GMC_SG_SOLICITACAO")
                {
                    // **********************************
                    // GMC_SG_CAPA  (campo chave: N.O.O|DDMMAA)
                    // GMC_SG_SOLICITACAO (campo chave: N.O.O|DDMMAA|LANCAMENTO)
                    // **********************************
                    if (Tabela == "GMC_SG_CAPA")
                    {
                        // Empresa and Revenda go into the text as numbers, and the order and
                        // NUMERO_DN parts come from Campo as bound parameters.
                        SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   NRO_OS    = :NroOs
                             and   NUMERO_DN = :NumeroDn ";
                        // Campo is split at its first '|': the text before it is the order number
                        // and the 6 characters after it form NUMERO_DN, so 123|456789 gives 123
                        // and 456789. A longer tail after the '|' is cut to 6 characters.
                        ParametrosWhere = new
                        {
                            NroOs = CNPUtils.Copy(Campo, 0, (Campo.IndexOf("|"))),
                            NumeroDn = CNPUtils.Copy(Campo, Campo.IndexOf("|") + 1, 6)
                        };
                        sSql = "select ULTIMO_LANCAMENTO from GMC_SG_CAPA " + SWhere;
                        // An empty result covers both a missing capa row and a null
                        // ULTIMO_LANCAMENTO; in both cases nothing is written.
                        InstrucaoSQL = DbContext.ExecuteScalar<string>(sSql, ParametrosWhere, Conexao);
                        if (string.IsNullOrEmpty(InstrucaoSQL))
                        {
                            // *********************************
                            // Registro 1 da tabela recemcriada
                            // *********************************
                            ProximoNumero = 0;
                        }
                        else
                        {
                            // The increment is done in SQL, relative to whatever the row holds
                            // when the update runs, not by writing back the value read just above.
                            sSql = "update GMC_SG_CAPA set    ULTIMO_LANCAMENTO = ULTIMO_LANCAMENTO + 1 " + SWhere;
                            DbContext.Execute(sSql, ParametrosWhere, Conexao);
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select ULTIMO_LANCAMENTO from GMC_SG_CAPA " + SWhere, ParametrosWhere, Conexao);
                            // With ULTIMO_LANCAMENTO at 7, the update makes it 8, the reread
                            // returns 8 and the caller gets 7.
                            ProximoNumero = InstrucaoSQL.ToInt() - 1;
                        }
                    }
                    if (Tabela == "GMC_SG_SOLICITACAO")
                    {
                        // Same key as the capa row plus LANCAMENTO, and the counter here is
                        // ULTIMO_ITEM on GMC_SG_SOLICITACAO itself.
                        SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   NRO_OS    = :NroOs
                             and   NUMERO_DN = :NumeroDn
                             and   LANCAMENTO = :Lancamento";
                        // Campo here has the form order|dn||entry. NUMERO_DN is the text between
                        // the first '|' and the '||', and LANCAMENTO is the 2 characters after
                        // '||'. For 123|456789||05, IndexOf of '|' is 3 and of '||' is 10, so
                        // NUMERO_DN starts at 4 with length 6 and LANCAMENTO starts at 12 with
                        // length 2.
                        ParametrosWhere = new
                        {
                            NroOs = CNPUtils.Copy(Campo, 0, (Campo.IndexOf("|"))),
                            NumeroDn = CNPUtils.Copy(Campo, Campo.IndexOf("|") + 1, Campo.IndexOf("||") - 1 - Campo.IndexOf("|")),
                            Lancamento = CNPUtils.Copy(Campo, Campo.IndexOf("||") + 2, 2)
                        };
                        // A missing row or a null ULTIMO_ITEM returns 0 and leaves the table
                        // unchanged.
                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select ULTIMO_ITEM from GMC_SG_SOLICITACAO " + SWhere, ParametrosWhere, Conexao);
                        if (string.IsNullOrEmpty(InstrucaoSQL))
                        {
                            // *********************************
                            // Registro 1 da tabela recemcriada
                            // *********************************
                            ProximoNumero = 0;
                        }
                        else
                        {
                            // The item counter moves by exactly 1 here; Incremento plays no part
                            // on this path.
                            sSql = "update GMC_SG_SOLICITACAO set    ULTIMO_ITEM = ULTIMO_ITEM + 1  " + SWhere;
                            DbContext.Execute(sSql, ParametrosWhere, Conexao);
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select ULTIMO_ITEM from GMC_SG_SOLICITACAO " + SWhere, ParametrosWhere, Conexao);
                            // Returns the item counter as it stood before this call's increment,
                            // so a stored 3 yields 3 and leaves 4 behind.
                            ProximoNumero = InstrucaoSQL.ToInt() - 1;
                        }
                    }
                }
                else if (Tabela == "GMC_GWM_SG_CAPA" || Tabela == "GMC_GWM_SG_SOLICITACAO")
                {
                    // **********************************
                    // GMC_GWM_SG_CAPA (campo chave: N.O.O|CODIGO_BAC)
                    // GMC_GWM_SG_SOLICITACAO (campo chave: N.O.O|CODIGO_BAC|LANCAMENTO)
                    // **********************************
                    if (Tabela == "GMC_GWM_SG_CAPA")
                    {
                        // GWM capa rows are keyed by CODIGO_BAC instead of NUMERO_DN; the rest of
                        // the key matches GMC_SG_CAPA.
                        SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   NRO_OS    = :NroOs
                             and   CODIGO_BAC = :CodigoBac ";
                        // The code after the first '|' is taken as 11 characters, so
                        // 123|ABCDEFGHIJK gives 123 and ABCDEFGHIJK.
                        ParametrosWhere = new
                        {
                            NroOs = CNPUtils.Copy(Campo, 0, (Campo.IndexOf("|"))),
                            CodigoBac = CNPUtils.Copy(Campo, Campo.IndexOf("|") + 1, 11)
                        };
                        sSql = "select ULTIMO_LANCAMENTO from GMC_GWM_SG_CAPA " + SWhere;
                        // No row or a null ULTIMO_LANCAMENTO leads to 0 with no write, as on the
                        // GMC_SG_CAPA path.
                        InstrucaoSQL = DbContext.ExecuteScalar<string>(sSql, ParametrosWhere, Conexao);
                        if (string.IsNullOrEmpty(InstrucaoSQL))
                        {
                            // *********************************
                            // Registro 1 da tabela recemcriada
                            // *********************************
                            ProximoNumero = 0;
                        }
                        else
                        {
                            sSql = "update GMC_GWM_SG_CAPA set    ULTIMO_LANCAMENTO = ULTIMO_LANCAMENTO + 1 " + SWhere;
                            DbContext.Execute(sSql, ParametrosWhere, Conexao);
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select ULTIMO_LANCAMENTO from GMC_GWM_SG_CAPA " + SWhere, ParametrosWhere, Conexao);
                            // Value before the increment, as in the other counter-column paths.
                            ProximoNumero = InstrucaoSQL.ToInt() - 1;
                        }
                    }
                    if (Tabela == "GMC_GWM_SG_SOLICITACAO")
                    {
                        SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   NRO_OS    = :NroOs
                             and   CODIGO_BAC = :CodigoBac
                             and   LANCAMENTO = :Lancamento";
                        // Parsed like GMC_SG_SOLICITACAO: CODIGO_BAC is whatever lies between the
                        // first '|' and the '||', so its length is set by the text and not fixed
                        // at 11 here. LANCAMENTO is again the 2 characters after '||'.
                        ParametrosWhere = new
                        {
                            NroOs = CNPUtils.Copy(Campo, 0, (Campo.IndexOf("|"))),
                            CodigoBac = CNPUtils.Copy(Campo, Campo.IndexOf("|") + 1, Campo.IndexOf("||") - 1 - Campo.IndexOf("|")),
                            Lancamento = CNPUtils.Copy(Campo, Campo.IndexOf("||") + 2, 2)
                        };
                        sSql = "select ULTIMO_ITEM from GMC_GWM_SG_SOLICITACAO " + SWhere;
                        // A missing row or a null ULTIMO_ITEM gives 0 without any update.
                        InstrucaoSQL = DbContext.ExecuteScalar<string>(sSql, ParametrosWhere, Conexao);
                        if (string.IsNullOrEmpty(InstrucaoSQL))
                        {
                            // *********************************
                            // Registro 1 da tabela recemcriada
                            // *********************************
                            ProximoNumero = 0;
                        }
                        else
                        {
                            sSql = "update GMC_GWM_SG_SOLICITACAO set    ULTIMO_ITEM = ULTIMO_ITEM + 1  " + SWhere;
                            DbContext.Execute(sSql, ParametrosWhere, Conexao);
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select ULTIMO_ITEM from GMC_GWM_SG_SOLICITACAO " + SWhere, ParametrosWhere, Conexao);
                            // Returns the item counter before the increment.
                            ProximoNumero = InstrucaoSQL.ToInt() - 1;
                        }
                    }
                }
                else if (Tabela == "OFI_PECA_OS" || Tabela == "OFI_SERVICO_OS") // Campo: N.O.O
                {
                    // **********************************
                    // OFI_PECA_OS - Atualiza OFI_ORDEM_SERVICO | campo BRIRAZO_PECA
                    // OFI_SERVICO_OS - Atualiza OFI_ORDEM_SERVICO | campo PROXIMO_SERVICO
                    // **********************************
                    if (Tabela == "OFI_PECA_OS")
                    {
                        // Campo is the whole order number here, with no '|' splitting.
                        SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   NRO_OS    = :NroOs";
                        ParametrosWhere = new { NroOs = Campo };
                        sSql = "select BRIRAZO_PECA from OFI_ORDEM_SERVICO " + SWhere;
                        InstrucaoSQL = DbContext.ExecuteScalar<string>(sSql, ParametrosWhere, Conexao);
                        // A missing order or a null BRIRAZO_PECA returns 0 and leaves the order
                        // row unchanged.
                        if (string.IsNullOrEmpty(InstrucaoSQL))
                        {
                            // *********************************
                            // Registro 1 da tabela recemcriada
                            // *********************************
                            ProximoNumero = 0;
                        }
                        else
                        {
                            // BRIRAZO_PECA lives on OFI_ORDEM_SERVICO, so parts and services of
                            // one order share that row but use separate columns.
                            sSql = "update OFI_ORDEM_SERVICO set    BRIRAZO_PECA = BRIRAZO_PECA + 1 " + SWhere;
                            DbContext.Execute(sSql, ParametrosWhere, Conexao);
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select BRIRAZO_PECA from OFI_ORDEM_SERVICO " + SWhere, ParametrosWhere, Conexao);
                            // With BRIRAZO_PECA at 12, the update stores 13 and the caller gets
                            // 12.
                            ProximoNumero = InstrucaoSQL.ToInt() - 1;
                        }
                    }
                    // PROXIMO_SERVICO on the same order row is the service counter, kept apart
                    // from the parts counter BRIRAZO_PECA.
                    if (Tabela == "OFI_SERVICO_OS")
                    {
                        SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   NRO_OS    = :NroOs";
                        // The key is again the whole Campo taken as the order number.
                        ParametrosWhere = new { NroOs = Campo };
                        sSql = "select PROXIMO_SERVICO from OFI_ORDEM_SERVICO " + SWhere;
                        // No order row or a null PROXIMO_SERVICO returns 0 and writes nothing.
                        InstrucaoSQL = DbContext.ExecuteScalar<string>(sSql, ParametrosWhere, Conexao);
                        if (string.IsNullOrEmpty(InstrucaoSQL))
                        {
                            // *********************************
                            // Registro 1 da tabela recemcriada
                            // *********************************
                            ProximoNumero = 0;
                        }
                        else
                        {
                            sSql = "update OFI_ORDEM_SERVICO  set    PROXIMO_SERVICO = PROXIMO_SERVICO + 1  " + SWhere;
                            DbContext.Execute(sSql, ParametrosWhere, Conexao);
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select PROXIMO_SERVICO from OFI_ORDEM_SERVICO " + SWhere, ParametrosWhere, Conexao);
                            // Service number before the increment; a stored 5 yields 5 and leaves
                            // 6.
                            ProximoNumero = InstrucaoSQL.ToInt() - 1;
                        }
                    }
                }
                else if (Tabela == "OFI_SOLICITACAO" || Tabela == "OFI_PECA_SOLICITADA" || Tabela == "OFI_SERVICO_SOLICITADO")
                {
                    // **********************************
                    // OFI_SOLICITACAO (campo chave: Contato)
                    // OFI_PECA_SOLICITADA - OFI_SOLICITACAO | campo BRIRAZO_PECA (campo chave: Contato|nro_solicitacao)
                    // OFI_SERVICO_SOLICITADO - OFI_SOLICITACAO | campo PROXIMO_SERVICO (campo chave: Contato|nro_solicitacao)
                    // **********************************
                    if (Tabela == "OFI_SOLICITACAO")
                    {
                        // For OFI_SOLICITACAO the counter is BRIRAZO_SOLICITACAO on
                        // OFI_ATENDIMENTO, keyed by the contact in Campo.
                        SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   CONTATO    = :Contato";
                        // Campo is used whole as the contact, with no '|' parsing.
                        ParametrosWhere = new { Contato = Campo };
                        sSql = "select BRIRAZO_SOLICITACAO from OFI_ATENDIMENTO " + SWhere;
                        // An empty result, whether from a missing OFI_ATENDIMENTO row or a null
                        // counter, gives 0 without any update.
                        InstrucaoSQL = DbContext.ExecuteScalar<string>(sSql, ParametrosWhere, Conexao);
                        if (string.IsNullOrEmpty(InstrucaoSQL))
                        {
                            // *********************************
                            // Registro 1 da tabela recemcriada
                            // *********************************
                            ProximoNumero = 0;
                        }
                        else
                        {
                            sSql = "update OFI_ATENDIMENTO set    BRIRAZO_SOLICITACAO = BRIRAZO_SOLICITACAO + 1 " + SWhere;
                            DbContext.Execute(sSql, ParametrosWhere, Conexao);
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select BRIRAZO_SOLICITACAO from OFI_ATENDIMENTO " + SWhere, ParametrosWhere, Conexao);
                            // Request number as it stood before the increment.
                            ProximoNumero = InstrucaoSQL.ToInt() - 1;
                        }
                    }
                    if (Tabela == "OFI_PECA_SOLICITADA")
                    {
                        SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   CONTATO    = :Contato
                             and   NRO_SOLICITACAO = :NroSolicitacao";
                        // Campo is contact|request, and the request number is the 5 characters
                        // after the first '|', so 42|00017 gives 42 and 00017.
                        ParametrosWhere = new
                        {
                            Contato = CNPUtils.Copy(Campo, 0, Campo.IndexOf("|")),
                            NroSolicitacao = CNPUtils.Copy(Campo, Campo.IndexOf("|") + 1, 5)
                        };
                        sSql = "select BRIRAZO_PECA from OFI_SOLICITACAO " + SWhere;
                        InstrucaoSQL = DbContext.ExecuteScalar<string>(sSql, ParametrosWhere, Conexao);
                        // With no request row or a null BRIRAZO_PECA, the result is 0 and nothing
                        // is written.
                        if (string.IsNullOrEmpty(InstrucaoSQL))
                        {
                            // *********************************
                            // Registro 1 da tabela recemcriada
                            // *********************************
                            ProximoNumero = 0;
                        }
                        else
                        {
                            // Bumping BRIRAZO_PECA locks the request row until the transaction
                            // ends, so parallel callers get distinct numbers.
                            sSql = "update OFI_SOLICITACAO set    BRIRAZO_PECA = BRIRAZO_PECA + 1  " + SWhere;
                            DbContext.Execute(sSql, ParametrosWhere, Conexao);
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select BRIRAZO_PECA from OFI_SOLICITACAO " + SWhere, ParametrosWhere, Conexao);
                            // Parts counter before the increment; a stored 2 yields 2 and leaves
                            // 3.
                            ProximoNumero = InstrucaoSQL.ToInt() - 1;
                        }
                    }
                    if (Tabela == "OFI_SERVICO_SOLICITADO")
                    {
                        SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   CONTATO    = :Contato
                             and   NRO_SOLICITACAO = :NroSolicitacao";
                        // Same contact and request key as the requested parts; only the counter
                        // column differs (PROXIMO_SERVICO).
                        ParametrosWhere = new
                        {
                            Contato = CNPUtils.Copy(Campo, 0, Campo.IndexOf("|")),
                            NroSolicitacao = CNPUtils.Copy(Campo, Campo.IndexOf("|") + 1, 5)
                        };
                        sSql = "select PROXIMO_SERVICO from OFI_SOLICITACAO " + SWhere;
                        InstrucaoSQL = DbContext.ExecuteScalar<string>(sSql, ParametrosWhere, Conexao);
                        // A missing request row or a null PROXIMO_SERVICO returns 0 and writes
                        // nothing.
                        if (string.IsNullOrEmpty(InstrucaoSQL))
                        {
                            // *********************************
                            // Registro 1 da tabela recemcriada
                            // *********************************
                            ProximoNumero = 0;
                        }
                        else
                        {
                            sSql = "update OFI_SOLICITACAO set    PROXIMO_SERVICO = PROXIMO_SERVICO + 1  " + SWhere;
                            DbContext.Execute(sSql, ParametrosWhere, Conexao);
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select PROXIMO_SERVICO from OFI_SOLICITACAO " + SWhere, ParametrosWhere, Conexao);
                            // Service counter before the increment.
                            ProximoNumero = InstrucaoSQL.ToInt() - 1;
                        }
                    }
                }
                else if (Tabela == "OFI_PECA_PENDENTE") // Campo: Contato|item_estoque
                {
                    // Keyed by contact and stock item, and read from OFI_PECA_PENDENTE itself
                    // instead of a parent row.
                    SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   CONTATO    = :Contato
                             and   ITEM_ESTOQUE = :ItemEstoque";
                    // The stock item is the 7 characters after the first '|', so 42|1234567 gives
                    // 42 and 1234567.
                    ParametrosWhere = new
                    {
                        Contato = CNPUtils.Copy(Campo, 0, Campo.IndexOf("|")),
                        ItemEstoque = CNPUtils.Copy(Campo, Campo.IndexOf("|") + 1, 7)
                    };
                    // This branch only reads CONTADOR and sends no update to the database.
                    InstrucaoSQL = DbContext.ExecuteScalar<string>("select CONTADOR from OFI_PECA_PENDENTE " + SWhere, ParametrosWhere, Conexao);
                    if (string.IsNullOrEmpty(InstrucaoSQL))
                    {
                        // *********************************
                        // Registro 1 da tabela recemcriada
                        // *********************************
                        ProximoNumero = 1;
                    }
                    else
                    {
                        // A stored CONTADOR of 4 returns 5. Here the result is the stored value
                        // plus 1, while the counter-column paths return the value from before
                        // their own update.
                        ProximoNumero = InstrucaoSQL.ToInt() + 1;
                    }
                }
                else
                {
                    // Fallback for every other table. It uses either a database sequence or a
                    // GER_NUMERADOR row keyed by company, branch, NUMERADOR (Campo) and TABELA,
                    // and here Incremento sets how many numbers are set aside.
                    DataTable CdsSequences = new DataTable();
                    //******************************************************************
                    // Povoa tabela auxiliar com a lista de sequences no banco de dados
                    //******************************************************************
                    CdsSequences = PovoaCdsSequences(BancoDados, VersaoSQLServer);
                    //******************************************************************
                    SWhere = $@" where EMPRESA   = {Empresa}
                             and   REVENDA   = {Revenda}
                             and   NUMERADOR    = :Numerador
                             and   TABELA = :Tabela";
                    // Numerador takes Campo and Tabela keeps its own name, matching :Numerador and
                    // :Tabela in SWhere.
                    ParametrosWhere = new { Numerador = Campo, Tabela };
                    // CTB_LANCAMENTO and FIN_TITULO put Campo into sequence names written directly
                    // into SQL text, so on databases that use sequences Campo must pass
                    // NomeSequenceValido first. The other sequence tables build names from Tabela,
                    // which has already matched one of the fixed names, or from the literal SMS.
                    if ((Tabela == "CTB_LANCAMENTO" || Tabela == "FIN_TITULO") &&
                        (BancoDados == "ORACLE" || (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11)) &&
                        !NomeSequenceValido(Campo))
                    {
                        // Thrown inside the try, so it reaches the caller wrapped in
                        // BeltaroException, and a transaction opened here is rolled back.
                        throw new ArgumentException("Numerador inválido para nome de sequence: " + Campo);
                    }
                    // Set to true when the sequence or the GER_NUMERADOR row for this key already
                    // exists. It chooses between creating or inserting below and drawing from what
                    // exists.
                    Achou = false;
                    //********************************
                    // Busca se jah existe a sequence
                    //********************************
                    if (Tabela == "CTB_LANCAMENTO" &&
                        (BancoDados == "ORACLE" || (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11)))
                    {
                        // CTB sequences are named Campo + E + company + R + branch, so Campo LOTE
                        // with Empresa 1 and Revenda 2 gives LOTEE1R2. Rows.Find searches the
                        // loaded table by its primary key and returns null when nothing matches.
                        DataRow LinhaCdsSequences = CdsSequences.Rows.Find(Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString());
                        // The extra SEQUENCE_NAME test compares the found row's name with the
                        // built name exactly, including letter case.
                        if (LinhaCdsSequences != null &&
                            LinhaCdsSequences["SEQUENCE_NAME"].ToString() == Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString())
                        {
                            Achou = true;
                        }
                        else
                        { // Se nao achou a sequence, atualiza a tabela auxiliar CdsSequence com a lista de sequences no banco de dados
                            // A second load of the sequence list is tried before the sequence is
                            // treated as missing; a miss here leads to create sequence further
                            // down.
                            CdsSequences = PovoaCdsSequences(BancoDados, VersaoSQLServer);
                            LinhaCdsSequences = CdsSequences.Rows.Find(Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString());
                            if (LinhaCdsSequences != null &&
                               LinhaCdsSequences["SEQUENCE_NAME"].ToString() == Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString())
                            {
                                Achou = true;
                            }
                        }
                    }
                    else if ((Tabela == "GER_LOG_CADASTROS" ||
                              Tabela == "CAC_CONTATO" ||
                              Tabela == "GER_OPERACAO" ||
                              Tabela == "FAT_OPERACAO" ||
                              Tabela == "ILS_PPSVW" ||
                              Tabela == "GER_LOG_ENVIO_XML" ||
                              Tabela == "FAT_REQUISICAO_NFE") &&
                             (BancoDados == "ORACLE" || (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11)))
                    {
                        // For CAC_CONTATO, Campo SMS gets its own sequence named SMS + E + company
                        // + R + branch; any other Campo uses the sequence named after the table.
                        if (Tabela == "CAC_CONTATO" && Campo == "SMS")
                        {
                            // With Empresa 1 and Revenda 2 the name searched is SMSE1R2.
                            DataRow LinhaCdsSequences = CdsSequences.Rows.Find(Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString());
                            if (LinhaCdsSequences != null &&
                                LinhaCdsSequences["SEQUENCE_NAME"].ToString() == Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString())
                            {
                                Achou = true;
                            }
                            else
                            { // Se nao achou a sequence, atualiza a tabela auxiliar CdsSequence com a lista de sequences no banco de dados
                                // Reloads the list once before the SMS sequence counts as missing.
                                CdsSequences = PovoaCdsSequences(BancoDados, VersaoSQLServer);
                                LinhaCdsSequences = CdsSequences.Rows.Find(Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString());
                                if (LinhaCdsSequences != null &&
                                   LinhaCdsSequences["SEQUENCE_NAME"].ToString() == Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString())
                                {
                                    Achou = true;
                                }
                            }
                        }
                        else
                        {
                            // The log and operation tables share one sequence per table, company
                            // and branch, for example GER_OPERACAOE1R2, whatever Campo holds.
                            DataRow LinhaCdsSequences = CdsSequences.Rows.Find(Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString());
                            if (LinhaCdsSequences != null &&
                                LinhaCdsSequences["SEQUENCE_NAME"].ToString() == Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString())
                            {
                                Achou = true;
                            }
                            else
                            { // Se nao achou a sequence, atualiza a tabela auxiliar CdsSequence com a lista de sequences no banco de dados
                                // Reloads the list once before the table-named sequence counts as
                                // missing.
                                CdsSequences = PovoaCdsSequences(BancoDados, VersaoSQLServer);
                                LinhaCdsSequences = CdsSequences.Rows.Find(Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString());
                                if (LinhaCdsSequences != null &&
                                   LinhaCdsSequences["SEQUENCE_NAME"].ToString() == Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString())
                                {
                                    Achou = true;
                                }
                            }
                        }
                    }
                    else if (Tabela == "FIN_TITULO" &&
                             (BancoDados == "ORACLE" || (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11)))
                    {
                        //******************************************************************
                        // Tabela onde o nro foi gerado + Campo onde foi gerado + Empresa + Revenda
                        //******************************************************************
                        DataRow LinhaCdsSequences = CdsSequences.Rows.Find(Tabela + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString());
                        // With Campo NUM, Empresa 1 and Revenda 2 the name searched is
                        // FIN_TITULONUME1R2, so each Campo gets its own FIN_TITULO sequence.
                        if (LinhaCdsSequences != null &&
                            LinhaCdsSequences["SEQUENCE_NAME"].ToString() == Tabela + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString())
                        {
                            Achou = true;
                        }
                        else
                        { // Se nao achou a sequence, atualiza a tabela auxiliar CdsSequence com a lista de sequences no banco de dados
                            // Reloads the list once before the FIN_TITULO sequence counts as
                            // missing.
                            CdsSequences = PovoaCdsSequences(BancoDados, VersaoSQLServer);
                            LinhaCdsSequences = CdsSequences.Rows.Find(Tabela + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString());
                            if (LinhaCdsSequences != null &&
                               LinhaCdsSequences["SEQUENCE_NAME"].ToString() == Tabela + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString())
                            {
                                Achou = true;
                            }
                        }
                    }
                    else
                    {
                        // All remaining cases look up the GER_NUMERADOR row, including sequence
                        // tables on other databases or on SQL Server below version 11. A null
                        // PROXIMO_NUMERO counts as missing.
                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select PROXIMO_NUMERO from GER_NUMERADOR " + SWhere, ParametrosWhere, Conexao);
                        if (!string.IsNullOrEmpty(InstrucaoSQL))
                        {
                            Achou = true;
                        }
                    }

                    // Nothing exists yet for this key: sequence tables create their sequence, and
                    // the rest insert a GER_NUMERADOR row.
                    if (!Achou)
                    {
                        //******************************************************
                        // Tratamento alteração de sequence dos Clientes
                        //******************************************************
                        if (Tabela == "CTB_LANCAMENTO" &&
                            (BancoDados == "ORACLE" || (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11)))
                        {
                            // The new sequence continues from an existing GER_NUMERADOR row for
                            // the same key when there is one, so numbering does not restart at 1.
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select PROXIMO_NUMERO from GER_NUMERADOR " + SWhere, ParametrosWhere, Conexao);
                            if (string.IsNullOrEmpty(InstrucaoSQL))
                            {
                                ValorInicial = 1;
                            }
                            else
                            {
                                // A stored PROXIMO_NUMERO of 500 gives a start of 501.
                                ValorInicial = InstrucaoSQL.ToInt() + 1;
                            }
                            // The sequence allows values from 1 to 999999999, and "start with"
                            // takes ValorInicial, written into the text. On Oracle, " order" is
                            // appended; SQL Server does not get this clause.
                            InstrucaoSQL = "create sequence " + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + @"
                                  minvalue 1
                                  maxvalue 999999999
                                  start with " + ValorInicial + @"
                                  increment by 1
                                  cache 20";
                            if (BancoDados == "ORACLE")
                            {
                                InstrucaoSQL = InstrucaoSQL + " order";
                            }
                            // The create statement runs on the same transaction object as the rest
                            // of the call.
                            DbContext.Execute(InstrucaoSQL, new { }, Conexao);
                            CdsSequences = PovoaCdsSequences(BancoDados, VersaoSQLServer);
                            // The loop draws Incremento + 1 values from the new sequence and
                            // returns its start value. Starting at 501 with Incremento 1, it
                            // fetches 501 and 502 and returns 501.
                            for (int j = 1; j <= (Incremento + 1); j++)
                            {
                                if (BancoDados == "ORACLE")
                                {
                                    // Oracle reads the next value with name.nextval from dual, and
                                    // SQL Server with next value for name; the same pair appears
                                    // in every sequence loop below.
                                    InstrucaoSQL = DbContext.ExecuteScalar<string>("select " + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + ".nextval PROXIMO_NUMERO  from dual",
                                        new { }, Conexao);
                                }
                                else
                                {
                                    InstrucaoSQL = DbContext.ExecuteScalar<string>("select next value for " + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + " PROXIMO_NUMERO",
                                        new { }, Conexao);
                                }
                                ProximoNumero = ValorInicial;
                            }
                        }
                        //******************************************************
                        // Tratamento alteração de sequence de logs
                        //******************************************************
                        else if ((Tabela == "GER_LOG_CADASTROS" ||
                            Tabela == "CAC_CONTATO" ||
                            Tabela == "GER_OPERACAO" ||
                            Tabela == "FAT_OPERACAO" ||
                            Tabela == "ILS_PPSVW" ||
                            Tabela == "GER_LOG_ENVIO_XML" ||
                            Tabela == "FAT_REQUISICAO_NFE") &&
                            (
                                BancoDados == "ORACLE" ||
                                (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11)
                            )
                        )
                        {
                            // Parameters for the start-value query. The SMS and other CAC_CONTATO
                            // cases replace them because their queries bind different names.
                            object ParametrosConsulta = ParametrosWhere;
                            if (Tabela == "CAC_CONTATO")
                            {
                                if (Campo == "SMS")
                                {
                                    // For SMS the start value is read as the next value of the
                                    // table-named sequence, for example CAC_CONTATOE1R2, which
                                    // this query also advances. The sequence created further down
                                    // is the SMS-named one.
                                    ParametrosConsulta = new { };
                                    if (BancoDados == "ORACLE")
                                    {
                                        sSql = "select " + Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString() + ".nextval PROXIMO_NUMERO from dual ";
                                    }
                                    else
                                    {
                                        sSql = "select next value for " + Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString() + "  PROXIMO_NUMERO";
                                    }
                                }
                                else
                                {
                                    // Other CAC_CONTATO keys start from the highest PROXIMO_NUMERO
                                    // across every NUMERADOR of this table, company and branch,
                                    // not only from Campo's own row.
                                    sSql = $@"select max(PROXIMO_NUMERO) PROXIMO_NUMERO from GER_NUMERADOR
                                        where EMPRESA = {Empresa}
                                          and REVENDA = {Revenda}
                                          and TABELA  = :Tabela";
                                    ParametrosConsulta = new { Tabela };
                                }
                            }
                            else
                            {
                                // The remaining log and operation tables continue from the
                                // GER_NUMERADOR row for this Campo and table, if there is one.
                                sSql = "select PROXIMO_NUMERO from GER_NUMERADOR" + SWhere;
                            }
                            InstrucaoSQL = DbContext.ExecuteScalar<string>(sSql, ParametrosConsulta, Conexao);
                            if (string.IsNullOrEmpty(InstrucaoSQL))
                            {
                                ValorInicial = 1;
                            }
                            else
                            {
                                // A value of 120 read above gives a start of 121; an empty result
                                // starts at 1.
                                ValorInicial = InstrucaoSQL.ToInt() + 1;
                            }
                            if (Tabela == "CAC_CONTATO" && Campo == "SMS")
                            {
                                // Creates the SMS-named sequence with the same bounds, step and
                                // cache as the CTB case, and on Oracle with the same " order"
                                // clause.
                                InstrucaoSQL = "create sequence " + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + @"
                                  minvalue 1
                                  maxvalue 999999999
                                  start with " + ValorInicial + @"
                                  increment by 1
                                  cache 20";
                                if (BancoDados == "ORACLE")
                                {
                                    InstrucaoSQL = InstrucaoSQL + " order";
                                }
                                DbContext.Execute(InstrucaoSQL, new { }, Conexao);
                                CdsSequences = PovoaCdsSequences(BancoDados, VersaoSQLServer);
                                // As in the CTB case, Incremento + 1 values are drawn from the new
                                // sequence and the start value is returned.
                                for (int j = 1; j <= (Incremento + 1); j++)
                                {
                                    if (BancoDados == "ORACLE")
                                    {
                                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select " + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + ".nextval PROXIMO_NUMERO  from dual",
                                            new { }, Conexao);
                                    }
                                    else
                                    {
                                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select next value for " + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + " PROXIMO_NUMERO",
                                            new { }, Conexao);
                                    }
                                }
                            }
                            else
                            {
                                // Creates the sequence named after the table, for example
                                // GER_LOG_CADASTROSE1R2, starting at ValorInicial.
                                InstrucaoSQL = "create sequence " + Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString() + @"
                                  minvalue 1
                                  maxvalue 999999999
                                  start with " + ValorInicial + @"
                                  increment by 1
                                  cache 20";
                                if (BancoDados == "ORACLE")
                                {
                                    InstrucaoSQL = InstrucaoSQL + " order";
                                }
                                DbContext.Execute(InstrucaoSQL, new { }, Conexao);
                                CdsSequences = PovoaCdsSequences(BancoDados, VersaoSQLServer);
                                // Draws Incremento + 1 values from the table-named sequence; with
                                // a start of 121 and Incremento 1 it fetches 121 and 122.
                                for (int j = 1; j <= (Incremento + 1); j++)
                                {
                                    if (BancoDados == "ORACLE")
                                    {
                                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select " + Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString() + ".nextval PROXIMO_NUMERO  from dual",
                                            new { }, Conexao);
                                    }
                                    else
                                    {
                                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select next value for " + Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString() + " PROXIMO_NUMERO",
                                            new { }, Conexao);
                                    }
                                }
                            }
                            // Both creation branches return the start value, not a value fetched
                            // in their loops.
                            ProximoNumero = ValorInicial;
                        }
                        //******************************************************
                        // Tratamento alteração de sequence de Tabelas Financeiro
                        //******************************************************
                        else if (Tabela == "FIN_TITULO")
                        {
                            // Only databases that use sequences create one; otherwise a
                            // GER_NUMERADOR row is inserted in the else branch.
                            if (BancoDados == "ORACLE" || (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11))
                            {
                                InstrucaoSQL = "select PROXIMO_NUMERO from GER_NUMERADOR" + SWhere;
                                InstrucaoSQL = DbContext.ExecuteScalar<string>(InstrucaoSQL, ParametrosWhere, Conexao);
                                if (string.IsNullOrEmpty(InstrucaoSQL))
                                {
                                    ValorInicial = 1;
                                }
                                else
                                {
                                    // The new sequence starts 40000 above the stored GER_NUMERADOR
                                    // value, so 1200 gives 41200; with no row it starts at 1.
                                    ValorInicial = InstrucaoSQL.ToInt() + 40000;
                                }
                                // The name is Tabela + Campo + E + company + R + branch, matching
                                // the lookup above.
                                InstrucaoSQL = "create sequence " + Tabela + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + @"
                                  minvalue 1
                                  maxvalue 999999999
                                  start with " + ValorInicial + @"
                                  increment by 1
                                  cache 20";
                                if (BancoDados == "ORACLE")
                                {
                                    InstrucaoSQL = InstrucaoSQL + " order";
                                }
                                DbContext.Execute(InstrucaoSQL, new { }, Conexao);
                                CdsSequences = PovoaCdsSequences(BancoDados, VersaoSQLServer);
                                // Draws Incremento + 1 values, so a start of 41200 with Incremento
                                // 1 fetches 41200 and 41201 and returns 41200.
                                for (int j = 1; j <= (Incremento + 1); j++)
                                {
                                    if (BancoDados == "ORACLE")
                                    {
                                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select " + Tabela + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + ".nextval PROXIMO_NUMERO  from dual",
                                            new { }, Conexao);
                                    }
                                    else
                                    {
                                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select next value for " + Tabela + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + " PROXIMO_NUMERO",
                                            new { }, Conexao);
                                    }
                                }
                                ProximoNumero = ValorInicial;
                            }
                            else
                            {
                                //************************
                                // Grava a tabela NUMERADOR
                                //************************
                                InstrucaoSQL = $@"insert into GER_NUMERADOR values ({Empresa}, {Revenda}, :Numerador, :Tabela, {(Incremento + 1)})";
                                // The insert names no columns, so it depends on GER_NUMERADOR
                                // holding exactly these five columns in this order. Storing
                                // Incremento + 1 and returning 1 sets aside 1 to Incremento;
                                // Incremento 3 stores 4.
                                DbContext.Execute(InstrucaoSQL, ParametrosWhere, Conexao);
                                ProximoNumero = 1;
                            }
                        }
                        else
                        {
                            //************************
                            // Grava a tabela NUMERADOR
                            //************************
                            InstrucaoSQL = $@"insert into GER_NUMERADOR values ({Empresa}, {Revenda}, :Numerador, :Tabela, {(Incremento + 1)})";
                            // Same first-use insert for every other table: the caller gets 1, and
                            // the stored PROXIMO_NUMERO is the next free number.
                            DbContext.Execute(InstrucaoSQL, ParametrosWhere, Conexao);
                            ProximoNumero = 1;
                        }
                    }
                    else
                    {
                        // The key already exists, so numbers are drawn from the sequence or from
                        // the GER_NUMERADOR row.
                        if (Tabela == "CTB_LANCAMENTO" &&
                            (BancoDados == "ORACLE" || (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11)))
                        {
                            // Draws Incremento values and returns the last one minus Incremento.
                            // If the sequence last gave 502 and Incremento is 3, it fetches 503,
                            // 504 and 505 and returns 502. The result comes from the last fetch,
                            // so this path expects Incremento to be at least 1.
                            for (int j = 1; j <= Incremento; j++)
                            {
                                if (BancoDados == "ORACLE")
                                {
                                    InstrucaoSQL = DbContext.ExecuteScalar<string>("select " + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + ".nextval PROXIMO_NUMERO  from dual",
                                        new { }, Conexao);
                                }
                                else
                                {
                                    InstrucaoSQL = DbContext.ExecuteScalar<string>("select next value for " + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + " PROXIMO_NUMERO",
                                        new { }, Conexao);
                                }
                            }
                            // InstrucaoSQL still holds the last fetched value here, which the
                            // subtraction relies on.
                            ProximoNumero = (InstrucaoSQL.ToInt() - Incremento);
                        }
                        else if ((Tabela == "GER_LOG_CADASTROS" ||
                            Tabela == "CAC_CONTATO" ||
                            Tabela == "GER_OPERACAO" ||
                            Tabela == "FAT_OPERACAO" ||
                            Tabela == "ILS_PPSVW" ||
                            Tabela == "GER_LOG_ENVIO_XML" ||
                            Tabela == "FAT_REQUISICAO_NFE") &&
                                (BancoDados == "ORACLE" ||
                                (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11)))
                        {
                            for (int j = 1; j <= Incremento; j++)
                            {
                                // The name is chosen on each pass: the SMS sequence for
                                // CAC_CONTATO with Campo SMS, otherwise the sequence named after
                                // the table.
                                if (Tabela == "CAC_CONTATO" && Campo == "SMS")
                                {
                                    if (BancoDados == "ORACLE")
                                    {
                                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select " + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + ".nextval PROXIMO_NUMERO  from dual",
                                            new { }, Conexao);
                                    }
                                    else
                                    {
                                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select next value for " + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + " PROXIMO_NUMERO",
                                            new { }, Conexao);
                                    }
                                }
                                else
                                {
                                    if (BancoDados == "ORACLE")
                                    {
                                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select " + Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString() + ".nextval PROXIMO_NUMERO  from dual",
                                            new { }, Conexao);
                                    }
                                    else
                                    {
                                        InstrucaoSQL = DbContext.ExecuteScalar<string>("select next value for " + Tabela + "E" + Empresa.ToString() + "R" + Revenda.ToString() + " PROXIMO_NUMERO",
                                            new { }, Conexao);
                                    }
                                }
                            }
                            // Same arithmetic as the CTB case: the last fetched value minus
                            // Incremento.
                            ProximoNumero = (InstrucaoSQL.ToInt() - Incremento);
                        }
                        else if (Tabela == "FIN_TITULO" &&
                                 (BancoDados == "ORACLE" || (BancoDados == "SQLSERVER" && VersaoSQLServer >= 11)))
                        {
                            // FIN_TITULO draws from its Tabela + Campo sequence, Incremento times.
                            for (int j = 1; j <= (Incremento); j++)
                            {
                                if (BancoDados == "ORACLE")
                                {
                                    InstrucaoSQL = DbContext.ExecuteScalar<string>("select " + Tabela + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + ".nextval PROXIMO_NUMERO  from dual",
                                        new { }, Conexao);
                                }
                                else
                                {
                                    InstrucaoSQL = DbContext.ExecuteScalar<string>("select next value for " + Tabela + Campo + "E" + Empresa.ToString() + "R" + Revenda.ToString() + " PROXIMO_NUMERO",
                                        new { }, Conexao);
                                }
                            }
                            // For example, a last fetch of 41205 with Incremento 2 returns 41203.
                            ProximoNumero = (InstrucaoSQL.ToInt() - Incremento);
                        }
                        else
                        {
                            //*******************************************
                            // Bloco para atualizar e obter o GER_NUMERADOR
                            //*******************************************
                            FoiGravado = false;
                            // The update is tried up to 10 times. After the tenth failure the error
                            // is rethrown and the read below does not run.
                            NumeroTentativas = 0;
                            // FoiGravado is set to true before each attempt, and set back to false
                            // only when the update throws and fewer than 10 failures have been
                            // counted.
                            while (!FoiGravado)
                            {
                                // Incremento is added in SQL, so the stored value moves past every
                                // number handed out: a stored 4 with Incremento 3 becomes 7.
                                sSql = $@"update GER_NUMERADOR set    PROXIMO_NUMERO = PROXIMO_NUMERO + :Incremento {SWhere} ";
                                FoiGravado = true;
                                try
                                {
                                    // The parameter object carries Numerador and Tabela again
                                    // because this statement is bound separately from
                                    // ParametrosWhere and also needs :Incremento.
                                    DbContext.Execute(sSql, new { Incremento, Numerador = Campo, Tabela }, Conexao);
                                }
                                catch
                                {
                                    NumeroTentativas++;
                                    if (NumeroTentativas == 10)
                                    {
                                        throw;
                                    }
                                    else
                                    {
                                        FoiGravado = false;
                                    }
                                }
                            }
                            //**********************
                            // Busca o 'PROXIMO_NUMERO'
                            //**********************
                            InstrucaoSQL = DbContext.ExecuteScalar<string>("select PROXIMO_NUMERO from GER_NUMERADOR " + SWhere + " ", ParametrosWhere, Conexao);
                            // With the row now at 7 and Incremento 3, the caller gets 4 and may
                            // use 4, 5 and 6; the next call starts at 7.
                            ProximoNumero = (InstrucaoSQL.ToInt() - Incremento);
                        }
                    }
                }
            }
            catch (Exception f)
            {
                // Rolls back only a transaction opened here; a caller's transaction is left for
                // the caller to end.
                if (!NovaConexao)
                    DbContext.RollbackTransaction();
                // Callers see BeltaroException with the original message and, when there is one,
                // the inner exception's message. The original exception object is not passed on.
                throw new BeltaroException(f.Message, f.InnerException?.Message, statusCode: null, source: null);
            }

            if (!NovaConexao)
            {
                // Reached only when every step succeeded, and only for a transaction opened by
                // this method; that is when the counter changes are made permanent.
                DbContext.CommitTransaction();
            }
            // On a caller's transaction the number is returned before anything is committed, so it
            // holds only if that transaction later commits.
            return ProximoNumero;
        }

        /// <summary>
        /// Accepts only ASCII letters, digits, _, $ and #, and returns false for null or empty
        /// input. NUM_1 passes, while NUM-1 and names with spaces, quotes or semicolons do not.
        /// </summary>
        private static bool NomeSequenceValido(string nome)
        {
            if (string.IsNullOrEmpty(nome))
                return false;
            foreach (char c in nome)
            {
                // The ranges compare character codes, so accented letters and other non-ASCII
                // characters fail the check.
                bool valido = (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') ||
                              c == '_' || c == '$' || c == '#';
                if (!valido)
                    return false;
            }
            return true;
        }
    }
}
