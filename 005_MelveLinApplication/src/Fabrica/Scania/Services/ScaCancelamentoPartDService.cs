/*
 * Creates ScaCancelamentoPartDd records, finds one by its old part id, tests whether an old part
 * id exists, and sets the new part id on a record chosen by its long id. All calls go to a
 * ScaCancelamentoPartDdModulo built from the DbContext held by BaseModulo, and each one passes the
 * caller's optional transaction through.
 */
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{

    public class ScaCancelamentoPartDService : BaseModulo
    {
        private readonly ScaCancelamentoPartDdModulo scaCancelamentoPartDdBDModulo;

        /// <summary>
        /// Chains with a null context; the module is still built, from the inherited DbContext.
        /// </summary>
        public ScaCancelamentoPartDService() : this(null)
        {
        }

        public ScaCancelamentoPartDService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            scaCancelamentoPartDdBDModulo = new ScaCancelamentoPartDdModulo(DbContext);
        }

        #region ScaCancelamentoPartDd.

        public string CriaRegistroScaCancelamentoPartDd(ScaCancelamentoPartDdModel registro, IDbTransaction transaction = null)
        {
            return scaCancelamentoPartDdBDModulo.CriaRegistroScaCancelamentoPartDd(registro, transaction);
        }

        /// <summary>
        /// The lookup key is the old part id.
        /// </summary>
        public ScaCancelamentoPartDdModel ObterRegistroScaCancelamentoPartDdPorPartId(string partidOld, IDbTransaction transaction = null)
        {
            return scaCancelamentoPartDdBDModulo.ObterRegistroScaCancelamentoPartDdPorPartId(partidOld, transaction);
        }
        /// <summary>
        /// idCancelaPartDd is the long key of the record, and partidNew is the value sent to the
        /// module for it.
        /// </summary>
        public string AtualizaPartIdNew(long idCancelaPartDd, string partidNew, IDbTransaction transaction = null)
        {
            return scaCancelamentoPartDdBDModulo.AtualizaPartIdNew(idCancelaPartDd, partidNew, transaction);
        }

        /// <summary>
        /// Returns the module's answer on whether partidOld is present, passing the caller's
        /// transaction along with it.
        /// </summary>
        public bool PossuiPartIdAntigo(string partidOld, IDbTransaction transaction = null)
        {
            return scaCancelamentoPartDdBDModulo.PossuiPartIdAntigo(partidOld, transaction);
        }

        #endregion
    }

}
