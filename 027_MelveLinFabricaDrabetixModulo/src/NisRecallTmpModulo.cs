/*
 * Empties the NIS_RECALL_TMP staging table with one DELETE and reports the outcome as a Portuguese
 * message rather than as a count.
 */
using System;
using System.Data;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    public class NisRecallTmpModulo : BaseModulo
    {
        public NisRecallTmpModulo() : this(null) { }
        public NisRecallTmpModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
        public string ExcluiRegistrosNisRecallTmp(IDbTransaction transaction = null)
        {

            var query = "DELETE FROM NIS_RECALL_TMP";

            try
            {
                var resExcluir = DbContext.Execute(query, null, transaction);

                // A positive count produces a message that includes the number of rows removed.
                // Zero, as on an already empty table, returns the fixed "nothing deleted" text and
                // is not treated as an error.
                if (resExcluir > 0)
                {
                    return $"{resExcluir.ToString()} registro(s) excluído(s) com sucesso";
                }

                return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                // Any database failure is rethrown as BeltaroException with code 412 and the full
                // original exception text in the message.
                throw new BeltaroException("Erro ao excluir registro na tabela 'NIS_RECALL_TMP'." + ex.ToString(), null, 412);
            }
        }

    }
}
