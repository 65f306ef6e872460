/*
 * Exposes read, create, update and delete operations for guarantee product-factor records. Each
 * one forwards its arguments unchanged to one ScaDadosGarantiaProdFatorModulo instance built at
 * construction and returns its result as is. Every method takes an optional transaction that goes
 * straight to the module, so callers can group several of these calls in one unit of work.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaDadosGarantiaProdFatorService :BaseModulo
    {
        private readonly ScaDadosGarantiaProdFatorModulo modulo;
        
		/// <summary>
		/// Chains to the other constructor with a null context, so the module is then built from
		/// whatever DbContext the base class holds.
		/// </summary>
		public ScaDadosGarantiaProdFatorService(): this((IMelveLinDbContext)null) {}
        public ScaDadosGarantiaProdFatorService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built from the inherited DbContext property rather than the raw parameter, so the
            // module works on the same context the base class exposes.
            modulo = new ScaDadosGarantiaProdFatorModulo(DbContext);
        }

        public List<ScaDadosGarantiaProdFatorModel> ObterListaScaDadosGarantiaProdFator(IDbTransaction transaction = null)
        {
            return modulo.ObterListaScaDadosGarantiaProdFator(transaction);
        }

        public ScaDadosGarantiaProdFatorModel ObterRegistroScaDadosGarantiaProdFator(ScaDadosGarantiaProdFatorBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaDadosGarantiaProdFator(identificadorRegistro, transaction);
        }

        /// <summary>
        /// Unlike the single-row lookup above, this takes a guarantee identifier model and returns
        /// a list of all factor rows the module matches for it.
        /// </summary>
        public List<ScaDadosGarantiaProdFatorModel> ObterRegistroScaDadosGarantiaProdFatorIDGarantia(ScaDadosGarantiaProdFatorIdGarantiaModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return modulo.ObterRegistroScaDadosGarantiaProdFatorIDGarantia(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaDadosGarantiaProdFator(ScaDadosGarantiaProdFatorModel registro, IDbTransaction transaction = null)
        {

            return modulo.CriaRegistroScaDadosGarantiaProdFator(registro, transaction);
        }

        public string AlteraRegistroScaDadosGarantiaProdFator(ScaDadosGarantiaProdFatorBaseModel identificadorRegistro, ScaDadosGarantiaProdFatorModel registro, IDbTransaction transaction = null)
        {
            return modulo.AlteraRegistroScaDadosGarantiaProdFator(identificadorRegistro, registro, transaction);
        }

        /// <summary>
        /// Deletes by the single row key, while the next method deletes by guarantee id; both
        /// return the module's status string unchanged.
        /// </summary>
        public string ExcluiRegistroScaDadosGarantiaProdFator(long IdGarantiaProdFator, IDbTransaction transaction = null)
        {
            return modulo.ExcluiRegistroScaDadosGarantiaProdFator(IdGarantiaProdFator, transaction);
        }

        public string ExcluiRegistroScaDadosGarantiaProdFatorIdGarantia(long IdGarantia, IDbTransaction transaction = null)
        {
            return modulo.ExcluiRegistroScaDadosGarantiaProdFatorIdGarantia(IdGarantia, transaction);
        }
    }
}
