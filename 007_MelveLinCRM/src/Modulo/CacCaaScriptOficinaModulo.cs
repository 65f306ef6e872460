/*
 * Manages only the CAC_CAA_SCRIPT rows of type 'C', and each statement hard-codes that type, so
 * other types cannot be listed, changed or deleted through it. Every method writes its SQL into
 * the shared field sql before running it. Concurrent calls on one instance would therefore
 * overwrite each other's text. The update builds its statement from whichever optional fields the
 * model carries.
 */
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelveLin.DTO.Models.CRM;
using Dapper;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;

namespace MelveLin.CRM.Modulo
{
    public class CacCaaScriptOficinaModulo : BaseModulo
    {
        private string sql;
        public List<CacCaaScriptModel> ObterConfigScript()
        {
            // The lower-case aliases still map onto the model's properties because Dapper matches
            // column names to property names without regard to case.
            sql = @"select CODIGO              as codigo,
                            DESCRICAO           as descricao,
                            CONTEUDO            as conteudo,
                            TIPO                as tipo,
                            SCRIPT_QUESTIONARIO as scriptQuestionario
                       from CAC_CAA_SCRIPT
                      where TIPO = 'C'
                   order by CODIGO";
            return DbContext.ObterLista<CacCaaScriptModel>(sql);
        }

        public void GravarConfigScript(CacCaaScriptModel model)
        {

            sql = @"insert into CAC_CAA_SCRIPT ( CODIGO, 
                                                  DESCRICAO,
                                                  CONTEUDO,
                                                  TIPO,
                                                  SCRIPT_QUESTIONARIO)
                          values                ((select COALESCE(MAX(CODIGO),0)+1 from CAC_CAA_SCRIPT),
                                                 :Descricao,
                                                 :Conteudo,
                                                 :Tipo,
                                                 :ScriptQuestionario)";
            // The type is forced to 'C' before execution, so whatever Tipo the caller set is
            // replaced; codes are numbered as MAX+1 over the whole table, shared with other types.
            model.Tipo = 'C';
            DbContext.Execute(sql, model);
        }

        public void AlterarConfigScript(CacCaaScriptModel model)
        {
            // DESCRICAO is always written. An empty or null Conteudo, or a null
            // ScriptQuestionario, leaves that column as it is rather than clearing it.
            sql = @" update CAC_CAA_SCRIPT set DESCRICAO = :Descricao ";

            if (!String.IsNullOrEmpty(model.Conteudo))
            {
                sql += " ,CONTEUDO = :Conteudo ";
            }
            if (model.ScriptQuestionario != null)
            {
                sql += " ,SCRIPT_QUESTIONARIO = :ScriptQuestionario ";
            }

            sql += " where TIPO = 'C' ";
            sql += " and CODIGO = :Codigo ";

            DbContext.Execute(sql, model);
        }

        /// <summary>
        /// Returns a message instead of throwing when nothing matched, for example when the code
        /// exists but belongs to another type.
        /// </summary>
        public string ExcluirConfigScript(int Codigo)
        {
            sql = @"delete from CAC_CAA_SCRIPT where TIPO = 'C' and CODIGO = :Codigo";

            int rows = DbContext.Execute(sql, new { Codigo });

            if (rows > 0)
            {
                return "Registro excluído com sucesso";
            }
            else
            {
                DbContext.RollbackTransaction();
                return "Nenhum registro foi excluído";
            }
        }
    }
}
