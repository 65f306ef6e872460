/*
 * Looks up the DESCRICAO text in HON_INCONSISTENCIA_RECALL for one inconsistency code.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Data;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    public class HonInconsistenciaRecallModulo : BaseModulo
    {
        public HonInconsistenciaRecallModulo() : this(null) { }
        public HonInconsistenciaRecallModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The INCONSISTENCIA column goes through CNPUtils.Trim together with the
        /// DbContext.IsOracle() flag, so the SQL text depends on the database kind. The parameter
        /// value is sent as given.
        /// </summary>
        public string ObterDescricao(string pInconsistencia, IDbTransaction transaction = null)
        {
            string cmdText = @" Select DESCRICAO
                                    From HON_INCONSISTENCIA_RECALL
                                    Where "+CNPUtils.Trim("INCONSISTENCIA", DbContext.IsOracle())+ " = :Inconsistencia";

            return DbContext.ExecuteScalar<string>(cmdText, new { Inconsistencia = pInconsistencia }, transaction);
        }
    }
}
