/*
 * Forwards each call for ScaCampanhaGarantia records (list all, list by empresa and revenda, fetch
 * one, create, alter and delete) to one ScaCampanhaGarantiaModulo owned by the service. The
 * module's result is returned unchanged. Every method also passes its optional IDbTransaction
 * through, so a caller can group several of these operations in one transaction or leave it null.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using System.Collections.Generic;
using System.Data;
using MelveLin.Fabrica.Scania.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaCampanhaGarantiaService
    {   
        /// <summary>
        /// Created once per service instance, so every call made through one service object goes to
        /// this same module.
        /// </summary>
        private readonly ScaCampanhaGarantiaModulo scaCampanhaGarantiaBDModulo = new ScaCampanhaGarantiaModulo();

        #region ScaCampanhaGarantia

        public List<ScaCampanhaGarantiaModel> ObterListaScaCampanhaGarantia(IDbTransaction transaction = null)
        {
            return scaCampanhaGarantiaBDModulo.ObterListaScaCampanhaGarantia(transaction);
        }

        /// <summary>
        /// Same query narrowed to one empresa and revenda pair; the transaction is still optional.
        /// </summary>
        public List<ScaCampanhaGarantiaModel> ObterListaScaCampanhaGarantia(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return scaCampanhaGarantiaBDModulo.ObterListaScaCampanhaGarantia(empresa, revenda, transaction);
        }

        public ScaCampanhaGarantiaModel ObterRegistroScaCampanhaGarantia(ScaCampanhaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return scaCampanhaGarantiaBDModulo.ObterRegistroScaCampanhaGarantia(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaCampanhaGarantia(ScaCampanhaGarantiaModel registro, IDbTransaction transaction = null)
        {
            return scaCampanhaGarantiaBDModulo.CriaRegistroScaCampanhaGarantia(registro, transaction);
        }

        /// <summary>
        /// registro carries the new values and identificadorRegistro picks which stored record is
        /// altered; both go to the module as given.
        /// </summary>
        public string AlteraRegistroScaCampanhaGarantia(ScaCampanhaGarantiaModel registro, ScaCampanhaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return scaCampanhaGarantiaBDModulo.AlteraRegistroScaCampanhaGarantia(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The record to delete is keyed by three separate integers, Empresa, CodCampanha and
        /// CodProduto, rather than by a base model.
        /// </summary>
        public string ExcluiRegistroScaCampanhaGarantia(int Empresa, int CodCampanha, int CodProduto, IDbTransaction transaction = null)
        {
            return scaCampanhaGarantiaBDModulo.ExcluiRegistroScaCampanhaGarantia(Empresa, CodCampanha, CodProduto, transaction);
        }

        #endregion
    }
}
