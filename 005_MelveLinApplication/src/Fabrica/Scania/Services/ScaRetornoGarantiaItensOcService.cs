/*
 * Exposes ScaRetornoGarantiaItensOc records through a service in which every method is a one-line
 * pass-through to a single ScaRetornoGarantiaItensOcModulo, returning the module's list, model,
 * string or id unchanged. Queries and writes happen in the module; this class adds only
 * construction and the optional transaction argument, which defaults to null and is passed on as
 * given.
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
    public class ScaRetornoGarantiaItensOcService : BaseModulo
    {
        /// <summary>
        /// Created once per service instance from the base's DbContext and never replaced, since it
        /// is readonly.
        /// </summary>
        private readonly ScaRetornoGarantiaItensOcModulo bdModulo;
        /// <summary>
        /// Parameterless form for callers without a context; it passes null to the base
        /// constructor.
        /// </summary>
        public ScaRetornoGarantiaItensOcService() : this(null) { }

        public ScaRetornoGarantiaItensOcService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            bdModulo = new ScaRetornoGarantiaItensOcModulo(DbContext);
        }
        public List<ScaRetornoGarantiaItensOcModel> ObterListaScaRetornoGarantiaItensOc(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaRetornoGarantiaItensOc(transaction);
        }
        public ScaRetornoGarantiaItensOcModel ObterRegistroScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensOcBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaRetornoGarantiaItensOc(identificadorRegistro, transaction);
        }
        public string CriaRegistroScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensOcModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaRetornoGarantiaItensOc(registro, transaction);
        }
        public string AlteraRegistroScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensOcModel registro, ScaRetornoGarantiaItensOcBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaRetornoGarantiaItensOc(registro, identificadorRegistro, transaction);
        }
        public string ExcluiRegistroScaRetornoGarantiaItensOc(long IdRetornoGarantiaItensOc, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaRetornoGarantiaItensOc(IdRetornoGarantiaItensOc, transaction);
        }

        /// <summary>
        /// Looks up by a ScaRetornoGarantiaItensBuscaItemOcRequest and returns a base model rather
        /// than a bare id; what that model carries is decided by the module.
        /// </summary>
        public ScaRetornoGarantiaItensOcBaseModel ObterIdGarantiaItensOcScaRetornoGarantiaItensOc(ScaRetornoGarantiaItensBuscaItemOcRequest identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterIdGarantiaItensOcScaRetornoGarantiaItensOc(identificadorRegistro, transaction);
        }

        /// <summary>
        /// Returns the id found by the module as a long; no default or fallback is applied here.
        /// </summary>
        public long ObterScaRetornoGarantiaItensOcIdPorTipoSeqRowid(ScaRetornoGarantiaItensOcRequest request, IDbTransaction transaction = null)
        {
            return bdModulo.ObterScaRetornoGarantiaItensOcIdPorTipoSeqRowid(request, transaction);
        }
    }
}
