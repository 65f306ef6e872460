/*
 * Reads, inserts, updates and deletes rows of CAC_CAA_SCRIPT through the inherited DbContext, and
 * works on any TIPO the caller gives. Listing filters by one type letter and sorts by description.
 * The insert and update pass the whole model as named parameters, matched by property name. Only
 * the delete runs inside an explicit transaction, so it can turn a database failure into a
 * user-facing error.
 */
using Dapper;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.CRM.Modulo
{
    public class CacCaaScriptModulo : BaseModulo
    {
        public CacCaaScriptModulo() { }
        /// <summary>
        /// The type defaults to 'F', so a call with no argument lists only the 'F' rows.
        /// </summary>
        public List<CacCaaScriptModel> ObterConfigScript(char tipo = 'F')
        {
            var sql = @"  select CODIGO as Codigo, 
                                            DESCRICAO as Descricao,  
                                            CONTEUDO as Conteudo, 
                                            TIPO as Tipo, 
                                            SCRIPT_QUESTIONARIO as ScriptQuestionario
                                       from CAC_CAA_SCRIPT 
                                       where TIPO = :tipo order by DESCRICAO";


            return base.DbContext.ObterLista<CacCaaScriptModel>(sql, new { tipo = tipo });
        }

        /// <summary>
        /// CODIGO is not taken from the model but computed inside the same statement as the current
        /// maximum plus one. On an empty table COALESCE turns the null MAX into 0, so the first row
        /// gets code 1; with codes 1, 2 and 5 present, the new row gets 6.
        /// </summary>
        public void GravarConfigScriptFAA(CacCaaScriptModel model)
        {
            var sql = @"insert into CAC_CAA_SCRIPT
                          (CODIGO, DESCRICAO, CONTEUDO, TIPO, SCRIPT_QUESTIONARIO) values 
                          ( (select COALESCE(MAX(CODIGO),0)+1 from CAC_CAA_SCRIPT), :Descricao, :Conteudo, :Tipo , :ScriptQuestionario )";

            base.DbContext.Execute(sql, model);
        }

        public void AlterarConfigScriptFAA(CacCaaScriptModel model)
        {
            // CODIGO is both set and matched by the same :Codigo value, so the key never changes
            // and the model must already carry the code of an existing row.
            var sql = @"update CAC_CAA_SCRIPT set
                              CODIGO = :Codigo, 
                              DESCRICAO = :Descricao,  
                              CONTEUDO = :Conteudo, 
                              TIPO = :Tipo, 
                              SCRIPT_QUESTIONARIO = :ScriptQuestionario
                            where CODIGO = :Codigo";


            base.DbContext.Execute(sql, model);
        }

        public string DeletarConfigScriptFAA(int Codigo)
        {
            // Commits only when at least one row was removed and rolls back on zero rows, so each
            // path ends the transaction it opened.
            var _transactionContext = DbContext.BeginTrasaction();
            try
            {
                var sql = @"DELETE FROM CAC_CAA_SCRIPT WHERE CODIGO = :Codigo";

                int rows = DbContext.Execute(sql, new { Codigo }, _transactionContext);
                if (rows > 0)
                {
                    DbContext.CommitTransaction();
                    return "Registro excluído com sucesso";
                }
                else
                {
                    DbContext.RollbackTransaction();
                    return "Nenhum registro foi excluído";
                }
            }
            catch
            {
                // Any exception is reported as a reference-integrity error with status 412,
                // whatever its real cause.
                DbContext.RollbackTransaction();
                throw new BeltaroException("Não foi possível excluir o registro, pois o mesmo é utilizado em outras tabelas do sistema.", null, 412);

            }

        }
    }
}
