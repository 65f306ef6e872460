/*
 * Writes diagnostic entries to the REINF log table and error entries to the general error log.
 * GravarLogSQLeJSON does nothing unless the GravarLogSQLeJSON setting is 'S'; that setting is read
 * once, when the instance is built. When logging is on, it squeezes repeated spaces out of the
 * text and inserts it under a millisecond timestamp used as batch id, in its own transaction.
 * GravarLogErro splits long text into tails and hands them to FuncoesGerais.GravaLogErro.
 */
using System;
using System.Data;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo.EFDReinf;

public class FatEFDReinfLogs : BaseModulo
{

    /// <summary>
    /// Evaluated at construction through the shared connection, not on each call. If the parameter
    /// row is missing this stays null, and logging stays off for the instance.
    /// </summary>
    private readonly Parametros? parametros =
        Conexao.GetInstance().Obter<Parametros>("select valor GravarLogSQLeJSON from ger_param_coringa where nivel = 'B' and empresa=0 and revenda=0 and tipo='B' and parametro='GravarLogSQLeJSON'");
    
    private const string sql_Param = "select valor GravarLogSQLeJSON from ger_param_coringa where nivel = 'B' and empresa=0 and revenda=0 and tipo='B' and parametro='GravarLogSQLeJSON'";
   
    /// <summary>
    /// The transaction argument is used only for the existence check; the insert always runs in a
    /// new transaction that is committed or rolled back here. A null jsonOuSQL throws at the
    /// space-collapsing loop.
    /// </summary>
    public void GravarLogSQLeJSON(string jsonOuSQL, string rotina, IDbTransaction transaction = null)
    {
        if (parametros?.GravarLogSQLeJSON != "S")
            return;

        // The log date is written into the SQL text as a literal built for SQL Server or Oracle,
        // while all the other values are bound as parameters.
        var sql = $@"INSERT INTO EFD_LOG_REINF
                                       (IDLOTE,
                                        DATA_LOG,
                                        TIPO,
                                        JSON_TEXTO,
                                        JSON_TEXTO1,
                                        JSON_TEXTO2,
                                        JSON_TEXTO3,
                                        JSON_TEXTO4,
                                        JSON_TEXTO5,
                                        JSON_TEXTO6,
                                        JSON_TEXTO7)
                                    VALUES
                                       (:idLote,
                                        {CNPUtils.DataHoraPSql(DateTime.Now, DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE")},
                                        :tipo,
                                        :jsonTexto,
                                        :jsonTexto1,
                                        :jsonTexto2,
                                        :jsonTexto3,
                                        :jsonTexto4,
                                        :jsonTexto5,
                                        :jsonTexto6,
                                        :jsonTexto7)";

        // The timestamp to the millisecond is the row key. If a row with this key already exists,
        // the entry is skipped rather than inserted a second time.
        var keyGerada = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff");
        // 'Log:' is prefixed to the routine name, and the result is passed through Truncate(50) to
        // fit the TIPO column.
        var tipoAjustado = "Log:" + rotina;

        tipoAjustado = tipoAjustado.Truncate(50);

        // Loops until no double space remains, so 'a    b' with four spaces becomes 'a b' after
        // two passes.
        while (jsonOuSQL.Contains("  "))
            jsonOuSQL = jsonOuSQL.Replace("  ", " ");

        // These extra columns are always sent empty, because the whole text goes to JSON_TEXTO as
        // a CLOB parameter.
        var jsonTexto1 = "";
        var jsonTexto2 = "";
        var jsonTexto3 = "";
        var jsonTexto4 = "";
        var jsonTexto5 = "";
        var jsonTexto6 = "";
        var jsonTexto7 = "";

        var parametrosLog = new
        {
            idLote = keyGerada,
            tipo = tipoAjustado,
            jsonTexto = new DbContextClobParameter(jsonOuSQL),
            jsonTexto1,
            jsonTexto2,
            jsonTexto3,
            jsonTexto4,
            jsonTexto5,
            jsonTexto6,
            jsonTexto7
        };

        if(!VerificarSeExisteRegEfdLogReinf(keyGerada, transaction))
        {
            IDbTransaction? transacao = null;
            
            try
            {
                transacao = DbContext.BeginTrasaction();
                DbContext.Execute(sql, parametrosLog, transacao);
                DbContext.CommitTransaction(transacao);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(transacao);
                throw;
            }
        }
    }
    /// <summary>
    /// By default texto1 holds the exception message, and texto2 holds the routine plus the
    /// message. For longer text they are replaced by its tails. With 9000 characters, texto1
    /// becomes the part from index 4000 (5000 characters) and texto2 the part from index 8000 (1000
    /// characters).
    /// </summary>
    public void GravarLogErro(string texto, string rotina, string messageExpetion, string empresa, string revenda,
        string nomeClasseEvento)
    {

        var texto1 = messageExpetion;
        var texto2 = rotina + "  " + messageExpetion;
        var s_texto = texto;
        // The same space-collapsing as in GravarLogSQLeJSON, written as a for loop with an empty
        // body.
        for(; s_texto.Contains("  ");s_texto = s_texto.Replace("  ", " ")) {
        }

        if(s_texto.Length > 4000)
            texto1 = s_texto.Substring(4000);

        if(s_texto.Length > 8000)
            texto2 = s_texto.Substring(8000);

        var geral = new FuncoesGerais(this.DbContext);
        geral.GravaLogErro(empresa.ToInt(), revenda.ToInt(),texto2, nomeClasseEvento, texto1, s_texto, null);
    }
    public bool VerificarSeExisteRegEfdLogReinf(string idLote, IDbTransaction transaction = null)
    {
        string query = $@"  SELECT COUNT(*) 
                            FROM EFD_LOG_REINF ELR
                           WHERE ELR.IDLOTE = :idLote";
        return DbContext.ExecuteScalar<int>(query, new {idLote}, transaction) > 0;
    }
}
