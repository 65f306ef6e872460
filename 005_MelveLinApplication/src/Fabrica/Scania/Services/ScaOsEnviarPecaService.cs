using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Service for the part detail rows of the outgoing queue (SCA_OS_ENVIAR_PECA), keyed by the
    /// header row's sequence; each method passes its call straight to the data module.
    /// </summary>
    public class ScaOsEnviarPecaService : BaseModulo
    {
        private readonly ScaOsEnviarPecaModulo bdModulo;

        public ScaOsEnviarPecaService() : this(null)
        {

        }

        /// <summary>
        /// The data module shares this DbContext, so its writes can take part in the caller's
        /// transaction.
        /// </summary>
        public ScaOsEnviarPecaService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            bdModulo = new ScaOsEnviarPecaModulo(base.DbContext);
        }

        public ScaOsEnviarPecaModel ObterRegistroScaOsEnviarPeca(ScaOsEnviarPecaBaseModel identificadorRegistro, IDbTransaction transaction = null) { return bdModulo.ObterRegistroScaOsEnviarPeca(identificadorRegistro, transaction); }
        public string CriaRegistroScaOsEnviarPeca(ScaOsEnviarPecaModel registro, IDbTransaction transaction = null) { return bdModulo.CriaRegistroScaOsEnviarPeca(registro, transaction); }
    }
}
