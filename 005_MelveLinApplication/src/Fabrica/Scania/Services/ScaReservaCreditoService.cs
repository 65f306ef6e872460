/*
 * Passes ScaReservaCredito requests straight to a module bound to the context given at
 * construction, with no checks of its own. Listing goes by company and dealer, reads and updates
 * by a base identifier model, and deletion by company, dealer and contact. Every method forwards
 * an optional transaction.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.ScaReservaCredito;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaReservaCreditoService : BaseModulo
    {
        /// <summary>
        /// Chains with a null context, which is then handed to the module unchanged.
        /// </summary>
        public ScaReservaCreditoService() : this(null) { }

        /// <summary>
        /// The module is created with the context given to the constructor, so database access
        /// uses that context when no transaction is supplied with a call.
        /// </summary>
        private readonly ScaReservaCreditoModulo modulo;

        public ScaReservaCreditoService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Uses the constructor argument rather than base.DbContext, unlike
            // ScaRemessaCwsService.
            modulo = new ScaReservaCreditoModulo(dbContext);
        }

        public List<ScaReservaCreditoModel> ObterListaScaReservaCredito(int empresa, int revenda, System.Data.IDbTransaction transaction = null)
        {
            return modulo.ObterListaScaReservaCredito(empresa, revenda, transaction);
        }

        public ScaReservaCreditoModel ObterRegistroScaReservaCredito(ScaReservaCreditoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaReservaCredito(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaReservaCredito(ScaReservaCreditoModel registro, System.Data.IDbTransaction transaction = null)
        {
            return modulo.CriaRegistroScaReservaCredito(registro, transaction);
        }

        public string AlteraRegistroScaReservaCredito(ScaReservaCreditoModel registro, ScaReservaCreditoBaseModel identificadorRegistro, System.Data.IDbTransaction transaction = null)
        {
            return modulo.AlteraRegistroScaReservaCredito(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Deletes by contact number within company and dealer, not by the identifier model used
        /// for reads and updates.
        /// </summary>
        public string ExcluiRegistroScaReservaCredito(int Empresa, int Revenda, long Contato, System.Data.IDbTransaction transaction = null)
        {
            return modulo.ExcluiRegistroScaReservaCredito(Empresa, Revenda, Contato, transaction);
        }

    }
}
