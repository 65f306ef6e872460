/*
 * Routes work on ScaRetornoGarantiaItensPec records to one ScaRetornoGarantiaItensPecModulo:
 * listing, fetching by identifier model, creating, altering, deleting by id, finding an identifier
 * from a search request and reading an approved value. No method here holds logic of its own; each
 * forwards its arguments, including an optional IDbTransaction defaulting to null, and returns the
 * module's result unchanged.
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
    public class ScaRetornoGarantiaItensPecService : BaseModulo
    {
        /// <summary>
        /// The one module this service uses, built in the constructor and readonly afterward.
        /// </summary>
        private readonly ScaRetornoGarantiaItensPecModulo bdModulo;
        /// <summary>
        /// Passes null as the context; the base constructor decides what DbContext then holds.
        /// </summary>
        public ScaRetornoGarantiaItensPecService() : this(null) { }

        public ScaRetornoGarantiaItensPecService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Built from DbContext after the base constructor has run, not from the dbContext
            // argument directly.
            bdModulo = new ScaRetornoGarantiaItensPecModulo(DbContext);
        }
        public List<ScaRetornoGarantiaItensPecModel> ObterListaScaRetornoGarantiaItensPec(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaRetornoGarantiaItensPec(transaction);
        }
        public ScaRetornoGarantiaItensPecModel ObterRegistroScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensPecBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaRetornoGarantiaItensPec(identificadorRegistro, transaction);
        }
        public string CriaRegistroScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensPecModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaRetornoGarantiaItensPec(registro, transaction);
        }
        public string AlteraRegistroScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensPecModel registro, ScaRetornoGarantiaItensPecBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaRetornoGarantiaItensPec(registro, identificadorRegistro, transaction);
        }
        /// <summary>
        /// The id parameter is passed to the module as given, and the string result is returned
        /// unchanged.
        /// </summary>
        public string ExcluiRegistroScaRetornoGarantiaItensPec(long IdRetornoGarantiaItensMat, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaRetornoGarantiaItensPec(IdRetornoGarantiaItensMat, transaction);
        }


        /// <summary>
        /// This lookup and RetornaValorAprovadoScaRetornoGarantiaItensPec take the same
        /// ScaRetornoGarantiaItensBuscaItemPecRequest type, so one request object can be passed to
        /// each in turn.
        /// </summary>
        public ScaRetornoGarantiaItensPecBaseModel ObterIdGarantiaItensPecScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensBuscaItemPecRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdGarantiaItensPecScaRetornoGarantiaItensPec(identificadorRegistro, transaction);
        }
        public double RetornaValorAprovadoScaRetornoGarantiaItensPec(ScaRetornoGarantiaItensBuscaItemPecRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.RetornaValorAprovadoScaRetornoGarantiaItensPec(identificadorRegistro, transaction);
        }
    }
}
