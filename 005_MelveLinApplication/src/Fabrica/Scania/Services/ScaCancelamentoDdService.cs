/*
 * Forwards listing, lookup, create, alter and filter queries on ScaCancelamentoDd records to a
 * ScaCancelamentoDdModulo and returns the module's results unchanged. The database context comes
 * in through the constructor and is handed to BaseModulo. It is then read back through the
 * inherited DbContext property to build the module, so the service and its module share one
 * context. Every method passes its optional transaction through unchanged.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaCancelamentoDdService : BaseModulo
    {
        private readonly ScaCancelamentoDdModulo modulo;

        /// <summary>
        /// The parameterless form chains to the other constructor with a null context, so the
        /// module receives whatever the base class exposes after being given null.
        /// </summary>
        public ScaCancelamentoDdService() : this(null)
        {

        }

        public ScaCancelamentoDdService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Uses the inherited DbContext rather than the parameter, so the value the base
            // constructor kept is the one the module gets.
            modulo = new ScaCancelamentoDdModulo(DbContext);
        }

        public List<ScaCancelamentoDdModel> ListaRegistrosScaCancelamentoDd(IDbTransaction transaction = null)
        {
            return modulo.ListaRegistrosScaCancelamentoDd(transaction);
        }

        public ScaCancelamentoDdModel ObtemRegistroScaCancelamentoDd(ScaCancelamentoDdBaseModel identificador, IDbTransaction transaction = null)
        {
            return modulo.ObtemRegistroScaCancelamentoDd(identificador, transaction);
        }

        public string CriaRegistroScaCancelamentoDd(ScaCancelamentoDdModel registro, IDbTransaction transaction = null)
        {
            return modulo.CriaRegistroScaCancelamentoDd(registro, transaction);
        }

        public string AlteraRegistroScaCancelamentoDd(ScaCancelamentoDdModel novosDadosRegistro, ScaCancelamentoDdBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return modulo.AlteraRegistroScaCancelamentoDd(novosDadosRegistro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Filtering uses a ScaExclusaoOsFiltroRequest, and the module returns a list of the
        /// matching records.
        /// </summary>
        public List<ScaCancelamentoDdModel> ObtemRegistroScaCancelamentoDdFiltro(ScaExclusaoOsFiltroRequest filtro, IDbTransaction transaction = null)
        {
            return modulo.ObtemRegistroScaCancelamentoDdFiltro(filtro, transaction);
        }

        /// <summary>
        /// Looks up a record by its old workorder within one empresa and revenda; the next method
        /// is the reverse lookup keyed by the new workorder.
        /// </summary>
        public ScaCancelamentoDdModel BuscaWorkorderNewScaCancelamentoDd(int empresa, int revenda, string workorderOld, IDbTransaction transaction = null)
        {
            return modulo.BuscaWorkorderNewScaCancelamentoDd(empresa, revenda, workorderOld, transaction);
        }
        public ScaCancelamentoDdModel ObterScaCancelamentoDdPorWorkOrderNew(int empresa, int revenda, string workorderNew, IDbTransaction transaction = null)
        {
            return modulo.ObterScaCancelamentoDdPorWorkOrderNew(empresa, revenda, workorderNew, transaction);
        }
    }

}
