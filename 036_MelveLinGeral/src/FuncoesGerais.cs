/*
 * Wraps database lookups over a shared DbContext inherited from BaseModulo: a user's group, the
 * server clock adjusted by a branch's hour offset, a query built from field, table and condition
 * lists, and a shortcut for fetching the next sequence number. The date methods work as a pair:
 * DataHora first reads the branch offset, then takes the server time from DataHoraBD.
 * BuscaParametros is the only member that runs its query through the Conexao singleton instead of
 * DbContext.
 */
using MelveLin.DTO;
using MelveLin.Infra;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Seguranca;
using MelveLin.Utils;
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net.Http.Json;

namespace MelveLin.Geral
{
    public partial class FuncoesGerais : BaseModulo
    {
        #region PRIVATE CONSTS

        private const string strEmpresa = "Nenhuma empresa informada!";
        private const string strModelo = "Nenhum modelo informado!";
        private const string strEdicao = "Nenhuma edição informada!";
        private const string strAnoModelo = "Nenhum ano do modelo informado!";

        private string sPvDtaEntr;
        private string sPvDtaEntrSai;
        private string sPvTipo;
        private string sPvTipo1;
        private string sPvSQLValCustoContabilGoupBy;
        private bool bPvConsideraDespesas;
        private bool bPvDesconsideraServicos;
        private bool bPbMontaSQLMostraMarca;
        public string sPbSQLValCustoContabil { get; set; }

        #endregion

        /// <summary>
        /// Passes null as the database context to the constructor that takes one.
        /// </summary>
        public FuncoesGerais() : this(null)
        {
        }

        #region ATRIBUTOS PRIVADOS

        private string sPvOrdem = string.Empty;
        private string sPvDados = string.Empty;

        #endregion

        public FuncoesGerais(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        #region Metodos

        /// <summary>
        /// Returns the GRUPO column of GER_USUARIO for the given user; the optional transaction
        /// lets the read run inside the caller's open transaction.
        /// </summary>
        public int BuscaGrupo(int pUsuario, IDbTransaction transaction = null)
        {
            string sql = @"SELECT GRUPO 
                             FROM GER_USUARIO
                            WHERE USUARIO = :pUsuario";

            return DbContext.ExecuteScalar<int>(sql, new
            {
                pUsuario = pUsuario
            }, transaction);
        }
        /// <summary>
        /// Adds the branch's QDT_HORAS_DIF_SERVIDOR hours to the server time when fusoHorario is
        /// set. With dataBanco it returns that full timestamp; otherwise it keeps the date of
        /// dataProcessamento and only takes the clock from it. For example, server time 14:30:00
        /// with an offset of -1 gives 13:30:00 on the processing date.
        /// </summary>
        public DateTime DataHora(int empresa, int revenda, DateTime dataProcessamento, bool dataBanco = false, bool fusoHorario = true, IDbTransaction transaction = null)
        {
            DateTime dtRetorno;
            string strSQL = @"SELECT QDT_HORAS_DIF_SERVIDOR FROM GER_REVENDA WHERE EMPRESA = :empresa AND REVENDA = :revenda";
            int iFuso = DbContext.ExecuteScalar<int>(strSQL, new { empresa = empresa, revenda = revenda });

            dtRetorno = DataHoraBD();
            if (fusoHorario)
                dtRetorno = dtRetorno.AddHours(iFuso);
            return dataBanco ? dtRetorno : new DateTimeBeltaro(dataProcessamento.Day, dataProcessamento.Month, dataProcessamento.Year, dtRetorno.Hour, dtRetorno.Minute, dtRetorno.Second).ToDateTime();
        }
        public DateTime DataHoraBD(IDbTransaction dbTransaction = null)
        {
            // Oracle needs SYSDATE selected from dual, while other providers accept
            // CURRENT_TIMESTAMP without a FROM clause.
            string strSQL = !DbContext.IsOracle() ? "SELECT CURRENT_TIMESTAMP DATA" : "select SYSDATE DATA from dual";
            return DbContext.ObterScalar<DateTime>(strSQL, null, dbTransaction);
        }

        /// <summary>
        /// Builds the SQL text with MontaSQLConsulta, then runs it through Conexao.GetInstance()
        /// rather than DbContext, so it takes no transaction.
        /// </summary>
        public DataSet BuscaParametros(string[] campos, string tabela, params string[] where)
        {
            //Monta SQL
            string strSQL = MontaSQLConsulta(campos, tabela, where);
            //Executa o SQL
            return Conexao.GetInstance().GetData(strSQL);
        }

        public int BuscaProximoNumero(string PTabela, string PCampo, int PIncremento = 1, string PBancoDados = "",
            int PVersaoSQLServer = 0)
        {
            // Calls the fuller overload with 1 and 1 as its first two arguments and the remaining
            // options unchanged.
            return BuscaProximoNumero(1, 1, PTabela, PCampo, PIncremento, PBancoDados, PVersaoSQLServer);
        }

        #endregion
    }
}
