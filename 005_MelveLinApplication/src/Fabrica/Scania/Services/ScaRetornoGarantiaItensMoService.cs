/*
 * Forwards create, read, update and delete calls for ScaRetornoGarantiaItensMo records, plus three
 * lookups, to one ScaRetornoGarantiaItensMoModulo. Every public method passes its arguments
 * through unchanged and returns the module's result as is, so all data access lives in the module.
 * The module is built once in the constructor from the context held by BaseModulo. Each method
 * takes an optional IDbTransaction that defaults to null; it is handed on without being opened,
 * committed or inspected here.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;


namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaRetornoGarantiaItensMoService : BaseModulo
    {
        /// <summary>
        /// Set only in the constructor and readonly, so every call on one service instance goes
        /// through the same module and context.
        /// </summary>
        private readonly ScaRetornoGarantiaItensMoModulo bdModulo;
        /// <summary>
        /// Chains to the context constructor with null, so the module is built from whatever
        /// DbContext the base constructor sets.
        /// </summary>
        public ScaRetornoGarantiaItensMoService() : this(null) { }

        public ScaRetornoGarantiaItensMoService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Uses the DbContext property, read after base(dbContext) has run, so the module gets
            // the base's value rather than the raw argument.
            bdModulo = new ScaRetornoGarantiaItensMoModulo(DbContext);
        }
        public List<ScaRetornoGarantiaItensMoModel> ObterListaScaRetornoGarantiaItensMo(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaRetornoGarantiaItensMo(transaction);
        }
        public ScaRetornoGarantiaItensMoModel ObterRegistroScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensMoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaRetornoGarantiaItensMo(identificadorRegistro, transaction);
        }
        public string CriaRegistroScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensMoModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaRetornoGarantiaItensMo(registro, transaction);
        }
        public string AlteraRegistroScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensMoModel registro, ScaRetornoGarantiaItensMoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaRetornoGarantiaItensMo(registro, identificadorRegistro, transaction);
        }
        /// <summary>
        /// Deletes by numeric id only; the returned string comes from the module and is not checked
        /// here.
        /// </summary>
        public string ExcluiRegistroScaRetornoGarantiaItensMo(long IdRetornoGarantiaItensMo, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaRetornoGarantiaItensMo(IdRetornoGarantiaItensMo, transaction);
        }

        public ScaRetornoGarantiaItensMoBaseModel ObterIdGarantiaItensMoScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensBuscaItemMoRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdGarantiaItensMoScaRetornoGarantiaItensMo(identificadorRegistro, transaction);
        }
        /// <summary>
        /// The approved value is the module's double, returned with no rounding or conversion here.
        /// </summary>
        public double RetornaValorAprovadoScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensBuscaItemMoRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.RetornaValorAprovadoScaRetornoGarantiaItensMo(identificadorRegistro, transaction);
        }

        /// <summary>
        /// The long id comes straight from the module; no fallback value is applied when nothing
        /// matches.
        /// </summary>
        public long ObterScaRetornoGarantiaItensMoIdPorMoSeqRowid(ScaRetornoGarantiaItensMoRequest request, IDbTransaction transaction = null)
        {
            return bdModulo.ObterScaRetornoGarantiaItensMoIdPorMoSeqRowid(request, transaction);
        }
    }
}
