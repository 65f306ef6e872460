/*
 * Serves ScaRetornoGarantia records through one ScaRetornoGarantiaModulo. Every method forwards
 * its arguments and an optional IDbTransaction, null by default, to that module and returns its
 * result as is. Besides list, fetch, create, alter and delete, it offers an existence lookup that
 * hands back a model rather than a boolean.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;


namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaRetornoGarantiaService : BaseModulo
    {
        /// <summary>
        /// Readonly and set in the constructor, so one module serves the instance for its whole
        /// life.
        /// </summary>
        private readonly ScaRetornoGarantiaModulo bdModulo;
        /// <summary>
        /// Uses null as the context and leaves its handling to the base constructor.
        /// </summary>
        public ScaRetornoGarantiaService() : this(null) { }

        public ScaRetornoGarantiaService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // Given the base's DbContext property, so the module sees what the base constructor
            // stored.
            bdModulo = new ScaRetornoGarantiaModulo(DbContext);
        }
        public List<ScaRetornoGarantiaModel> ObterListaScaRetornoGarantia(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaRetornoGarantia(transaction);
        }
        public ScaRetornoGarantiaModel ObterRegistroScaRetornoGarantia(ScaRetornoGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaRetornoGarantia(identificadorRegistro, transaction);
        }
        public string CriaRegistroScaRetornoGarantia(ScaRetornoGarantiaModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaRetornoGarantia(registro, transaction);
        }
        public string AlteraRegistroScaRetornoGarantia(ScaRetornoGarantiaModel registro, ScaRetornoGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaRetornoGarantia(registro, identificadorRegistro, transaction);
        }
        public string ExcluiRegistroScaRetornoGarantia(long IdRetornoGarantia, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaRetornoGarantia(IdRetornoGarantia, transaction);
        }

        /// <summary>
        /// Returns a ScaRetornoGarantiaModel, not a bool; callers read the outcome from whatever
        /// model the module gives back.
        /// </summary>
        public ScaRetornoGarantiaModel ExisteScaRetornoGarantia(ScaRetornoGarantiaExisteRetornoGarantiaRequest retornoGarantiaRequest, IDbTransaction transaction = null)
        {
            return bdModulo.ExisteScaRetornoGarantia(retornoGarantiaRequest, transaction);
        }
    }
}
