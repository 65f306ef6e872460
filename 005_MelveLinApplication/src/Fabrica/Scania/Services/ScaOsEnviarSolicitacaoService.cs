/*
 * Wraps ScaOsEnviarSolicitacaoModulo to read, create, change and delete the solicitation detail
 * rows of the outbound OS queue. Each method forwards its arguments and optional transaction to
 * the module and returns the module's result unchanged.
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
    public class ScaOsEnviarSolicitacaoService : BaseModulo
    {
        private readonly ScaOsEnviarSolicitacaoModulo bdModulo;

        public ScaOsEnviarSolicitacaoService() : this(null)
        {

        }

        /// <summary>
        /// Builds the database module over base.DbContext; the parameterless overload passes null.
        /// </summary>
        public ScaOsEnviarSolicitacaoService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            bdModulo = new ScaOsEnviarSolicitacaoModulo(base.DbContext);
        }

        public List<ScaOsEnviarSolicitacaoModel> ObterListaScaOsEnviarSolicitacao(IDbTransaction transaction = null) { return bdModulo.ObterListaScaOsEnviarSolicitacao(transaction); }
        /// <summary>
        /// Single-row lookups and updates identify the row with a ScaOsEnviarSolicitacaoBaseModel,
        /// while creation takes the full model.
        /// </summary>
        public ScaOsEnviarSolicitacaoModel ObterRegistroScaOsEnviarSolicitacao(ScaOsEnviarSolicitacaoBaseModel identificadorRegistro, IDbTransaction transaction = null) { return bdModulo.ObterRegistroScaOsEnviarSolicitacao(identificadorRegistro, transaction); }
        /// <summary>
        /// GravaFilaOSEnviar calls this for SOLICITACAO events with the header row's sequence,
        /// action, contact and solicitation number.
        /// </summary>
        public string CriaRegistroScaOsEnviarSolicitacao(ScaOsEnviarSolicitacaoModel registro, IDbTransaction transaction = null) { return bdModulo.CriaRegistroScaOsEnviarSolicitacao(registro, transaction); }
        public string AlteraRegistroScaOsEnviarSolicitacao(ScaOsEnviarSolicitacaoModel registro, ScaOsEnviarSolicitacaoBaseModel identificadorRegistro, IDbTransaction transaction = null) { return bdModulo.AlteraRegistroScaOsEnviarSolicitacao(registro, identificadorRegistro, transaction); }
        /// <summary>
        /// Deletion is by Sequencia alone, the same number that the queue header row carries.
        /// </summary>
        public string ExcluiRegistroScaOsEnviarSolicitacao(long Sequencia, IDbTransaction transaction = null) { return bdModulo.ExcluiRegistroScaOsEnviarSolicitacao(Sequencia, transaction); }
    }
}
