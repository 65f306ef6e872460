/*
 * Reads and writes GER_SCRIPTS_CONFIG, which holds the daily time window (HORA_INI to HORA_FIN)
 * and the EXECUTAR_NOVAMENTE flag read by the script runner. Callers only ever use the first row
 * returned, so the table acts as one setting, and the update and delete work on every row.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;

using System.Collections.Generic;


namespace MelveLin.Geral.Modulos
{
    public class GerScriptsConfigModulo
    {
        public List<GerScriptConfigModel> GetGerScriptsConfig()
        {
            string sql = @"select 
                                    HORA_INI as hora_ini,
                                    HORA_FIN as hora_fin,
                                    EXECUTAR_NOVAMENTE as executar_novamente
					            from GER_SCRIPTS_CONFIG ";

            return Conexao.GetInstance().ObterLista<GerScriptConfigModel>(sql, false);
        }

        public void PostGerScriptsConfig(GerScriptConfigModel model)
        {
            // The :hora_ini, :hora_fin and :executar_novamente parameters bind by name to the
            // model's properties of the same names.
            string sql = @"insert into GER_SCRIPTS_CONFIG 
                                      ( HORA_INI , 
                                        HORA_FIN , 
                                        EXECUTAR_NOVAMENTE)
                                values
                                      ( :hora_ini , 
                                        :hora_fin , 
                                        :executar_novamente )";
            Conexao.GetInstance().Execute<GerScriptConfigModel>(sql, model);
        }

        public void PutGerScriptsConfig(GerScriptConfigModel model)
        {
            // There is no WHERE clause, so every row gets the same values.
            string sql = @"update GER_SCRIPTS_CONFIG set  
                                 HORA_INI = :hora_ini, HORA_FIN = :hora_fin, EXECUTAR_NOVAMENTE = :executar_novamente ";

            Conexao.GetInstance().Execute<GerScriptConfigModel>(sql, model);
        }

        public void DeleteGerScriptsConfig()
        {
            // Once the table is empty, the runner's next window check inserts the default row
            // again.
            string sql = $" DELETE FROM GER_SCRIPTS_CONFIG";
            Conexao.GetInstance().ManipulasiData(sql);
        }
    }
}
