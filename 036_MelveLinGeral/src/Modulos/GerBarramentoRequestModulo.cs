using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using System;


namespace MelveLin.Geral.Modulos
{
    /// <summary>
    /// Keeps one row per register table in GER_BARRAMENTO_REQUEST, holding the time of its last
    /// request to the integration bus.
    /// </summary>
    public class GerBarramentoRequestModulo
    {
        /// <summary>
        /// Obtém data do último request do cadastro
        /// </summary>
        /// <param name="tabelaDms">Tabela do cadastro;</param>
        /// <returns>Date</returns>
        public DateTime GetDataUltimoRequest(string tabelaDms)
        {
            try
            {
                // Single quotes are doubled so a table name like O'X becomes O''X and stays inside
                // the SQL literal. A null name leaves an empty literal.
                string sql = $@"Select DATA_ULTIMO_REQUEST as Data from GER_BARRAMENTO_REQUEST 
                                     where TABELA_DMS = '{tabelaDms?.Replace("'", "''")}' ";

                // Every call here sets the internal flag on the shared connection first, so each
                // query runs with the same setting.
                Conexao.GetInstance().setInternal(true);

                UltimoRequest model = Conexao.GetInstance().Obter<UltimoRequest>(sql);

                // With no row for the table, the code falls through to the one-day-back default.
                if (model is not null)
                {
                    return Convert.ToDateTime(model.Data);
                }

                // With no stored date, the caller gets the current time minus one day. For
                // example, at 10:00 on the 5th it gets 10:00 on the 4th.
                return DateTime.Now.AddDays(-1);
            }
            catch
            {
                // Any failure, whether from the query or from date conversion, gives the same
                // one-day-back default instead of throwing.
                return DateTime.Now.AddDays(-1);
            }
        }

        /// <summary>
        /// O set verifica se existe a informação sobre a data do ultimo request do cadastro na 
        /// tabela Geral e realiza a inserção ou o update das informações 
        /// </summary>
        /// <param name="data">Timestamp</param>
        /// <param name="tabelaDms">Tabela do cadastro</param>
        public void SetDataUltimoRequest(DateTime data, string tabelaDms)
        {
            GerBarramentoRequestModel model = new GerBarramentoRequestModel();
            model.tabela_dms = tabelaDms;
            model.data_ultimo_request = data;

            // Chooses between insert and update by checking whether the table already has a row.
            string sql = @"Select DATA_ULTIMO_REQUEST as Data from GER_BARRAMENTO_REQUEST 
                                     where TABELA_DMS = :tabela_dms ";
            Conexao.GetInstance().setInternal(true);
            if (Conexao.GetInstance().Obter<UltimoRequest>(Conexao.GetInstance().MapeiaPropriedadesParaSQL(sql, model)) is null)
            {
                PostBarramentoRequest(model);
            }
            else
            {
                PutBarramentoRequest(model, tabelaDms);
            }
        }

        /// <summary>
        /// Realiza a inserção da informação sobre a data do ultimo request do cadastro na tabela Geral
        /// </summary>
        /// <param name="model">GerBarramentoRequestModel</param>
        public void PostBarramentoRequest(GerBarramentoRequestModel model)
        {
            string sql = @"insert into GER_BARRAMENTO_REQUEST
                                 (TABELA_DMS, DATA_ULTIMO_REQUEST)
                                values
                                 (:tabela_dms, :data_ultimo_request)";

            Conexao.GetInstance().setInternal(true);
            Conexao.GetInstance().Execute(sql, model);
        }

        /// <summary>
        /// Realiza a atualização da informação sobre a data do ultimo request do cadastro na tabela Geral
        /// </summary>
        /// <param name="model">GerBarramentoRequestModel</param>
        public void PutBarramentoRequest(GerBarramentoRequestModel model, string tabelaDMS)
        {
            string sql = @"update GER_BARRAMENTO_REQUEST set  
                                 DATA_ULTIMO_REQUEST = :data_ultimo_request
                                 where tabela_dms = :tabela_dms ";
            Conexao.GetInstance().setInternal(true);
            // The table name comes from the separate argument, not from model.tabela_dms. A null
            // model binds a null date.
            Conexao.GetInstance().Execute(sql, new { data_ultimo_request = model?.data_ultimo_request, tabela_dms = tabelaDMS });
        }
    }
}
