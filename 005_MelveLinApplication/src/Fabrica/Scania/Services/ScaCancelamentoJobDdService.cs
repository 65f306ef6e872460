/*
 * Creates ScaCancelamentoJobDd records, looks one up by its old or its new job id, tests whether
 * an old job id is present, and sets the new job id on a record chosen by its long id. Every call
 * is handed to a ScaCancelamentoJobDdModulo, which is built from the DbContext that the base class
 * holds after construction.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{

    public class ScaCancelamentoJobDdService : BaseModulo
    {
        private readonly ScaCancelamentoJobDdModulo scaCancelamentoJobDdBDModulo;

        /// <summary>
        /// Chains with a null context; the module is still built, from the inherited DbContext
        /// property.
        /// </summary>
        public ScaCancelamentoJobDdService() : this(null)
        {
        }

        public ScaCancelamentoJobDdService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // The inherited DbContext is read after the base constructor has run, so the module
            // uses the context BaseModulo kept.
            scaCancelamentoJobDdBDModulo = new ScaCancelamentoJobDdModulo(DbContext);
        }

        #region ScaCancelamentoJobDd.

        public string CriaRegistroScaCancelamentoJobDd(ScaCancelamentoJobDdModel registro, IDbTransaction transaction = null)
        {
            return scaCancelamentoJobDdBDModulo.CriaRegistroScaCancelamentoJobDd(registro, transaction);
        }

        /// <summary>
        /// Keyed by the old job id; the lookup by the new job id is a separate method below.
        /// </summary>
        public ScaCancelamentoJobDdModel ObterRegistroScaCancelamentoJobDdPorJobId(string jobidOld, IDbTransaction transaction = null)
        {
            return scaCancelamentoJobDdBDModulo.ObterRegistroScaCancelamentoJobDdPorJobId(jobidOld, transaction);
        }

        /// <summary>
        /// jobidNew is passed to the module together with idCancelaJobDd, the long key of the
        /// record to change, and the module's string result is returned as is.
        /// </summary>
        public string AtualizaJobIdNew(long idCancelaJobDd, string jobidNew, IDbTransaction transaction = null)
        {
            return scaCancelamentoJobDdBDModulo.AtualizaJobIdNew(idCancelaJobDd, jobidNew, transaction);
        }

        public bool PossuiJobIdAntigo(string jobidOld, IDbTransaction transaction = null)
        {
            return scaCancelamentoJobDdBDModulo.PossuiJobIdAntigo(jobidOld);
        }

        public ScaCancelamentoJobDdModel ObterRegistroScaCancelamentoJobDdPorJobIdNew(string jobidNew, IDbTransaction transaction = null)
        {
            return scaCancelamentoJobDdBDModulo.ObterRegistroScaCancelamentoJobDdPorJobIdNew(jobidNew, transaction);
        }

        #endregion
    }

}
