/*
 * Runs SQL against either Oracle or SQL Server through ADO.NET provider factories. The provider
 * and the connection string are chosen once per instance from the model that
 * ConexaoDatModelFactory returns. Queries come back as DataSets or are mapped onto objects by
 * matching public property names to column names. Writes either bind DbParameters or inline
 * formatted literals into the SQL text through ReplaceVariavel. Most methods open and close their
 * own connection, while the GravaDefault overloads and ManipulasiData reuse the connection and
 * transaction that IniciaTransacao stores on the instance. Failures are reported to
 * MonitoraSQLModulo when StatusRequest allows it and rethrown as BeltaroException with status 500
 * and the SQL text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Dynamic;
using System.Diagnostics;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Oracle.ManagedDataAccess.Client;
using System.Data.SqlClient;

using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Utils
{

    /// <summary>
    /// Controla acesso ao banco de dados:
    /// ORACLE e SQL SERVER
    /// </summary>
    [System.Obsolete("Não utilize esta classe, esta classe esta marcada como insegura.Utilize DbContext")]
    public class Conexao
    {
        /// <summary>
        /// Holds the last SQL text written by SetUltimoSql, prefixed with a timestamp and a call
        /// trace; it is static, so every instance shares it.
        /// </summary>
        private static String ultimoSqlConexao = "";
        /// <summary>
        /// One-shot flag set through setInternal: while it is true, ManipulasiData, Execute,
        /// ObterLista, Obter and GetScalar skip the SQL monitor, and GetData skips it before
        /// running the statement. All of them except GetScalar reset it to false in their finally
        /// block, so it covers only the next such call. PutBlob and GravaDefault ignore it.
        /// </summary>
        bool InternalExec = false;

        /// <summary>
        /// Overwrites ultimoSqlConexao with "[yyyy/MM/dd-HH:mm:ss.mmm] [trace]: condicao =&gt;
        /// query", where the trace is the stack text produced by BeltaroException.StackTraceList.
        /// </summary>
        static void SetUltimoSql(string condicao, string query)
        {
            string trace = BeltaroException.StackTraceList(new StackTrace(true), 1);
            ultimoSqlConexao = "[" + DateTime.Now.ToString("yyyy/MM/dd-HH:mm:ss") + "." + DateTime.Now.Millisecond.ToString("000") + "] [" + trace + "]: " + condicao + " => " + query;
        }

        /// <summary>
        /// Only the flag changes here; the next monitored statement reads it and clears it.
        /// </summary>
        public void setInternal(bool isInternal) {
            this.InternalExec = isInternal;
        }

        /// <summary>
        /// "ORACLE" selects the Oracle provider and Oracle date formatting everywhere, and any
        /// other value takes the SQL Server path. This includes the empty string left when no model
        /// is found. PutBlob and GravaDefault, however, rewrite ':' markers only when the value is
        /// exactly "SQLSERVER".
        /// </summary>
        public String BancoDeDados;

        #region ProviderFactory

        /// <summary>
        /// Assigned once in the constructor, either OracleClientFactory or SqlClientFactory, and
        /// used to create every connection, command, parameter and data adapter.
        /// </summary>
        DbProviderFactory _providerFactory;

        DbConnection _connection;

        /// <summary>
        /// Shared connection opened by IniciaTransacao. While it is non-null, the GravaDefault
        /// overloads and ManipulasiData run on it instead of opening their own connection. GetData
        /// uses it only when usaConnection is true.
        /// </summary>
        public DbConnection connection
        {
            get { return _connection; }
            set { _connection = value; }
        }

        DbTransaction _transaction;

        /// <summary>
        /// Transaction begun by IniciaTransacao on the shared connection and attached to every
        /// command that runs on that connection.
        /// </summary>
        public DbTransaction transaction
        {
            get { return _transaction; }
            set { _transaction = value; }
        }

        DbProviderFactory ProviderFactory
        {
            get { return _providerFactory; }
            set { _providerFactory = value; }
        }
        #endregion

        enum tipoBancoDeDado
        {
            ORACLE, SQLSERVER
        }

        /// <summary>
        /// Reads the configuration model and fills BancoDeDados and conn_string. When Make returns
        /// null, both keep their previous values, so a fresh instance ends up with an empty
        /// connection string and the SQL Server provider.
        /// </summary>
        public void MontaConexao()
        {
            ConexaoDatModel model = new ConexaoDatModelFactory().Make();
            
            if (model != null)
            {
                this.BancoDeDados = model.BancoDados;
                if (BancoDeDados == "ORACLE")
                {
                    // Oracle uses model.Database directly as Data Source, together with
                    // UsuarioOracle and the password, and asks the provider for a statement cache
                    // of 100 with self tuning off.
                    conn_string = String.Format("Data Source={0};User Id={1};Password={2};Statement Cache Size=100;Self Tuning=false", model.Database, model.UsuarioOracle, model.SenhaBancoDeDados);
                } else
                {
                    // For SQL Server, model.Database holds server and catalog separated by a
                    // colon. The first Copy call takes the text before the first ':' as Data
                    // Source and the second takes the text after it as Initial Catalog, so
                    // "srv01:ERP" gives Data Source=srv01 and Initial Catalog=ERP. The user id is
                    // a fixed literal and MultipleActiveResultSets is enabled.
                    conn_string = String.Format("Data Source={0};Initial Catalog={1};User Id={2};Password={3};Application Name=MelveLin Web;MultipleActiveResultSets=true", FENLEMEXUtils.Copy(model.Database, 0, model.Database.IndexOf(":")),FENLEMEXUtils.Copy(model.Database, model.Database.IndexOf(":") + 1, model.Database.Length),"FENLEMEX", model.SenhaBancoDeDados);
                }
            }
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this empty value is already in
        /// place when MontaConexao overwrites it.
        /// </summary>
        string conn_string = "";
        /// <summary>
        /// StatusRequest on this object is asked before every call to the SQL monitor; together
        /// with InternalExec it decides whether a statement is logged.
        /// </summary>
        private ContextRequest contextRequest = new ContextRequest();
        MonitoraSQLModulo moduloMonitoramento = new MonitoraSQLModulo();

        /// <summary>
        /// BancoDeDados is reset and MontaConexao runs before the provider is picked, because the
        /// provider choice depends on the database kind the model supplies.
        /// </summary>
        public Conexao()
        {
            this.BancoDeDados = "";
            MontaConexao();

            if (this.BancoDeDados == "ORACLE")
            {
                ProviderFactory = OracleClientFactory.Instance;
            }
            else
            {
                ProviderFactory = SqlClientFactory.Instance;
            }
        }

        /// <summary>
        /// Lazily created shared instance behind GetInstance and BancoDados, so its connection and
        /// transaction fields are visible to every caller that goes through these static members.
        /// </summary>
        public static Conexao obj = null;

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static Conexao GetInstance()
        {
            if (obj == null)
            {
                obj = new Conexao();
            }

            return obj;
        }

        /// <summary>
        /// Creates the shared instance the same way GetInstance does, then returns its database
        /// kind.
        /// </summary>
        public static string BancoDados()
        {
            if (obj == null)
            {
                obj = new Conexao();
            }

            return obj.BancoDeDados;
        }

        #region Métodos

        /// <summary>
        /// Retorna a string que aponta para a conexão com o banco de dados da empresa na qual o sistema
        /// esta sendo utilizado
        /// </summary>
        /// <returns>String com a configuração da conexão</returns>
        public static String GetConnectionString()
        {
            // Comes from the shared instance, so it reflects the configuration read when that
            // instance was first built, not a fresh read.
            return GetInstance().conn_string;
        }

        /// <summary>
        /// Retorna os dados de acordo com o SQL fornecido
        /// </summary>
        /// <param name="query">SQL que será executado</param>
        /// <returns>Um dataset, em caso de erro retorna vazio</returns>
        public DataSet GetData(string query, DbTransaction transaction = null, bool usaConnection = false)
        {
            // Runs a query and fills a DataSet with every result set the adapter returns. With
            // usaConnection true and a shared connection present, it runs on that connection and
            // its transaction, ignoring the transaction argument, opens the connection if closed
            // and leaves it open. Otherwise it opens a private connection that the finally block
            // closes. The dispose flag records which case applies.
            DbConnection connection = null;
            DataSet ds = new DataSet();
            bool dispose = true;
            try
            {
                DbCommand comando = ProviderFactory.CreateCommand();

                if (this.connection != null & usaConnection)
                {
                    connection = this.connection;
                    transaction = this.transaction;
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }

                    dispose = false;
                }
                else
                {
                    connection = ProviderFactory.CreateConnection();
                    // Atribuição da string de conexão ao Data Source
                    connection.ConnectionString = conn_string;
                    // Abertura da Conexão
                    connection.Open();
                }

                comando.Connection = connection;

                if (transaction != null)
                {
                    comando.Transaction = transaction;
                }

                // The query passes through FENLEMEXUtils.CompatBanco with the database kind before
                // running, and the reassigned text is what the monitor and the exception report.
                query = FENLEMEXUtils.CompatBanco(query, this.BancoDeDados, 1);
                comando.CommandText = query;
                // A CommandTimeout of 0 makes ADO.NET wait for the query without limit.
                comando.CommandTimeout = 0;

                // Criação do Data Adapter para preenchimento do Dataset
                DbDataAdapter adaptador = ProviderFactory.CreateDataAdapter();
                adaptador.SelectCommand = comando;

                // Monitoring happens before Fill, so a statement that then fails is logged once as
                // text here and again as an error in the catch block.
                if (!InternalExec && contextRequest.StatusRequest())
                { moduloMonitoramento.MonitorSQL(query); }

                // Efetivamente preenche o Dataset com os dados retornados
                adaptador.Fill(ds);
            }
            catch (System.Exception e)
            {
                if (contextRequest.StatusRequest())
                {
                    moduloMonitoramento.MonitorSQL("Erro ao executar comando SQL(Monitor): " + e?.ToString());
                }

                // Every failure leaves as BeltaroException with status 500, the shortened and full
                // message and the converted query; the provider's own exception travels only as
                // the inner exception.
                throw new BeltaroException(e, "Erro ao executar comando SQL: " + BeltaroException.MensagemResumida(e.ToString()) + " - " + e.Message, e.ToString(), new StackTrace(true), 500, query);
            }
            finally
            {
                // Clearing the flag in finally limits setInternal to this single call, even when
                // the call throws.
                setInternal(false);
                if (dispose)
                {
                    connection.Close();
                }
            }
            return ds;
        }

        /*--------------------------------------*/

        /// <summary>
        /// Inclui registros no banco.
        /// </summary>
        /// <returns>Um DataSet</returns>
        public DataSet PutBlob(byte[] blob, String query, String parametro)
        {
            // Writes one binary value through a single named parameter on a private connection
            // that is always closed in finally, outside any shared transaction. On SQL Server
            // every ':' in the query becomes '@', so a statement written with ":name" markers runs
            // on both databases. The parameter name is passed unchanged.
            DbConnection connection = ProviderFactory.CreateConnection();
            DataSet ds = new DataSet();
            try
            {
                // Atribuição da string de conexão ao Data Source
                connection.ConnectionString = conn_string;
                // Abertura da Conexão
                connection.Open();
                DbCommand comando = ProviderFactory.CreateCommand();
                comando.Connection = connection;

                // Para o Command
                if (BancoDeDados == "SQLSERVER")
                    comando.CommandText = query.Replace(":", "@");
                else
                    comando.CommandText = query;

                DbParameter p = comando.CreateParameter();
                p.ParameterName = parametro;
                p.Value = blob;
                comando.Parameters.Add(p);
                // Monitoring here depends only on StatusRequest; InternalExec is neither checked
                // nor cleared.
                if (contextRequest.StatusRequest()) { moduloMonitoramento.MonitorSQL(query); }
                // Executa comando SQl
                comando.ExecuteNonQuery();
            }
            catch (System.Exception e)
            {
                if (contextRequest.StatusRequest())
                {
                    moduloMonitoramento.MonitorSQL("Erro ao executar comando SQL(Monitor): " + e?.ToString());
                }

                // The error details carry the parameter name and the blob length, not the bytes
                // themselves.
                throw new BeltaroException(e, "Erro ao executar comando SQL: " + BeltaroException.MensagemResumida(e.ToString()) + " - " + e.Message, e.ToString(), new StackTrace(true), 500, query, new { parametro, blobSize=blob.Length } );
            }
            finally
            {
                // Fechamento da Conexão
                connection.Close();
            }


            return ds;
        }
        /*--------------------------------------*/

        public void GravaDefault(String configuracao, String query, String parametro, Boolean podeTrocar = true)
        {
            // Binds one string value to the named parameter and executes the statement. Whenever a
            // shared connection exists, it runs inside the shared transaction and leaves the
            // connection open. Otherwise it opens its own, and conectado tells the finally block
            // to close it.
            DbConnection connection = null;
            bool conectado = false;
            try
            {
                DbCommand comando = ProviderFactory.CreateCommand();

                if (this.connection != null)
                {
                    connection = this.connection;
                    comando.Transaction = this.transaction;

                    // Abertura da Conexão
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }
                }
                else {
                    connection = ProviderFactory.CreateConnection();
                    // Atribuição da string de conexão ao Data Source
                    connection.ConnectionString = conn_string;
                    connection.Open();
                    conectado = true;
                }
                // After the connection is attached, the text is set: with podeTrocar false the
                // query is kept as written. With podeTrocar true on SQL Server every ':' becomes
                // '@', including colons inside literals, so '10:30' would turn into '10@30'.
                comando.Connection = connection;

                // Para o Command
                if (this.BancoDeDados == "SQLSERVER" && podeTrocar == true)
                    comando.CommandText = query.Replace(":", "@");
                else
                    comando.CommandText = query;

                // Para os Parametros do Command
                DbParameter p = comando.CreateParameter();
                p.ParameterName = parametro;
                p.Value = configuracao;
                comando.Parameters.Add(p);

                if (contextRequest.StatusRequest()) { moduloMonitoramento.MonitorSQL(query); }
                // Executa comando SQl
                comando.ExecuteNonQuery();
            }
            catch (System.Exception e)
            {
                if (contextRequest.StatusRequest())
                {
                    moduloMonitoramento.MonitorSQL("Erro ao executar comando SQL(Monitor): " + e?.ToString());
                }

                // The error details include the parameter name and the string value that was
                // bound.
                throw new BeltaroException(e, "Erro ao executar comando SQL: " + BeltaroException.MensagemResumida(e.ToString()) + " - " + e.Message, e.ToString(), new StackTrace(true), 500, query, new { parametro, configuracao });
            }
            finally
            {
                if (conectado)
                {
                    connection.Close();
                }
            }

        }


        /// <summary>
        ///	Realiza a gravação das informações de configuração default do sistema.
        /// </summary>
        /// <param name='Parametros'>
        /// Informações de configuração.
        /// </param>
        public void GravaDefault<T>(String Query, T Parametros)
        {
            // Binds every public property of Parametros as a parameter named after the property,
            // so new { ID = 5, NOME = (string)null } yields ID = 5 and NOME = DBNull.Value. The
            // statement runs on the shared connection and transaction when present, or on a
            // private connection that conectado tells the finally block to close.
            DbConnection connection = null;
            bool conectado = false;
            try
            {
                DbCommand comando = ProviderFactory.CreateCommand();

                if (this.connection != null)
                {
                    connection = this.connection;
                    comando.Transaction = this.transaction;
                    // Abertura da Conexão
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }
                }
                else {
                    connection = ProviderFactory.CreateConnection();
                    // Atribuição da string de conexão ao Data Source
                    connection.ConnectionString = conn_string;
                    connection.Open();
                    conectado = true;
                }
                // On SQL Server each ':' in Query becomes '@' with no way to opt out, unlike the
                // overload that takes podeTrocar.
                comando.Connection = connection;

                // Para o Command
                if (this.BancoDeDados == "SQLSERVER")
                    comando.CommandText = Query.Replace(":", "@");
                else
                    comando.CommandText = Query;

                //Para os Parametros do Command
                foreach (var item in Parametros.GetType().GetProperties().ToList())
                {
                    DbParameter p = comando.CreateParameter();
                    p.ParameterName = item.Name;
                    // Null property values are sent as DBNull.Value, the marker ADO.NET providers
                    // need for a database NULL.
                    p.Value = item.GetValue(Parametros) ?? DBNull.Value;
                    comando.Parameters.Add(p);
                }

                if (contextRequest.StatusRequest()) { moduloMonitoramento.MonitorSQL(Query); }
                // Executa comando SQl
                comando.ExecuteNonQuery();
            }
            catch (System.Exception e)
            {
                if (contextRequest.StatusRequest())
                {
                    moduloMonitoramento.MonitorSQL("Erro ao executar comando SQL(Monitor): " + e?.ToString());
                }

                // The whole Parametros object goes into the error details.
                throw new BeltaroException(e, "Erro ao executar comando SQL: " + BeltaroException.MensagemResumida(e.ToString()) + " - " + e.Message, e.ToString(), new StackTrace(true), 500, Query, Parametros);
            }
            finally
            {
                if (conectado)
                {
                    connection.Close();
                }
            }
        }

        #endregion

        /// <summary>
        /// Opens a new connection, stores it as the shared connection and begins a transaction on
        /// it. From then on the GravaDefault overloads, ManipulasiData and GetData with
        /// usaConnection run inside this transaction until FazCommit or FazRollback. PutBlob,
        /// Execute, ObterLista, Obter and GetScalar keep opening their own connections outside it.
        /// </summary>
        public void IniciaTransacao()
        {
            DbConnection conn = ProviderFactory.CreateConnection();
            conn.ConnectionString = conn_string;
            conn.Open();

            this.connection = conn;

            this.transaction = conn.BeginTransaction();
        }

        /// <summary>
        /// Needs a prior IniciaTransacao, otherwise transaction is null and the call throws
        /// NullReferenceException; the connection stays open until FechaConexao.
        /// </summary>
        public void FazCommit()
        {
            this.transaction.Commit();
        }

        public void FazRollback()
        {
            this.transaction.Rollback();
        }

        /// <summary>
        /// Closes the shared connection but leaves both fields set, so later calls that test
        /// connection for null keep choosing it and reopen it.
        /// </summary>
        public void FechaConexao()
        {
            this.connection.Close();
        }

        /// <summary>
        /// Inlines the entity's property values into the SQL text with MapeiaPropriedadesParaSQL
        /// instead of binding parameters, then runs the result through ManipulasiData. For example,
        /// "delete from T where ID = :ID" with ID = 7 runs "delete from T where ID = 7 ".
        /// </summary>
        public int ManipulasiData<T>(String query, T entidade)
        {
            return ManipulasiData(MapeiaPropriedadesParaSQL(query, entidade));
        }

        public long TesteLog()
        {
            return -1;
        }

        /// <summary>
        /// Executes a non-query statement and returns the affected-row count from ExecuteNonQuery.
        /// It runs on the shared connection and transaction when present, otherwise on a private
        /// connection closed in finally. Unlike GetData, the text is sent exactly as given, without
        /// CompatBanco.
        /// </summary>
        public int ManipulasiData(String query)
        {
            int res;
            DbConnection connection = null;
            bool conectado = false;
            try
            {
                DbCommand comando = ProviderFactory.CreateCommand();

                if (this.connection != null)
                {
                    connection = this.connection;
                    comando.Transaction = this.transaction;
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                    }
                }
                else {
                    connection = ProviderFactory.CreateConnection();
                    // Atribuição da string de conexão ao Data Source
                    connection.ConnectionString = conn_string;
                    connection.Open();
                    conectado = true;
                }
                comando.Connection = connection;
                comando.CommandText = query;
                comando.CommandTimeout = 0;

                // Criação do Data Adapter
                DbDataAdapter adaptador = ProviderFactory.CreateDataAdapter();
                adaptador.SelectCommand = comando;

                if (!InternalExec && contextRequest.StatusRequest())
                { moduloMonitoramento.MonitorSQL(query); }
                // Execução da query de inclusão, alteração ou deleção
                res = comando.ExecuteNonQuery();
            }
            catch (System.Exception e)
            {
                // A message containing "aberta" also records an event with the caller's stack
                // through LogaEventoUsandoMonitorSql, whatever the request status.
                if (e.Message.Contains("aberta"))
                {
                    moduloMonitoramento.LogaEventoUsandoMonitorSql("Histórico não registrado", "Exceção " + e.Message + " em ManipulasiData chamado por " + BeltaroException.StackTraceList(new StackTrace(true), 1));
                }

                if (!InternalExec && contextRequest.StatusRequest())
                {
                    moduloMonitoramento.MonitorSQL("Erro ao executar comando SQL(Monitor): " + e?.ToString());
                }

                throw new BeltaroException(e, "Erro ao executar comando SQL: " + BeltaroException.MensagemResumida(e.ToString()) + " - " + e.Message, e.ToString(), new StackTrace(true), 500, query);
            }
            finally
            {
                setInternal(false);
                if (conectado)
                {
                    connection.Close();
                }
            }

            return res;
        }

        /// <summary>
        /// Maps each row of the first table to a new T. Every public property of T is read from the
        /// column with the same name and converted by the object overload of MapeiaTipoParaGet. A
        /// missing column throws BeltaroException naming the property, unless
        /// ignorarColunasAusentes is true; then the property keeps the value new T() gave it. An
        /// empty table yields an empty list.
        /// </summary>
        public IList<T> MapeiaRetornoParaListaDeEntidades<T>(DataSet dataSet, bool ignorarColunasAusentes = false) where T : new()
        {
            List<T> lista = new List<T>();
            for (int i = 0; i < dataSet.Tables[0].Rows.Count; i++)
            {
                T entidade = new T();
                DataRow row = dataSet.Tables[0].Rows[i];
                typeof(T).GetProperties().ToList().ForEach(propriedade =>
                {
                    object value = null;
                    object valueDB = null;

                    // The double negation reduces to: read the column unless it is absent and
                    // absences are allowed. With ignorarColunasAusentes false, a missing column is
                    // still read, so the indexer throws and the catch below rethrows.
                    if (!(!row.Table.Columns.Contains(propriedade.Name) & ignorarColunasAusentes))
                    {
                        try
                        {
                            valueDB = row[propriedade.Name];
                        }
                        catch
                        {
                            throw new BeltaroException("Valor não encontrado para a variavel " + propriedade.Name, "", new StackTrace(true));
                        }

                        // GetTypeInfo returns a Type, so the equality tests in MapeiaTipoParaGet
                        // see the declared property type. An int? property matches typeof(int?),
                        // and a DBNull column comes back as null for it.
                        var propriedadeType = propriedade.PropertyType.GetTypeInfo();

                        // Because valueDB is typed object, overload resolution always picks the
                        // object overload here, never the string one.
                        this.MapeiaTipoParaGet(valueDB, propriedadeType, out value);
                        propriedade.SetValue(entidade, value);
                    }
                });
                lista.Add(entidade);
            }

            return lista;
        }

        /// <summary>
        /// Same mapping as MapeiaRetornoParaListaDeEntidades, but only for the first row. No rows
        /// returns default(T), which is null for class types, and any further rows are ignored.
        /// </summary>
        public T MapeiaRetornoParaEntidade<T>(DataSet dataSet, bool ignorarColunasAusentes = false) where T : new()
        {
            if (dataSet.Tables[0]?.Rows.Count == 0)
            {
                return default(T);
            }
            else
            {
                T entidade = new T();
                DataRow row = dataSet.Tables[0].Rows[0];
                typeof(T).GetProperties().ToList().ForEach(propriedade =>
                {
                    object value = null;
                    object valueDB = null;

                    if (!(!row.Table.Columns.Contains(propriedade.Name) & ignorarColunasAusentes))
                    {
                        try
                        {
                            valueDB = row[propriedade.Name];
                        }
                        catch
                        {
                            throw new BeltaroException("Valor não encontrado para a variavel " + propriedade.Name, "", new StackTrace(true));
                        }
                        var propriedadeType = propriedade.PropertyType.GetTypeInfo();

                        this.MapeiaTipoParaGet(valueDB, propriedadeType, out value);
                        propriedade.SetValue(entidade, value);
                    }
                });

                return entidade;
            }
        }

        /// <summary>
        /// String overload, chosen only when the caller's argument is statically a string. For a
        /// string target, "" becomes null and anything else passes through; for other targets, null
        /// or "" becomes null and the rest is parsed with the current culture. Decimals containing
        /// 'E' use decimal.Parse with NumberStyles.Any, since Convert.ToDecimal does not accept
        /// exponents, so "1.5E-3" gives 0.0015 where '.' is the decimal separator. A char target
        /// takes the first character, and unknown targets keep the string.
        /// </summary>
        public void MapeiaTipoParaGet(String valor, Type tipo, out object saida)
        {
            if (tipo == typeof(string))
            {
                if(valor == "")
                {
                    saida = null;
                    return;
                }
                saida = valor;
                return;
            }
            else if (String.IsNullOrEmpty(valor))
            {
                saida = null;
                return;
            }
            else if (valor == "")
            {
                saida = null;
                return;
            }

            if (tipo == typeof(long) || tipo == typeof(long?))
            {
                saida = Convert.ToInt64(valor);
            }
            else if (tipo == typeof(int) || tipo == typeof(int?) || tipo.IsEnum)
            {
                // Enum targets take this branch as well, so saida holds the value returned by
                // ToInt rather than an enum value.
                saida = valor.ToInt();
            }
            else if (tipo == typeof(DateTime) || tipo == typeof(DateTime?))
            {
                saida = Convert.ToDateTime(valor);
            }
            else if (tipo == typeof(decimal) || tipo == typeof(decimal?))
            {
                if (valor.Contains('E'))
                {
                    saida = decimal.Parse(valor, NumberStyles.Any);
                }
                else
                {
                    saida = Convert.ToDecimal(valor);
                }
            }
            else if (tipo == typeof(char) || tipo == typeof(char?))
            {
                saida = valor.ToCharArray()[0];
            }
            else if (tipo == typeof(bool) || tipo == typeof(bool?))
            {
                saida = Convert.ToBoolean(valor);
            }
            else if (tipo == typeof(double) || tipo == typeof(double?))
            {
                saida = Convert.ToDouble(valor);
            }
            else
            {
                saida = valor;
            }
        }

        /// <summary>
        /// Object overload used by the entity mappers. A null, a DBNull or any value whose
        /// ToString() is empty becomes null, so an empty string column maps to null even for string
        /// properties. Otherwise Convert turns the value into the target's underlying kind; a
        /// decimal 5 bound for an int? property becomes the boxed int 5.
        /// </summary>
        public void MapeiaTipoParaGet(object valor, Type tipo, out object saida)
        {
            if (valor == null || valor == DBNull.Value || valor.ToString() == "")
            {
                saida = null;
                return;
            }

            if (tipo == typeof(string))
            {
                saida = Convert.ToString(valor);
            }
            else if (tipo == typeof(long) || tipo == typeof(long?))
            {
                saida = Convert.ToInt64(valor);
            }
            else if (tipo == typeof(int) || tipo == typeof(int?) || tipo.IsEnum)
            {
                // Enum targets receive an Int32 here, not a value of the enum type.
                saida = Convert.ToInt32(valor);
            }
            else if (tipo == typeof(DateTime) || tipo == typeof(DateTime?))
            {
                saida = Convert.ToDateTime(valor);
            }
            else if (tipo == typeof(decimal) || tipo == typeof(decimal?))
            {
                // The value goes through its string form so that numbers printed in exponent form,
                // such as a double shown as "1E-05", are parsed with NumberStyles.Any, which
                // allows the exponent. Other values go straight to Convert.ToDecimal.
                var strValue = Convert.ToString(valor);
                if (strValue.Contains('E'))
                {
                    saida = decimal.Parse(strValue, NumberStyles.Any);

                }
                else
                {
                    saida = Convert.ToDecimal(valor);
                }
            }
            else if (tipo == typeof(char) || tipo == typeof(char?))
            {
                saida = Convert.ToChar(valor);
            }
            else if (tipo == typeof(bool) || tipo == typeof(bool?))
            {
                saida = Convert.ToBoolean(valor);
            }
            else if (tipo == typeof(double) || tipo == typeof(double?))
            {
                saida = Convert.ToDouble(valor);
            }
            else if (tipo == typeof(byte[]))
            {
                // Writing the bytes into a fresh MemoryStream and taking ToArray hands the entity
                // a new array instead of the one held by the DataRow.
                using (var memoryStream = new MemoryStream())
                {
                    new BinaryWriter(memoryStream).Write(((byte[])valor));
                    saida = memoryStream.ToArray();
                }
            }
            else
            {
                saida = valor;
            }
        }

        /// <summary>
        /// Same inlining as MapeiaPropriedadesParaSQL, but names and values come from the
        /// ExpandoObject's entries, so the keys can be built at run time.
        /// </summary>
        public string MapeiaPropriedadesParaSQLExpandoObject(String sql, ExpandoObject objetoParaMapear)
        {
            // The trailing space lets a placeholder at the very end of the text match the ":name "
            // pattern in ReplaceVariavel.
            sql += " ";
            foreach (var item in objetoParaMapear)
            {
                var valor = item.Value != null ? ObterValorFormatado(item.Value) : "null";
                sql = ReplaceVariavel(sql, item.Key, valor);
            }

            return sql;
        }

        /// <summary>
        /// Replaces each ":Property" marker in sql with the formatted literal of that public
        /// property, or with the word null when the value is null, and returns the new text. For
        /// example, "update T set NOME = :NOME where ID = :ID" with NOME = "Ana" and ID = 3 becomes
        /// "update T set NOME = 'Ana' where ID = 3 ". Markers with no matching property stay in the
        /// text.
        /// </summary>
        public String MapeiaPropriedadesParaSQL<T>(String sql, T objetoParaMapear)
        {
            sql += " ";
            foreach (var item in objetoParaMapear.GetType().GetProperties().ToList())
            {
                var value = item.GetValue(objetoParaMapear);
                var valor = value != null ? ObterValorFormatado(value) : "null";
                sql = ReplaceVariavel(sql, item.Name, valor);
            }

            return sql;
        }

        /// <summary>
        /// A marker is replaced only when a space, ';', ',', ')', '\n' or "\r\n" follows it, so
        /// replacing :ID leaves :IDADE untouched. Each pattern is applied over the whole text in
        /// that order. "\r\n" needs its own call because the '\n' pattern cannot match when '\r'
        /// follows the name.
        /// </summary>
        public String ReplaceVariavel(String sql, string nomeVariavel, String valor)
        {
            sql = sql.Replace(":" + nomeVariavel + " ", valor + " ");
            sql = sql.Replace(":" + nomeVariavel + ";", valor + ";");
            sql = sql.Replace(":" + nomeVariavel + ",", valor + ",");
            sql = sql.Replace(":" + nomeVariavel + ")", valor + ")");
            sql = sql.Replace(":" + nomeVariavel + "\n", valor + "\n");
            sql = sql.Replace(":" + nomeVariavel + "\r\n", valor + "\r\n");

            return sql;
        }

        /// <summary>
        /// Turns a non-null value into SQL literal text by its runtime type. Strings, chars and
        /// Guids are quoted through ComAspasSimples, and float, double and decimal values have
        /// commas swapped for dots, so 1234,5 printed under a comma culture becomes 1234.5.
        /// DateTime uses the database-specific extension, bool becomes 1 or 0, enums their
        /// underlying integer, and anything else ToString(). Enums reach their branch because their
        /// type code is the underlying integer type, which no earlier test checks. Callers must
        /// handle null, since GetType would throw.
        /// </summary>
        public String ObterValorFormatado<T>(T variavel)
        {
            if (Type.GetTypeCode(variavel.GetType()) == TypeCode.Char || Type.GetTypeCode(variavel.GetType()) == TypeCode.String)
            {
                return ComAspasSimples(variavel.ToString());
            }
            else if (Type.GetTypeCode(variavel.GetType()) == TypeCode.Single || Type.GetTypeCode(variavel.GetType()) == TypeCode.Double || Type.GetTypeCode(variavel.GetType()) == TypeCode.Decimal)
            {
                return variavel.ToString().Replace(",", ".");
            }
            else if (Type.GetTypeCode(variavel.GetType()) == TypeCode.DateTime)
            {
                return BancoDeDados == "ORACLE" ? ((DateTime)(object)variavel).DataHoraPDtHrORA() : ((DateTime)(object)variavel).DataHoraPDtHrSQL();
            }
            else if (variavel is bool)
            {
                return (bool)(object)variavel ? "1" : "0";
            }
            else if (variavel is Enum)
            {
                return Convert.ToInt64(variavel).ToString(CultureInfo.InvariantCulture);
            }
            else if (variavel is Guid)
            {
                return ComAspasSimples(variavel.ToString());
            }
            else
            {
                return variavel.ToString();
            }
        }

        /// <summary>
        /// Doubles each single quote and wraps the result in quotes, so it's becomes 'it''s' and
        /// null becomes ''.
        /// </summary>
        public String ComAspasSimples(String valor)
        {
            return "'" + (valor ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Inlines the entity's values with MapeiaPropriedadesParaSQL and runs the statement on a
        /// private connection that the using block disposes, always outside the shared transaction
        /// and without CompatBanco; returns the affected-row count. The monitor logs the expanded
        /// text, while the error report carries the original query and the entity.
        /// </summary>
        public int Execute<T>(String query, T entidade)
        {
            int res;

            using (DbConnection connection = ProviderFactory.CreateConnection())
            {
                try
                {
                    // Atribuição da string de conexão ao Data Source
                    connection.ConnectionString = conn_string;
                    // Abertura da Conexão
                    connection.Open();
                    DbCommand comando = ProviderFactory.CreateCommand();
                    comando.Connection = connection;
                    comando.CommandText = MapeiaPropriedadesParaSQL(query, entidade);

                    // Criação do Data Adapter
                    DbDataAdapter adaptador = ProviderFactory.CreateDataAdapter();
                    adaptador.SelectCommand = comando;
                    if (!InternalExec && contextRequest.StatusRequest()) { moduloMonitoramento.MonitorSQL(comando.CommandText); }
                    // Execução da query de inclusão, alteração ou deleção
                    res = comando.ExecuteNonQuery();
                }
                catch (System.Exception e)
                {
                    if (!InternalExec && contextRequest.StatusRequest())
                    {
                        moduloMonitoramento.MonitorSQL("Erro ao executar comando SQL(Monitor): " + e?.ToString());
                    }

                    throw new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()) + " - " + e.Message, e.ToString(), new StackTrace(true), 500, query, entidade);
                }
                finally
                {
                    setInternal(false);
                    // Fechamento da Conexão
                    connection.Close();
                }
            }

            return res;
        }

        /// <summary>
        /// Runs a query on a private connection after CompatBanco, fills a DataSet and maps its
        /// first table into a list of T through MapeiaRetornoParaListaDeEntidades. Mapping errors
        /// are wrapped like SQL errors, and the connection is closed in finally after either kind
        /// of failure.
        /// </summary>
        public List<T> ObterLista<T>(String query, bool ignorarColunasAusentes = false) where T : new()
        {
            DbConnection connection = ProviderFactory.CreateConnection();
            DataSet dataSet = new DataSet();
            List<T> lista = new List<T>();

            try
            {
                // Atribuição da string de conexão ao Data Source
                connection.ConnectionString = conn_string;
                // Abertura da Conexão
                connection.Open();
                DbCommand comando = ProviderFactory.CreateCommand();
                comando.Connection = connection;
                comando.CommandText = FENLEMEXUtils.CompatBanco(query, this.BancoDeDados, 1);

                // Criação do Data Adapter para preenchimento do Dataset
                DbDataAdapter adaptador = ProviderFactory.CreateDataAdapter();
                adaptador.SelectCommand = comando;
                if (!InternalExec && contextRequest.StatusRequest())
                { moduloMonitoramento.MonitorSQL(query); }
                // Efetivamente preenche o Dataset com os dados retornados
                adaptador.Fill(dataSet);
                lista = MapeiaRetornoParaListaDeEntidades<T>(dataSet, ignorarColunasAusentes).ToList();
            }
            catch (System.Exception e)
            {
                if (!InternalExec && contextRequest.StatusRequest())
                {
                    moduloMonitoramento.MonitorSQL("Erro ao executar comando SQL(Monitor): " + e?.ToString());
                }

                throw new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()) + " - " + e.Message, e.ToString(), new StackTrace(true), 500, query);
            }
            finally
            {
                setInternal(false);
                connection.Close();
            }

            return lista;
        }

        /// <summary>
        /// With nolock the query reads without waiting on locks (READ UNCOMMITTED on SQL Server;
        /// Oracle readers never wait on locks), as the context's asNoLock.
        /// </summary>
        public List<T> ObterLista<T>(String query, bool nolock, bool ignorarColunasAusentes = false) where T : new()
        {
            // A call with two arguments such as ObterLista<T>(q, true) binds to the other
            // overload, because C# prefers the candidate that needs no default arguments; there
            // true means ignorarColunasAusentes, so nolock needs a third or a named argument. On
            // SQL Server, trailing spaces and semicolons are trimmed first, so "select * from T;"
            // becomes "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED; select * from T; SET
            // TRANSACTION ISOLATION LEVEL READ COMMITTED;".
            if (nolock && BancoDeDados != "ORACLE")
            {
                query = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED; "
                    + query.TrimEnd().TrimEnd(';')
                    + "; SET TRANSACTION ISOLATION LEVEL READ COMMITTED;";
            }

            return ObterLista<T>(query, ignorarColunasAusentes);
        }

        /// <summary>
        /// Same path as ObterLista, but maps only the first row through MapeiaRetornoParaEntidade
        /// and returns default(T) when the query yields no rows.
        /// </summary>
        public T Obter<T>(string query, bool ignorarColunasAusentes = false) where T : new()
        {
            DbConnection connection = ProviderFactory.CreateConnection();
            DataSet dataSet = new DataSet();
            T res = default(T);
            try
            {
                // Atribuição da string de conexão ao Data Source
                connection.ConnectionString = conn_string;
                // Abertura da Conexão
                connection.Open();
                DbCommand comando = ProviderFactory.CreateCommand();
                comando.Connection = connection;
                comando.CommandText = FENLEMEXUtils.CompatBanco(query, this.BancoDeDados, 1);

                // Criação do Data Adapter para preenchimento do Dataset
                DbDataAdapter adaptador = ProviderFactory.CreateDataAdapter();
                adaptador.SelectCommand = comando;
                if (!InternalExec && contextRequest.StatusRequest()) { moduloMonitoramento.MonitorSQL(query); }
                // Efetivamente preenche o Dataset com os dados retornados
                adaptador.Fill(dataSet);
                res = MapeiaRetornoParaEntidade<T>(dataSet, ignorarColunasAusentes);
            }
            catch (System.Exception e)
            {
                if (!InternalExec && contextRequest.StatusRequest())
                {
                    moduloMonitoramento.MonitorSQL("Erro ao executar comando SQL(Monitor): " + e?.ToString());
                }

                throw new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()) + " - " + e.Message, e.ToString(), new StackTrace(true), 500, query);
            }
            finally
            {
                setInternal(false);
                connection.Close();
            }
            return res;
        }

        /// <summary>
        /// Builds messages for the user. An exception whose exact type is BeltaroException supplies
        /// its own list; any other exception yields its message followed by one more entry. A
        /// non-empty mens wins; otherwise a known code in the message picks a fixed text, so a SQL
        /// Server message containing "Number:2627" gives [message, "Item já registrado"], and
        /// unknown codes get "Ocorreu um erro!". The ORA codes are checked only when BancoDeDados
        /// is "ORACLE", the Number: codes otherwise.
        /// </summary>
        public List<String> RetornaMensagemUsuario(System.Exception e, String mens = "")
        {
            if (e.GetType() == typeof(BeltaroException))
            {
                return ((BeltaroException)e).GetErrorMessage();
            }

            List<String> retorno = new List<string>();
            retorno.Add(e.Message);

            if (this.BancoDeDados == "ORACLE")
            {
                if (mens != "")
                {
                    retorno.Add(mens);
                    return retorno;
                }
                if (e.Message.Contains("ORA-02292"))
                {
                    retorno.Add("Registro está sendo utilizado, não é possível realizar a ação");
                    return retorno;
                }
                if (e.Message.Contains("ORA-00001"))
                {
                    retorno.Add("Item já registrado");
                    return retorno;
                }
                if (e.Message.Contains("ORA-12899"))
                {
                    retorno.Add("Valor do campo muito extenso");
                    return retorno;
                }
                retorno.Add("Ocorreu um erro!");
            }
            else
            {
                if (mens != "")
                {
                    retorno.Add(mens);
                    return retorno;
                }
                if (e.Message.Contains("Number:547"))
                {
                    retorno.Add("Registro está sendo utilizado, não é possível realizar a ação");
                    return retorno;
                }
                if (e.Message.Contains("Number:2627"))
                {
                    retorno.Add("Item já registrado");
                    return retorno;
                }
                if (e.Message.Contains("Number:8152"))
                {
                    retorno.Add("Valor do campo muito extenso");
                    return retorno;
                }

                retorno.Add("Ocorreu um erro!");
            }

            return retorno;
        }

        /// <summary>
        /// Puts an empty string before the list from RetornaMensagemUsuario, so every entry moves
        /// one position down and index 0 is always "".
        /// </summary>
        public List<string> RetornaMensagemUsuarioWarning(System.Exception e)
        {
            List<String> retorno = new List<String>() { "" };
            retorno.AddRange(RetornaMensagemUsuario(e, ""));
            return retorno;
        }

        /// <summary>
        /// Returns exactly two entries, an empty string followed by mensagem, with the same leading
        /// empty entry as RetornaMensagemUsuarioWarning.
        /// </summary>
        public List<string> RetornaMensagemWarning(string mensagem)
        {
            List<String> retorno = new List<String>() { "", mensagem };
            return retorno;
        }

        /// <summary>
        /// Returns the first column of the first row from ExecuteScalar on a private connection,
        /// after CompatBanco. A null or DBNull result gives default(T); other values go through
        /// Convert.ChangeType. ChangeType cannot target Nullable&lt;T&gt;, so a nullable T needs
        /// its underlying type in nonNullabelType; for example, GetScalar&lt;int?&gt;(q,
        /// typeof(int)) turns a decimal 3 into 3. This method reads InternalExec but does not clear
        /// it.
        /// </summary>
        public T GetScalar<T>(String query, Type nonNullabelType = null)
        {
            DbConnection connection = ProviderFactory.CreateConnection();
            try
            {
                // Atribuição da string de conexão ao Data Source
                connection.ConnectionString = conn_string;
                // Abertura da Conexão
                connection.Open();

                DbCommand comando = ProviderFactory.CreateCommand();
                comando.Connection = connection;
                comando.CommandText = FENLEMEXUtils.CompatBanco(query, this.BancoDeDados, 1);

                if (!InternalExec && contextRequest.StatusRequest()) { moduloMonitoramento.MonitorSQL(query); }

                var retorno = comando.ExecuteScalar();
                if (retorno == DBNull.Value || retorno == null)
                {
                    return default(T);
                }
                else
                {
                    if (nonNullabelType != null)
                    {
                        return (T)Convert.ChangeType(retorno, nonNullabelType);
                    }
                    else
                    {
                        return (T)Convert.ChangeType(retorno, typeof(T));
                    }
                }
            }
            catch (System.Exception e)
            {
                if (!InternalExec && contextRequest.StatusRequest())
                {
                    moduloMonitoramento.MonitorSQL("Erro ao executar comando SQL(Monitor): " + e?.ToString());
                }

                throw new BeltaroException(e, BeltaroException.MensagemResumida(e.ToString()) + " - " + e.Message, e.ToString(), new StackTrace(true), 500, query);
            }
            finally
            {
                // Fechamento da Conexão
                connection.Close();
            }
        }
    }
}
