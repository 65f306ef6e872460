using Dapper;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;

namespace MelveLin.Infra.Interfaces
{
    /// <summary>
    /// Data access contract that mixes EF tracking with raw SQL on the same connection. Methods
    /// documented "Para monitor melvelin" are logged by the monitor; those marked "Não chama
    /// monitor" are not.
    /// </summary>
    public interface IMelveLinDbContext : IEFUnitOfWork
    {
        #region MÉTODOS COM DADOS
        string NomeBancoDeDados { get; }
        /// <summary>
        /// BeginTrasaction and IniciaTransacao both start transactions. The Commit and Rollback
        /// overloads take an optional transaction, while FazCommit and FazRollback require one.
        /// </summary>
        DbTransaction BeginTrasaction();
        void CommitTransaction(IDbTransaction transaction = null);
        void RollbackTransaction(IDbTransaction transaction = null);
        void CloseConnection();

        /// <summary>
        /// Executa comandos de inclusão, alteração e exclusão
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="executaCompatBanco"></param>
        /// <returns></returns>
        int ExecuteCommand(string sqlCommand, object parameters, IDbTransaction transaction = null, bool executaCompatBanco = true);

        /// <summary>
        /// Executa comandos de inclusão, alteração e exclusão
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        Task<int> ExecuteCommandAsync(string sqlCommand, object parameters, IDbTransaction transaction = null);

        /// <summary>
        /// Executa um scalar
        /// Para monitor melvelin.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <param name="internalExec"></param>
        /// <returns></returns>
        T ExecuteScalar<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null, bool internalExec = false);
        /// Executa um select que retorna o primeiro registro e a primeira coluna de forma raw. 
        /// Não existe ponto e vírgula no fim a consulta e não ocorre mapeamento dos parâmetros. 
        /// Não chama monitor.
        T ExecuteScalarRaw<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Executa um scalar
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<T> ExecuteScalarAsync<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Retorna o primeiro objeto
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        T QueryFirst<T>(string sqlCommand, object parameters, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null) where T : class;

        /// <summary>
        /// Retorna o primeiro objeto
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<T> QueryFirstAsync<T>(string sqlCommand, object parameters, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null) where T : class;

        /// <summary>
        /// Retorna uma lista de objetos.
        /// Para monitor melvelin.
        /// <param name="sqlCommand"></param>        
        /// retorna um objeto na query.
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        List<T> Query<T>(string sqlCommand, object parameters, IDbTransaction transaction = null, bool buffered = true, int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Retorna uma lista de objetos
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<List<T>> QueryAsync<T>(string sqlCommand, object parameters, IDbTransaction transaction = null, bool buffered = true, int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Executa um select a partir de uma query com mais de uma tabela e faz o mapeamento nos models passados para a função.
        /// Não ocorre mapeamento dos parâmetros.
        /// Não chama monitor.
        /// A primeira coluna deve ser a Id da Tabela.
        /// As tabelas devem estar no mesmo banco de dados.
        /// </summary>
        /// <typeparam name="TFirst"></typeparam>
        /// <typeparam name="TSecond"></typeparam>
        /// <typeparam name="TReturn"></typeparam>
        /// <param name="sql"></param>
        /// <param name="mapper"></param>
        /// <param name="param"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="splitOn"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TReturn>(string sql, System.Func<TFirst, TSecond, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Executa um select a partir de uma query com mais de uma tabela e faz o mapeamento nos models passados para a função.
        /// Não ocorre mapeamento dos parâmetros.
        /// Não chama monitor.
        /// A primeira coluna deve ser a Id da Tabela.
        /// As tabelas devem estar no mesmo banco de dados.
        /// </summary>
        /// <typeparam name="TFirst"></typeparam>
        /// <typeparam name="TSecond"></typeparam>
        /// <typeparam name="TThird"></typeparam>
        /// <typeparam name="TReturn"></typeparam>
        /// <param name="sql"></param>
        /// <param name="mapper"></param>
        /// <param name="param"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="splitOn"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TThird, TReturn>(string sql, System.Func<TFirst, TSecond, TThird, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Executa um select a partir de uma query com mais de uma tabela e faz o mapeamento nos models passados para a função.
        /// Não ocorre mapeamento dos parâmetros.
        /// Não chama monitor.
        /// A primeira coluna deve ser a Id da Tabela.
        /// As tabelas devem estar no mesmo banco de dados.
        /// </summary>
        /// <typeparam name="TFirst"></typeparam>
        /// <typeparam name="TSecond"></typeparam>
        /// <typeparam name="TThird"></typeparam>
        /// <typeparam name="TFourth"></typeparam>
        /// <typeparam name="TReturn"></typeparam>
        /// <param name="sql"></param>
        /// <param name="mapper"></param>
        /// <param name="param"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="splitOn"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TThird, TFourth, TReturn>(string sql, System.Func<TFirst, TSecond, TThird, TFourth, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Executa um select a partir de uma query com mais de uma tabela e faz o mapeamento nos models passados para a função.
        /// Não ocorre mapeamento dos parâmetros.
        /// Não chama monitor.
        /// A primeira coluna deve ser a Id da Tabela.
        /// As tabelas devem estar no mesmo banco de dados.
        /// </summary>
        /// <typeparam name="TFirst"></typeparam>
        /// <typeparam name="TSecond"></typeparam>
        /// <typeparam name="TThird"></typeparam>
        /// <typeparam name="TFourth"></typeparam>
        /// <typeparam name="TFifth"></typeparam>
        /// <typeparam name="TReturn"></typeparam>
        /// <param name="sql"></param>
        /// <param name="mapper"></param>
        /// <param name="param"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="splitOn"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TThird, TFourth, TFifth, TReturn>(string sql, System.Func<TFirst, TSecond, TThird, TFourth, TFifth, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Executa um select a partir de uma query com mais de uma tabela e faz o mapeamento nos models passados para a função.
        /// Não ocorre mapeamento dos parâmetros.
        /// Não chama monitor.
        /// A primeira coluna deve ser a Id da Tabela.
        /// As tabelas devem estar no mesmo banco de dados.
        /// </summary>
        /// <typeparam name="TFirst"></typeparam>
        /// <typeparam name="TSecond"></typeparam>
        /// <typeparam name="TThird"></typeparam>
        /// <typeparam name="TFourth"></typeparam>
        /// <typeparam name="TFifth"></typeparam>
        /// <typeparam name="TSixth"></typeparam>
        /// <typeparam name="TReturn"></typeparam>
        /// <param name="sql"></param>
        /// <param name="mapper"></param>
        /// <param name="param"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="splitOn"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TThird, TFourth, TFifth, TSixth, TReturn>(string sql, System.Func<TFirst, TSecond, TThird, TFourth, TFifth, TSixth, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Executa um select a partir de uma query com mais de uma tabela e faz o mapeamento nos models passados para a função.
        /// Não ocorre mapeamento dos parâmetros.
        /// Não chama monitor.
        /// A primeira coluna deve ser a Id da Tabela.
        /// As tabelas devem estar no mesmo banco de dados.
        /// </summary>
        /// <typeparam name="TFirst"></typeparam>
        /// <typeparam name="TSecond"></typeparam>
        /// <typeparam name="TThird"></typeparam>
        /// <typeparam name="TFourth"></typeparam>
        /// <typeparam name="TFifth"></typeparam>
        /// <typeparam name="TSixth"></typeparam>
        /// <typeparam name="TSeventh"></typeparam>
        /// <typeparam name="TReturn"></typeparam>
        /// <param name="sql"></param>
        /// <param name="mapper"></param>
        /// <param name="param"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="splitOn"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<IEnumerable<TReturn>> QueryMapAsync<TFirst, TSecond, TThird, TFourth, TFifth, TSixth, TSeventh, TReturn>(string sql, System.Func<TFirst, TSecond, TThird, TFourth, TFifth, TSixth, TSeventh, TReturn> mapper, object param = null, IDbTransaction transaction = null, bool buffered = true, string splitOn = "Id", int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Retorna um dicionário do primeiro objeto
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<IDictionary<string, object>> ToDictionaryAsync(string sqlCommand, object parameters, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Retorna uma lista de dicionário do objeto
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        List<IDictionary<string, object>> ToListDictionary(string sqlCommand, object parameters, IDbTransaction transaction = null, bool buffered = true, int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Retorna uma lista de dicionário do objeto
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <returns></returns>
        Task<List<IDictionary<string, object>>> ToListDictionaryAsync(string sqlCommand, object parameters, IDbTransaction transaction = null);

        /// <summary>
        /// Retorna um dicionário do primeiro objeto
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        IDictionary<string, object> ToDictionary(string sqlCommand, object parameters, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Retorna o primeiro objeto da consulta.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <param name="internalExec"></param>
        /// retorna um objeto na query.
        /// <returns>Model</returns>
        T Obter<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null, bool internalExec = false) where T : class;

        /// <summary>
        /// Retorna o primeiro objeto da consulta.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// retorna um objeto na query.
        /// <returns>Model</returns>
        Task<T> ObterAsync<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null) where T : class;

        /// <summary>
        /// Retorna uma lista de objetos.
        /// Para monitor melvelin.
        /// <param name="sqlCommand"></param>        
        /// retorna um objeto na query.
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <param name="internalExec"></param>
        /// retorna um objeto na query.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <param name="internalExec"></param>
        /// <param name="convertArrayBase64">binary (byte[]) column values reach string properties as Base64 text</param>
        /// <param name="asNoLock">the query reads without waiting on locks (READ UNCOMMITTED on SQL Server; Oracle readers never wait on locks)</param>
        /// <returns></returns>
        List<T> ObterLista<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool buffered = true, int? commandTimeout = null, CommandType? commandType = null, bool internalExec = false, bool convertArrayBase64 = false, bool asNoLock = false) where T : class;

        /// <summary>
        /// Retorna uma lista de objetos da consulta.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<List<T>> ObterListaAsync<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool buffered = true, int? commandTimeout = null, CommandType? commandType = null) where T : class;

        /// <summary>
        /// Retorna o primeiro valor da consulta.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <param name="internalExec"></param>
        /// <returns></returns>
        T ObterScalar<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null, bool internalExec = false);

        /// <summary>
        /// Retorna o primeiro valor da consulta.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<T> ObterScalarAsync<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Retorna uma lista de scalar.
        /// Para monitor melvelin.
        /// <param name="sqlCommand"></param>        
        /// retorna um objeto na query.
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        List<T> ObterListaScalar<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool buffered = true, int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Retorna uma lista de scalar.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="buffered"></param>
        /// <param name="commandTimeout"></param>
        /// <param name="commandType"></param>
        /// <returns></returns>
        Task<List<T>> ObterListaScalarAsync<T>(string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool buffered = true, int? commandTimeout = null, CommandType? commandType = null);

        /// <summary>
        /// Executa comandos de DQL sem inclusão, alteração e exclusão
        /// </summary>
        /// <param name="sqlCommand"></param>
        /// <param name="parameters"></param>
        /// <param name="transaction"></param>
        /// <param name="executaCompatBanco"></param>
        /// <param name="internalExec"></param>
        /// <param name="useNomePropriedadesParams">binds only the properties of parameters that the command names (":Nome")</param>
        /// <param name="convertArrayBase64">byte[] values of the parameters are sent as Base64 text (only the properties the command names are bound)</param>
        /// <param name="commit">the command is committed at once: in the transaction given, or in one of its own when none is given (rolled back if the command fails)</param>
        /// <returns></returns>
        int Execute(string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool executaCompatBanco = true, bool internalExec = false, bool useNomePropriedadesParams = false, bool convertArrayBase64 = false, bool commit = false);

        /// <summary>
        /// Inicia uma transação.
        /// </summary>
        /// <returns></returns>
        IDbTransaction IniciaTransacao();

        /// <summary>
        /// Faz o commit de uma transação específica
        /// </summary>
        /// <param name="transaction"></param>
        void FazCommit(IDbTransaction transaction);

        /// <summary>
        /// Faz o roolback de uma transação específica
        /// </summary>
        /// <param name="transaction"></param>
        void FazRollback(IDbTransaction transaction);

        /// <summary>
        /// The DataTable columns must match the target table's columns.
        /// </summary>
        void BulkInsert(string table, DataTable dataTable);

        /// <summary>
        /// Retorna se o banco de dados é Oracle.
        /// </summary>
        bool IsOracle();

        /// <summary>
        /// Retorna se o banco de dados é SQL Server.
        /// </summary>
        bool IsSqlServer();

        /// <summary>
        /// Adiciona o objeto passado como parâmetro ao DynamicParameters.
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="model"></param>
        /// <param name="propriedadesIgnoradas"></param>
        /// <param name="parametros"></param>
        void AddParametroDynamic(ref DynamicParameters parameters, object model, string[] propriedadesIgnoradas = null, DynamicParameters parametros = null);
        #endregion
    }
}
