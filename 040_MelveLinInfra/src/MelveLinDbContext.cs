using Dapper;
using Microsoft.CSharp.RuntimeBinder;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Oracle.EntityFrameworkCore;
using MelveLin.Infra.Utils;
using oracle = Oracle.ManagedDataAccess.Client;
using System.Diagnostics;

namespace MelveLin.Infra
{
    /// <summary>
    /// Every Dapper call goes through GetDbConnection(), so all of them use the context's own
    /// connection. A transaction is joined only when the caller passes one, such as the one from
    /// BeginTrasaction.
    /// </summary>
    public class MelveLinDbContext : EFUnitOfWork, IMelveLinDbContext
    {
        // Columns such as VAL_SALDO fill properties such as ValSaldo: the modules read "select *" rows that way
        // (FechamentoCaixaModulo.BuscaSaldoCaixa(...).ValSaldo).
        static MelveLinDbContext()
        {
            DefaultTypeMap.MatchNamesWithUnderscores = true;
        }

        public MelveLinDbContext(DbContextOptions options) : base(options)
        {
        }

        /// <summary>
        /// Receives the text of each logged statement and of each error; a new monitor is created
        /// per context instance.
        /// </summary>
        private readonly MonitoraSQLModulo sqlMonitor = new MonitoraSQLModulo();
        /// <summary>
        /// Its StatusRequest() is checked before every log call, so logging can be off while the
        /// queries still run.
        /// </summary>
        private readonly ContextRequest contextRequest = new ContextRequest();

        /// <summary>
        /// Returned by NomeBancoDeDados for SQL Server; any other configuration reports the Oracle
        /// name.
        /// </summary>
        public const string NomeBancoDeDadosSqlServer = "SQLSERVER";
        private const string NomeBancoDeDadosOracle = "ORACLE";

        /// <summary>
        /// Starts the transaction on the EF context and returns the underlying ADO.NET transaction,
        /// which callers pass as the transaction argument so that Dapper commands join it.
        /// </summary>
        public DbTransaction BeginTrasaction()
        {
            var contextTransaction = BeginContextTransaction();
            return contextTransaction.GetDbTransaction();
        }

        /// <summary>
        /// Ends the transaction through the base unit of work's Commit(); the argument is not read
        /// here.
        /// </summary>
        public void CommitTransaction(IDbTransaction transaction = null)
        {
            Commit();
        }

        /// <summary>
        /// Delegates to the base unit of work's Rollback(); the argument is not read here.
        /// </summary>
        public void RollbackTransaction(IDbTransaction transaction = null)
        {
            Rollback();
        }

        /// <summary>
        /// Closes the shared connection; Dapper opens a closed connection for each later call and
        /// closes it again afterwards.
        /// </summary>
        public void CloseConnection()
        {
            GetDbConnection().Close();
        }

        /// <summary>
        /// Low-level execute with no monitoring and no wrapping of exceptions. With
        /// executaCompatBanco false, CompatBanco is skipped but the ':' to '@' rewrite still runs
        /// on SQL Server. The timeout 0 is set on the command, and for ADO.NET providers 0 means no
        /// time limit.
        /// </summary>
        public int ExecuteCommand(string sqlCommand, object parameters, IDbTransaction transaction = null, bool executaCompatBanco = true)
        {
            return GetDbConnection().Execute(ParseSqlCommand(sqlCommand, parameters, executaCompatBanco), parameters, transaction, 0, null);
        }

        /// <summary>
        /// Always applies CompatBanco, uses the provider's default timeout, and lets exceptions
        /// through unwrapped.
        /// </summary>
        public Task<int> ExecuteCommandAsync(string sqlCommand, object parameters, IDbTransaction transaction = null)
        {
            return GetDbConnection().ExecuteAsync(ParseSqlCommand(sqlCommand, parameters), parameters, transaction);
        }

        /// <summary>
        /// Unlogged scalar query; ExecuteScalar adds the logging and the exception wrapping around
        /// it.
        /// </summary>
        public T ExecuteScalarRaw<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null)
        {
            return GetDbConnection().ExecuteScalar<T>(ParseSqlCommand(sqlCommand, parameters), parameters, transaction, commandTimeout, commandType);
        }

        /// <summary>
        /// Logs the statement as the caller wrote it, before ParseSqlCommand rewrites it inside
        /// ExecuteScalarRaw. internalExec hides only the success log; errors are logged regardless.
        /// </summary>
        public T ExecuteScalar<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null, bool internalExec = false)
        {
            if (parameters == null)
            {
                // The empty anonymous object has no properties, so ParseSqlCommand rewrites
                // nothing, and the monitor and exception still receive a non-null value.
                parameters = new { };
            }

            try
            {
                if (!internalExec && contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }
                return ExecuteScalarRaw<T>(sqlCommand, parameters, transaction, commandTimeout, commandType);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                // The original exception is kept as the inner exception, and the raw statement is
                // passed along with its parameters. Callers receive a BeltaroException with code
                // 500 rather than the provider's exception.
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters); ;
            }
        }

        /// <summary>
        /// Unlike ExecuteScalar, this path neither logs nor wraps exceptions.
        /// </summary>
        public async Task<T> ExecuteScalarAsync<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null)
        {
            return await GetDbConnection().ExecuteScalarAsync<T>(ParseSqlCommand(sqlCommand, parameters), parameters, transaction, commandTimeout, commandType);
        }

        /// <summary>
        /// Returns null when the query yields no row and the first row when it yields several.
        /// Provider exceptions pass through unwrapped.
        /// </summary>
        public T QueryFirst<T>(string sqlCommand, object parameters, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null) where T : class
        {
            sqlCommand = ParseSqlCommand(sqlCommand, parameters);
            // The rewritten text is what runs; callers that log before calling here record the ':'
            // form.
            return GetDbConnection().QueryFirstOrDefault<T>(sqlCommand, parameters, transaction, commandTimeout, commandType);
        }

        public async Task<T> QueryFirstAsync<T>(string sqlCommand, object parameters, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null) where T : class
        {
            sqlCommand = ParseSqlCommand(sqlCommand, parameters);
            return await GetDbConnection().QueryFirstOrDefaultAsync<T>(sqlCommand, parameters, transaction, commandTimeout, commandType);
        }

        /// <summary>
        /// Even with buffered false, the List constructor reads every row before returning, so no
        /// open reader outlives the call.
        /// </summary>
        public List<T> Query<T>(string sqlCommand, object parameters, IDbTransaction transaction = null, bool buffered = false, int? commandTimeout = null, CommandType? commandType = null)
        {
            sqlCommand = ParseSqlCommand(sqlCommand, parameters);
            // Named arguments keep each value on the matching Dapper parameter, since Query's
            // positional order differs from this method's.
            return new List<T>(GetDbConnection().Query<T>(sqlCommand, parameters, transaction: transaction, buffered: buffered, commandTimeout: commandTimeout, commandType: commandType));
        }

        /// <summary>
        /// The awaited rows are copied into a new list before returning.
        /// </summary>
        public async Task<List<T>> QueryAsync<T>(string sqlCommand, object parameters, IDbTransaction transaction = null, bool buffered = false, int? commandTimeout = null, CommandType? commandType = null)
        {
            sqlCommand = ParseSqlCommand(sqlCommand, parameters);
            return new List<T>(await GetDbConnection().QueryAsync<T>(sqlCommand, parameters, transaction: transaction, commandTimeout: commandTimeout, commandType: commandType));
        }

        /// <summary>
        /// Returns the first row as a column-name-to-value map, or null when there is no row.
        /// Unlike ExecuteScalar, it logs the text after ParseSqlCommand has rewritten it.
        /// </summary>
        public IDictionary<string, object> ToDictionary(string sqlCommand, object parameters, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null)
        {
            if (parameters == null)
            {
                parameters = new { };
            }
            sqlCommand = ParseSqlCommand(sqlCommand, parameters);
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }
                // Untyped Dapper queries return row objects that implement IDictionary<string,
                // object>, so the cast below works on each row.
                var dynamicResult = GetDbConnection().QueryFirstOrDefault(sqlCommand, parameters, transaction: transaction, commandTimeout: commandTimeout, commandType: commandType);

                if (dynamicResult == null)
                {
                    return null;
                }
                return (IDictionary<string, object>)dynamicResult;
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters); ;
            }
        }

        /// <summary>
        /// Returns null for an empty result, otherwise the first row as a column-name-to-value map.
        /// </summary>
        public async Task<IDictionary<string, object>> ToDictionaryAsync(string sqlCommand, object parameters, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null)
        {
            if (parameters == null)
            {
                parameters = new { };
            }
            sqlCommand = ParseSqlCommand(sqlCommand, parameters);
            // Like the synchronous version, this method logs any failure and rethrows it wrapped
            // in a BeltaroException.
            IDictionary<string, object> result = default;
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }
                var dynamicResult = await GetDbConnection().QueryFirstOrDefaultAsync(sqlCommand, parameters, transaction: transaction, commandTimeout: commandTimeout, commandType: commandType);
                if (dynamicResult == null)
                {
                    return null;
                }
                result = (IDictionary<string, object>)dynamicResult;
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters);
            }

            return result;
        }

        /// <summary>
        /// One map per row, keyed by column name. An empty result gives an empty list, and ToList
        /// reads all rows even when buffered is false.
        /// </summary>
        public List<IDictionary<string, object>> ToListDictionary(string sqlCommand, object parameters, IDbTransaction transaction = null, bool buffered = false, int? commandTimeout = null, CommandType? commandType = null)
        {
            if (parameters == null)
            {
                parameters = new { };
            }
            sqlCommand = ParseSqlCommand(sqlCommand, parameters);
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }
                var dynamicResult = GetDbConnection().Query(sqlCommand, parameters, transaction: transaction, buffered: buffered, commandTimeout: commandTimeout, commandType: commandType);
                // Each Dapper row object is cast to its dictionary view; values stay as the
                // provider returned them.
                return dynamicResult.Select(d => (IDictionary<string, object>)d).ToList();
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters); ;
            }
        }

        /// <summary>
        /// Async counterpart of ToListDictionary; its rows are always read with Dapper's default
        /// buffering.
        /// </summary>
        public async Task<List<IDictionary<string, object>>> ToListDictionaryAsync(string sqlCommand, object parameters, IDbTransaction transaction = null)
        {
            if (parameters == null)
            {
                parameters = new { };
            }
            sqlCommand = ParseSqlCommand(sqlCommand, parameters);
            // An empty result set gives an empty list; a failure is logged and rethrown wrapped in
            // a BeltaroException.
            List<IDictionary<string, object>> result = default;
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }

                var dynamicResult = await GetDbConnection().QueryAsync(sqlCommand, parameters, transaction: transaction);
                result = dynamicResult.Select(d => (IDictionary<string, object>)d).ToList();
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters);
            }

            return result;
        }

        /// <summary>
        /// Dapper multi-mapping: each row is split into a TFirst and a TSecond at the column named
        /// by splitOn and handed to mapper. For example, columns Id, Nome, Id, Descricao split at
        /// the second Id. The text reaches Dapper without ParseSqlCommand, so neither CompatBanco
        /// nor the ':' to '@' rewrite is applied.
        /// </summary>
        public async Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TReturn>(string sql, Func<TFirst, TSecond, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null)
        {
            IEnumerable<TReturn> result = default;
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sql, param);
                }
                // The awaited sequence is returned directly from inside the try, so a failure
                // while the query runs is still caught and wrapped.
                return await GetDbConnection().QueryAsync<TFirst, TSecond, TReturn>(sql, mapper, param, transaction, true, splitOn);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sql, param);
            }

            return result;
        }

        /// <summary>
        /// Three-way multi-mapping, with splitOn naming the column where each next object starts.
        /// It follows the same logging, wrapping and unrewritten-text rules as the two-type
        /// overload.
        /// </summary>
        public async Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TThird, TReturn>(string sql, Func<TFirst, TSecond, TThird, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null)
        {
            IEnumerable<TReturn> result = default;
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sql, param);
                }
                return await GetDbConnection().QueryAsync<TFirst, TSecond, TThird, TReturn>(sql, mapper, param, transaction, true, splitOn);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sql, param);
            }

            return result;
        }

        /// <summary>
        /// Four-way multi-mapping; splitOn may list several split columns separated by commas, as
        /// Dapper accepts.
        /// </summary>
        public async Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TThird, TFourth, TReturn>(string sql, Func<TFirst, TSecond, TThird, TFourth, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null)
        {
            IEnumerable<TReturn> result = default;
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sql, param);
                }
                return await GetDbConnection().QueryAsync<TFirst, TSecond, TThird, TFourth, TReturn>(sql, mapper, param, transaction, true, splitOn);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sql, param);
            }

            return result;
        }

        /// <summary>
        /// Five-way multi-mapping with the same behaviour as the smaller overloads.
        /// </summary>
        public async Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TThird, TFourth, TFifth, TReturn>(string sql, Func<TFirst, TSecond, TThird, TFourth, TFifth, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null)
        {
            IEnumerable<TReturn> result = default;
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sql, param);
                }
                return await GetDbConnection().QueryAsync<TFirst, TSecond, TThird, TFourth, TFifth, TReturn>(sql, mapper, param, transaction, true, splitOn);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sql, param);
            }

            return result;
        }

        /// <summary>
        /// Six-way multi-mapping with the same behaviour as the smaller overloads.
        /// </summary>
        public async Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TThird, TFourth, TFifth, TSixth, TReturn>(string sql, Func<TFirst, TSecond, TThird, TFourth, TFifth, TSixth, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null)
        {
            IEnumerable<TReturn> result = default;
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sql, param);
                }
                return await GetDbConnection().QueryAsync<TFirst, TSecond, TThird, TFourth, TFifth, TSixth, TReturn>(sql, mapper, param, transaction, true, splitOn);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sql, param);
            }

            return result;
        }

        /// <summary>
        /// Seven-way multi-mapping, the largest arity offered here; rows with more parts need
        /// another query shape.
        /// </summary>
        public async Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TThird, TFourth, TFifth, TSixth, TSeventh, TReturn>(string sql, Func<TFirst, TSecond, TThird, TFourth, TFifth, TSixth, TSeventh, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null)
        {
            IEnumerable<TReturn> result = default;
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sql, param);
                }
                return await GetDbConnection().QueryAsync<TFirst, TSecond, TThird, TFourth, TFifth, TSixth, TSeventh, TReturn>(sql, mapper, param, transaction, true, splitOn);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sql, param);
            }

            return result;
        }

        /// <summary>
        /// Single-row read with logging and exception wrapping around QueryFirst. It gives null
        /// when nothing matches, and internalExec suppresses only the success log.
        /// </summary>
        public T Obter<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null, bool internalExec = false) where T : class
        {
            if (parameters is null)
            {
                parameters = new { };
            }
            try
            {
                if (!internalExec && contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }
                // QueryFirst applies ParseSqlCommand after the log above, so the monitor shows the
                // ':' placeholders.
                return QueryFirst<T>(sqlCommand, parameters, transaction, commandTimeout, commandType);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters); ;
            }
        }

        /// <summary>
        /// Async single-row read that always logs when StatusRequest() is true and gives null when
        /// no row matches.
        /// </summary>
        public async Task<T> ObterAsync<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null) where T : class
        {
            if (parameters is null)
            {
                parameters = new { };
            }

            // The async Obter variants throw BeltaroException on failure, like the synchronous
            // ones.
            T result = default;

            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }
                result = await QueryFirstAsync<T>(sqlCommand, parameters, transaction, commandTimeout, commandType);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters);
            }

            return result;
        }

        /// <summary>
        /// List read. asNoLock, on SQL Server only, runs the query under READ UNCOMMITTED and
        /// restores READ COMMITTED in the same batch. convertArrayBase64 maps rows by hand so that
        /// binary columns can fill string properties.
        /// </summary>
        public List<T> ObterLista<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool buffered = false, int? commandTimeout = null, CommandType? commandType = null, bool internalExec = false, bool convertArrayBase64 = false, bool asNoLock = false) where T : class
        {
            if (asNoLock && IsSqlServer())
            {
                // Trailing spaces and semicolons are stripped first. For example, "select * from
                // T;" becomes "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED; select * from T;
                // SET TRANSACTION ISOLATION LEVEL READ COMMITTED;".
                sqlCommand = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED; "
                    + sqlCommand.TrimEnd().TrimEnd(';')
                    + "; SET TRANSACTION ISOLATION LEVEL READ COMMITTED;";
            }
            if (parameters is null)
            {
                parameters = new { };
            }
            try
            {
                if (!internalExec && contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }
                if (convertArrayBase64)
                {
                    // Rows are fetched untyped so that each one can be read as a dictionary and
                    // converted by MapeiaLinhaConvertendoBase64 instead of by Dapper's mapper.
                    return Query<dynamic>(sqlCommand, parameters, transaction, buffered, commandTimeout, commandType)
                        .Select(linha => MapeiaLinhaConvertendoBase64<T>((IDictionary<string, object>)linha)).ToList();
                }
                return Query<T>(sqlCommand, parameters, transaction, buffered, commandTimeout, commandType);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters); ;
            }
        }

        /// <summary>
        /// Fills a T from one row the way Dapper does here (column names matched to property names
        /// ignoring case and underscores), but a binary (byte[]) column that lands on a string
        /// property arrives as its Base64 text.
        /// </summary>
        private static T MapeiaLinhaConvertendoBase64<T>(IDictionary<string, object> linha) where T : class
        {
            // T needs a public parameterless constructor; otherwise Activator throws, and the
            // error is wrapped by ObterLista.
            var registro = Activator.CreateInstance<T>();
            // Writable, non-indexer properties are keyed by name with underscores removed,
            // ignoring case. If two properties collapse to the same key, such as Val_Saldo and
            // ValSaldo, the first one returned by reflection wins.
            var propriedades = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.GetIndexParameters().Length == 0)
                .GroupBy(p => p.Name.Replace("_", ""), StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

            foreach (var coluna in linha)
            {
                // Null column values and columns with no matching property are skipped, so those
                // properties keep the values the constructor gave them.
                if (coluna.Value == null || !propriedades.TryGetValue(coluna.Key.Replace("_", ""), out var propriedade))
                {
                    continue;
                }
                // For a Nullable property the conversion targets the inner type, and the boxed
                // result is accepted by SetValue on the nullable property.
                var tipo = Nullable.GetUnderlyingType(propriedade.PropertyType) ?? propriedade.PropertyType;
                object valor = coluna.Value;
                // Conversion order: byte[] into string becomes Base64, a non-char into char takes
                // the first character ('\0' for an empty string), a number into an enum goes
                // through Int64, and anything else not already of the type uses ChangeType with
                // the invariant culture. For example, a decimal 12.5 into a double property
                // becomes 12.5d.
                if (valor is byte[] bytes && tipo == typeof(string))
                    valor = Convert.ToBase64String(bytes);
                else if (tipo == typeof(char) && !(valor is char))
                    valor = valor.ToString().FirstOrDefault();
                else if (tipo.IsEnum)
                    valor = System.Enum.ToObject(tipo, Convert.ToInt64(valor));
                else if (!tipo.IsInstanceOfType(valor))
                    valor = Convert.ChangeType(valor, tipo, System.Globalization.CultureInfo.InvariantCulture);
                // A value that ChangeType cannot convert throws before this point and fails the
                // whole list.
                propriedade.SetValue(registro, valor);
            }
            return registro;
        }

        /// <summary>
        /// Async list read with logging and wrapping; asNoLock and Base64 conversion are not
        /// offered on this path.
        /// </summary>
        public async Task<List<T>> ObterListaAsync<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool buffered = false, int? commandTimeout = null, CommandType? commandType = null) where T : class
        {
            if (parameters is null)
            {
                parameters = new { };
            }
            List<T> result = null;
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }

                result = await QueryAsync<T>(sqlCommand, parameters, transaction, buffered, commandTimeout, commandType);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters);
            }

            return result;
        }

        /// <summary>
        /// The null check here is repeated inside ExecuteScalar, which also handles the logging,
        /// the internalExec flag and the exception wrapping.
        /// </summary>
        public T ObterScalar<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null, bool internalExec = false)
        {
            if (parameters is null)
            {
                parameters = new { };
            }

            return ExecuteScalar<T>(sqlCommand, parameters, transaction, commandTimeout, commandType, internalExec);
        }

        /// <summary>
        /// Goes straight to ExecuteScalarAsync, so it neither logs nor wraps exceptions.
        /// </summary>
        public async Task<T> ObterScalarAsync<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null)
        {
            if (parameters is null)
            {
                parameters = new { };
            }
            return await ExecuteScalarAsync<T>(sqlCommand, parameters, transaction, commandTimeout, commandType);
        }

        /// <summary>
        /// Same as ObterLista without its options and without the class constraint on T. For a
        /// simple T such as int or string, Dapper reads the first column of each row.
        /// </summary>
        public List<T> ObterListaScalar<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool buffered = false, int? commandTimeout = null, CommandType? commandType = null)
        {
            if (parameters is null)
            {
                parameters = new { };
            }
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }
                return Query<T>(sqlCommand, parameters, transaction, buffered, commandTimeout, commandType);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters); ;
            }
        }

        /// <summary>
        /// Async list of single values, logged and wrapped like ObterListaAsync.
        /// </summary>
        public async Task<List<T>> ObterListaScalarAsync<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool buffered = false, int? commandTimeout = null, CommandType? commandType = null)
        {
            if (parameters is null)
            {
                parameters = new { };
            }
            List<T> result = null;
            try
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }

                result = await QueryAsync<T>(sqlCommand, parameters, transaction, buffered, commandTimeout, commandType);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters);
            }

            return result;
        }

        /// <summary>
        /// Returns the affected-row count from Dapper. With commit true the call is handed to
        /// ExecuteComCommit, which calls back in here with commit left false, so it runs only once.
        /// </summary>
        public int Execute(string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool executaCompatBanco = true, bool internalExec = false, bool useNomePropriedadesParams = false, bool convertArrayBase64 = false, bool commit = false)
        {
            if (commit)
                return ExecuteComCommit(sqlCommand, parameters, transaction, executaCompatBanco, internalExec, useNomePropriedadesParams, convertArrayBase64);

            if (parameters is null)
            {
                parameters = new { };
            }
            else if (useNomePropriedadesParams || convertArrayBase64)
            {
                // The model is replaced by a DynamicParameters holding only the properties the SQL
                // names. ParseSqlCommand then rewrites placeholders from that parameter list.
                parameters = ParametrosPorNomePropriedade(sqlCommand, parameters, convertArrayBase64);
            }
            try
            {
                if (!internalExec && contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL(sqlCommand, parameters);
                }
                // The log above already shows the converted parameters, because the replacement
                // happens before it.
                return ExecuteCommand(sqlCommand, parameters, transaction, executaCompatBanco);
            }
            catch (Exception ex)
            {
                if (contextRequest.StatusRequest())
                {
                    sqlMonitor.MonitorSQL("Erro ao executar comando SQL(Monitor): " + ex?.ToString());
                }
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, sqlCommand, parameters); ;
            }
        }

        /// <summary>
        /// Execute with commit: the command is committed at once, in the transaction given or in
        /// one of its own (rolled back if the command fails).
        /// </summary>
        private int ExecuteComCommit(string sqlCommand, object parameters, IDbTransaction transaction, bool executaCompatBanco, bool internalExec, bool useNomePropriedadesParams, bool convertArrayBase64)
        {
            // With a caller's transaction, that transaction itself is committed after the command.
            // If the command throws, no commit happens and the exception reaches the caller.
            if (transaction != null)
            {
                var linhas = Execute(sqlCommand, parameters, transaction, executaCompatBanco, internalExec, useNomePropriedadesParams, convertArrayBase64);
                FazCommit(transaction);
                return linhas;
            }

            // Without one, a new transaction is started on the context, so the commit or rollback
            // below ends only this command's work.
            var transacao = IniciaTransacao();
            try
            {
                var linhas = Execute(sqlCommand, parameters, transacao, executaCompatBanco, internalExec, useNomePropriedadesParams, convertArrayBase64);
                FazCommit(transacao);
                return linhas;
            }
            catch
            {
                // Rollback runs before the original exception is rethrown unchanged; Execute has
                // already wrapped it as a BeltaroException.
                FazRollback(transacao);
                throw;
            }
        }

        /// <summary>
        /// One parameter per public property of the model that the command names as ":Property",
        /// under the property's name; the other properties (computed ones included) are not read.
        /// With convertArrayBase64, a byte[] value is bound as its Base64 text.
        /// </summary>
        private static DynamicParameters ParametrosPorNomePropriedade(string sqlCommand, object parameters, bool convertArrayBase64 = false)
        {
            // Only readable, non-indexer properties are considered, and the match is
            // case-sensitive. For example, with property Id the pattern ":Id\b" matches "where
            // ID_X = :Id" but not ":IdCliente", so IdCliente must be its own property to be bound.
            var parametros = new DynamicParameters();
            foreach (var prop in parameters.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(sqlCommand, ":" + prop.Name + @"\b"))
                {
                    var valor = prop.GetValue(parameters);
                    // Only byte[] values change under convertArrayBase64; every other value is
                    // bound as read.
                    parametros.Add(prop.Name, convertArrayBase64 && valor is byte[] bytes ? Convert.ToBase64String(bytes) : valor);
                }
            }
            return parametros;
        }

        /// <summary>
        /// Alias of BeginTrasaction, returning the transaction as IDbTransaction.
        /// </summary>
        public IDbTransaction IniciaTransacao()
        {
            return BeginTrasaction();
        }

        /// <summary>
        /// Alias of CommitTransaction; see its note on the argument.
        /// </summary>
        public void FazCommit(IDbTransaction transaction)
        {
            CommitTransaction(transaction);
        }

        /// <summary>
        /// Alias of RollbackTransaction.
        /// </summary>
        public void FazRollback(IDbTransaction transaction)
        {
            RollbackTransaction(transaction);
        }

        /// <summary>
        /// Sends every row of the DataTable to the named table with the provider's bulk copy API,
        /// chosen by IsOracle(). Errors are wrapped as BeltaroException with an empty command text
        /// and null parameters.
        /// </summary>
        public void BulkInsert(string table, DataTable dataTable)
        {
            try
            {
                if (IsOracle())
                {
                    OracleBulkInsert(table, dataTable);
                    return;
                }
                SqlServerBulkInsert(table, dataTable);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex, BeltaroException.MensagemResumida(ex.ToString()) + " - " + ex.Message, ex.ToString(), new StackTrace(true), 500, "", null); ;
            }
        }

        private void OracleBulkInsert(string nomeTabela, DataTable dataTable)
        {
            // A separate Oracle connection is opened from the context's connection string, so the
            // copy does not take part in any transaction on the context's connection.
            oracle.OracleConnection connection = new oracle.OracleConnection(GetDbConnection().ConnectionString);
            connection.Open();
            using (oracle.OracleBulkCopy bulkCopy = new oracle.OracleBulkCopy(connection))
            {
                bulkCopy.DestinationTableName = nomeTabela;
                bulkCopy.WriteToServer(dataTable);
            }
            connection.Close();
            connection.Dispose();
        }

        /// <summary>
        /// Builds array-bound parameters, one per column, each holding that column's values from
        /// all rows. The type is chosen from row 0, so the table must have at least one row.
        /// </summary>
        private oracle.OracleParameter[] ObterOracleParameters(DataTable dataTable)
        {
            var parametersList = new oracle.OracleParameter[dataTable.Columns.Count];

            for (int c = 0; c < dataTable.Columns.Count; c++)
            {
                var newOracleParam = new oracle.OracleParameter();
                // Every value in the column is assumed to fit the type chosen from the first row's
                // value.
                newOracleParam.OracleDbType = obterOracleDbType(dataTable.Rows[0][c]);
                var valoresOracleParam = new object[dataTable.Rows.Count];

                for (int r = 0; r < dataTable.Rows.Count; r++)
                {
                    valoresOracleParam[r] = dataTable.Rows[r][c];
                }
                newOracleParam.Value = valoresOracleParam;
                parametersList[c] = newOracleParam;
            }

            return parametersList;
        }

        /// <summary>
        /// int maps to Int32, string to Varchar2 and DateTime to Date; every other type falls back
        /// to Varchar2. For example, a decimal 10.5 or a DBNull value is typed Varchar2.
        /// </summary>
        private oracle.OracleDbType obterOracleDbType(object obj)
        {
            if (obj.GetType() == typeof(int))
            {
                return oracle.OracleDbType.Int32;
            }
            if (obj.GetType() == typeof(string))
            {
                return oracle.OracleDbType.Varchar2;
            }
            if (obj.GetType() == typeof(DateTime))
            {
                return oracle.OracleDbType.Date;
            }
            return oracle.OracleDbType.Varchar2;
        }

        /// <summary>
        /// Bulk copy to SQL Server through a connection that SqlBulkCopy opens itself from the
        /// connection string, so it runs outside the context's transaction. Up to 180 seconds are
        /// allowed for the copy.
        /// </summary>
        private void SqlServerBulkInsert(string nomeTabela, DataTable dataTable)
        {
            using (SqlBulkCopy copy = new SqlBulkCopy(GetDbConnection().ConnectionString))
            {
                copy.BulkCopyTimeout = 180;
                copy.DestinationTableName = nomeTabela;
                foreach (var item in dataTable.Columns)
                {
                    // Each source column maps to a destination column of the same name, so for
                    // example DataTable column Codigo fills table column Codigo. A name missing in
                    // the table makes WriteToServer fail.
                    copy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(item.ToString(), item.ToString()));
                }
                copy.WriteToServer(dataTable);
            }
            // When no transaction is open on the context, this closes the context's own connection
            // after the copy, so later calls on it will reopen it.
            if (Database.CurrentTransaction == null)
                GetDbConnection().Close();
        }

        private string ParseSqlCommand(string sqlCommand, object parameters, bool executaCompatBanco = true)
        {
            // The connection configuration is fetched on every call, so each statement follows the
            // current BancoDados setting.
            var conexaoDatModel = MelveLinDbContextBuilder.ObterConexaoDat();
            if (executaCompatBanco)
            {
                sqlCommand = sqlCommand.CompatBanco(conexaoDatModel.BancoDados);
            }

            if (conexaoDatModel.IsSqlServer)
            {
                if (parameters is DynamicParameters)
                {
                    foreach (var parameter in ((DynamicParameters)parameters).ParameterNames)
                    {
                        // Plain text replacement. For example, parameter Codigo turns "where COD =
                        // :Codigo" into "where COD = @Codigo", and it also replaces ":Codigo"
                        // inside longer names such as ":CodigoPai".
                        sqlCommand = sqlCommand.Replace(":" + parameter, "@" + parameter);
                    }
                }
                else if (parameters is ExpandoObject)
                {
                    // An ExpandoObject is read through its dictionary view, whose keys are the
                    // member names added at run time.
                    foreach (var parameter in parameters as IDictionary<string, object>)
                    {
                        var parameterNome = parameter.Key;
                        sqlCommand = sqlCommand.Replace(":" + parameterNome, "@" + parameterNome);
                    }
                }
                else if (parameters != null)
                {
                    // For anonymous objects and models, every public property name is rewritten,
                    // whether or not the SQL uses it. A null parameters value skips the rewrite.
                    var propInfoColecao = parameters.GetType().GetProperties().ToList();
                    foreach (PropertyInfo prop in propInfoColecao)
                    {
                        var nome = prop.Name;
                        sqlCommand = sqlCommand.Replace(":" + nome, "@" + nome);
                    }
                }
            }

            return sqlCommand;
        }

        /// <summary>
        /// Reads the flag from the current connection configuration; no value is cached on the
        /// context.
        /// </summary>
        public bool IsOracle()
        {
            var conexaoDatModel = MelveLinDbContextBuilder.ObterConexaoDat();
            return conexaoDatModel.IsOracle;
        }

        public bool IsSqlServer()
        {
            var conexaoDatModel = MelveLinDbContextBuilder.ObterConexaoDat();
            return conexaoDatModel.IsSqlServer;
        }

        /// <summary>
        /// Reports "SQLSERVER" only when IsSqlServer() is true, and "ORACLE" in every other case.
        /// </summary>
        public string NomeBancoDeDados
        {
            get
            {
                return IsSqlServer() ? NomeBancoDeDadosSqlServer : NomeBancoDeDadosOracle;
            }
        }

        /// <summary>
        /// Adds to parameters, which the caller must supply non-null: first everything in
        /// parametros, then one entry per name and value returned by model.getPropertyValues().
        /// Names listed in propriedadesIgnoradas are left out using exact, case-sensitive matches.
        /// </summary>
        public void AddParametroDynamic(ref DynamicParameters parameters, Object model, string[] propriedadesIgnoradas = null, DynamicParameters parametros = null)
        {
            if (parametros is not null)
            {
                // These are merged first, so a model property with the same name is added
                // afterwards.
                parameters.AddDynamicParams(parametros);
            }
            var newDictParams = model.getPropertyValues();

            var possuiPropIgnoradas = propriedadesIgnoradas is not null;
            foreach (var value in newDictParams.Keys)
            {
                // With no ignore list every name is added; otherwise a name is added only when it
                // is absent from the list.
                if (!possuiPropIgnoradas || (possuiPropIgnoradas && !propriedadesIgnoradas.Contains(value)))
                {
                    parameters.Add(value, newDictParams[value]);
                }
            }
        }
    }
}
