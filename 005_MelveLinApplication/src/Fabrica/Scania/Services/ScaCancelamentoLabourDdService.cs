/*
 * Creates ScaCancelamentoLabourDd records, finds one by its old labour id, tests whether an old
 * labour id exists, and sets the new labour id on a record chosen by its long id. Every call goes
 * to a ScaCancelamentoLabourDdModulo built from the DbContext held by BaseModulo.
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

    public class ScaCancelamentoLabourDdService : BaseModulo
    {
        private readonly ScaCancelamentoLabourDdModulo scaCancelamentoLabourDdBDModulo;

        /// <summary>
        /// Chains with a null context; the module is still created, from the inherited DbContext.
        /// </summary>
        public ScaCancelamentoLabourDdService() : this(null)
        {
        }

        public ScaCancelamentoLabourDdService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built from the inherited DbContext after the base constructor has stored the
            // context.
            scaCancelamentoLabourDdBDModulo = new ScaCancelamentoLabourDdModulo(DbContext);
        }

        #region ScaCancelamentoLabourDd.

        public string CriaRegistroScaCancelamentoLabourDd(ScaCancelamentoLabourDdModel registro, IDbTransaction transaction = null)
        {
            return scaCancelamentoLabourDdBDModulo.CriaRegistroScaCancelamentoLabourDd(registro, transaction);
        }

        /// <summary>
        /// The lookup key is the old labour id.
        /// </summary>
        public ScaCancelamentoLabourDdModel ObterRegistroScaCancelamentoLabourDdPorLabourId(string labouridOld, IDbTransaction transaction = null)
        {
            return scaCancelamentoLabourDdBDModulo.ObterRegistroScaCancelamentoLabourDdPorLabourId(labouridOld, transaction);
        }

        /// <summary>
        /// The record is selected by idCancelaLabourDd, its long key, and labouridNew is the value
        /// sent to the module for it.
        /// </summary>
        public string AtualizaLabourIdNew(long idCancelaLabourDd, string labouridNew, IDbTransaction transaction = null)
        {
            return scaCancelamentoLabourDdBDModulo.AtualizaLabourIdNew(idCancelaLabourDd, labouridNew, transaction);
        }

        public bool PossuiLabourIdAntigo(string labouridOld, IDbTransaction transaction = null)
        {
            return scaCancelamentoLabourDdBDModulo.PossuiLabourIdAntigo(labouridOld);
        }

        #endregion
    }

}
