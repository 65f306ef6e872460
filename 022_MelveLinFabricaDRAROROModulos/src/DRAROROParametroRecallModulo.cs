/*
 * Reads the recall URL kept per company in DRARORO_PARAMETRO_RECALL, keyed only by EMPRESA,
 * optionally inside a caller's transaction.
 */
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using System.Data;

namespace MelveLin.Fabrica.DRARORO.Modulos
{
    public class DRAROROParametroRecallModulo : Infra.Modulos.BaseModulo
    {
        private const string SELECT_URL_RECALL = "Select URL_RECALL From DRARORO_PARAMETRO_RECALL Where EMPRESA = :Empresa";

        public DRAROROParametroRecallModulo() : this(null)
        {
        }

        public DRAROROParametroRecallModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        public string ObterUrlRecall(int pEmpresa, IDbTransaction transaction = null)
        {
            // Returns the raw column value for the company's row, with no check or fallback.
            return this.DbContext.ObterScalar<string>(SELECT_URL_RECALL, new { Empresa = pEmpresa }, transaction);
        }
    }
}
