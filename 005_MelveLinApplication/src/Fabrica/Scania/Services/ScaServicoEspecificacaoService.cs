/*
 * Passes list, fetch, create, alter and delete calls for ScaServicoEspecificacao records to one
 * ScaServicoEspecificacaoModulo and returns its results unchanged. Unlike the other services here,
 * listing is filtered by an empresa argument, and deletion takes the pair Empresa and Servico
 * rather than one long id.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;

#nullable enable
namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaServicoEspecificacaoService : BaseModulo
    {

        private readonly ScaServicoEspecificacaoModulo bdModulo;

        public ScaServicoEspecificacaoService() : this(null!) { }

        /// <summary>
        /// The parameter is nullable, but base(dbContext!) suppresses the warning instead of
        /// checking for null.
        /// </summary>
        public ScaServicoEspecificacaoService(IMelveLinDbContext? dbContext) : base(dbContext!)
        {
            // Builds the module from the raw dbContext argument, not from the base's DbContext
            // property that the other services use.
            bdModulo = new ScaServicoEspecificacaoModulo(dbContext!);
        }

        /// <summary>
        /// Defaults to null! so this non-nullable IDbTransaction parameter can be omitted without a
        /// compiler warning.
        /// </summary>
        public List<ScaServicoEspecificacaoCodModel> ObterListaScaServicoEspecificacao(int empresa, IDbTransaction transaction = null!)
        {
            return bdModulo.ObterListaScaServicoEspecificacao(empresa, transaction);
        }

        public ScaServicoEspecificacaoCodModel ObterRegistroScaServicoEspecificacao(ScaServicoEspecificacaoBaseModel identificadorRegistro, IDbTransaction? transaction = null)
        {
            return bdModulo.ObterRegistroScaServicoEspecificacao(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaServicoEspecificacao(ScaServicoEspecificacaoCodModel registro, IDbTransaction? transaction = null)
        {
            return bdModulo.CriaRegistroScaServicoEspecificacao(registro, transaction);
        }

        public string AlteraRegistroScaServicoEspecificacao(ScaServicoEspecificacaoCodModel registro, ScaServicoEspecificacaoBaseModel identificadorRegistro, IDbTransaction transaction = null!)
        {
            return bdModulo.AlteraRegistroScaServicoEspecificacao(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// A record is identified by Empresa and Servico together, both passed to the module in
        /// that order.
        /// </summary>
        public string ExcluiRegistroScaServicoEspecificacao(int Empresa, int Servico, IDbTransaction transaction = null!)
        {
            return bdModulo.ExcluiRegistroScaServicoEspecificacao(Empresa, Servico, transaction);
        }
    }
}
#nullable disable
