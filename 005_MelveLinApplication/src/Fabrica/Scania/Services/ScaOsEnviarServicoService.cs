/*
 * Wraps ScaOsEnviarServicoModulo to read, create, change and delete the service detail rows of the
 * outbound OS queue. Each public method forwards its arguments and optional transaction to the
 * module and returns the module's result unchanged.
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
    public class ScaOsEnviarServicoService : BaseModulo
    {
        private readonly ScaOsEnviarServicoModulo bdModulo;

        public ScaOsEnviarServicoService() : this(null)
        {

        }

        /// <summary>
        /// The database module is built over base.DbContext and so shares the context given here;
        /// the parameterless overload passes null.
        /// </summary>
        public ScaOsEnviarServicoService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            bdModulo = new ScaOsEnviarServicoModulo(base.DbContext);
        }

        public List<ScaOsEnviarServicoModel> ObterListaScaOsEnviarServico(IDbTransaction transaction = null) { return bdModulo.ObterListaScaOsEnviarServico(transaction); }
        public ScaOsEnviarServicoModel ObterRegistroScaOsEnviarServico(ScaOsEnviarServicoModel identificadorRegistro, IDbTransaction transaction = null) { return bdModulo.ObterRegistroScaOsEnviarServico(identificadorRegistro, transaction); }
        /// <summary>
        /// GravaFilaOSEnviar calls this with the header's sequence, so the detail row carries the
        /// same Sequencia as its queue header.
        /// </summary>
        public string CriaRegistroScaOsEnviarServico(ScaOsEnviarServicoModel registro, IDbTransaction transaction = null) { return bdModulo.CriaRegistroScaOsEnviarServico(registro, transaction); }
        /// <summary>
        /// Takes the new values and a separate identifier model that selects the row to change.
        /// </summary>
        public string AlteraRegistroScaOsEnviarServico(ScaOsEnviarServicoModel registro, ScaOsEnviarServicoModel identificadorRegistro, IDbTransaction transaction = null) { return bdModulo.AlteraRegistroScaOsEnviarServico(registro, identificadorRegistro, transaction); }
        public string ExcluiRegistroScaOsEnviarServico(long Sequencia, IDbTransaction transaction = null) { return bdModulo.ExcluiRegistroScaOsEnviarServico(Sequencia, transaction); }
    }
}
