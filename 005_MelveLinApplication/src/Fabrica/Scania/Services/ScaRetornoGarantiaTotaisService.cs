/*
 * Wraps data access for ScaRetornoGarantiaTotais records: each public method is a direct call to
 * one ScaRetornoGarantiaTotaisModulo with the same arguments, and its result is returned
 * untouched. The extra lookup takes a ScaRetornoGarantiaItensBuscaTotaisRequest and returns a base
 * model. Every method accepts an optional IDbTransaction, null by default, which is passed on as
 * given.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;


namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaRetornoGarantiaTotaisService : BaseModulo
    {
        /// <summary>
        /// Single module instance, readonly, created in the constructor from the base's context.
        /// </summary>
        private readonly ScaRetornoGarantiaTotaisModulo bdModulo;
        /// <summary>
        /// Supplies null as the context, leaving the base constructor to handle it.
        /// </summary>
        public ScaRetornoGarantiaTotaisService() : this(null) { }

        public ScaRetornoGarantiaTotaisService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // DbContext here is the base property, already set by the time this body runs.
            bdModulo = new ScaRetornoGarantiaTotaisModulo(DbContext);
        }
        public List<ScaRetornoGarantiaTotaisModel> ObterListaScaRetornoGarantiaTotais(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaRetornoGarantiaTotais(transaction);
        }
        public ScaRetornoGarantiaTotaisModel ObterRegistroScaRetornoGarantiaTotais(ScaRetornoGarantiaTotaisBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaRetornoGarantiaTotais(identificadorRegistro, transaction);
        }
        public string CriaRegistroScaRetornoGarantiaTotais(ScaRetornoGarantiaTotaisModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaRetornoGarantiaTotais(registro, transaction);
        }
        public string AlteraRegistroScaRetornoGarantiaTotais(ScaRetornoGarantiaTotaisModel registro, ScaRetornoGarantiaTotaisBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaRetornoGarantiaTotais(registro, identificadorRegistro, transaction);
        }
        /// <summary>
        /// Deletion is by long id alone; the module's string reply is returned as is.
        /// </summary>
        public string ExcluiRegistroScaRetornoGarantiaTotais(long IdRetornoGarantiaTotais, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaRetornoGarantiaTotais(IdRetornoGarantiaTotais, transaction);
        }

        /// <summary>
        /// The search request type is shared with the item services' naming but is the Totais
        /// variant; the base model returned is whatever the module fills.
        /// </summary>
        public ScaRetornoGarantiaTotaisBaseModel ObterIdGarantiaTotaisScaRetornoGarantiaTotais(ScaRetornoGarantiaItensBuscaTotaisRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdGarantiaTotaisScaRetornoGarantiaTotais(identificadorRegistro, transaction);
        }
    }
}
