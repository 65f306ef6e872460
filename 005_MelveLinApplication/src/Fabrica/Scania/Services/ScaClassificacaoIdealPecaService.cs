/*
 * Provides list, lookup, create, alter and delete for ScaClassificacaoIdealPeca records through
 * one ScaClassificacaoIdealPecaModulo, returning its results unchanged. Only the list query
 * accepts a transaction; the other four calls run without one.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using System.Collections.Generic;
using MelveLin.Fabrica.Scania.Modulos;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaClassificacaoIdealPecaService
    {
        /// <summary>
        /// One module per service instance, used by all five methods.
        /// </summary>
        private readonly ScaClassificacaoIdealPecaModulo bdModulo = new ScaClassificacaoIdealPecaModulo();

        #region ScaClassificacaoIdealPeca

        public List<ScaClassificacaoIdealPecaModel> ObterListaScaClassificacaoIdealPeca(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaClassificacaoIdealPeca(transaction);
        }

        public ScaClassificacaoIdealPecaModel ObterRegistroScaClassificacaoIdealPeca(ScaClassificacaoIdealPecaBaseModel identificadorRegistro)
        {
            return bdModulo.ObterRegistroScaClassificacaoIdealPeca(identificadorRegistro);
        }

        public string CriaRegistroScaClassificacaoIdealPeca(ScaClassificacaoIdealPecaModel registro)
        {
            return bdModulo.CriaRegistroScaClassificacaoIdealPeca(registro);
        }

        /// <summary>
        /// Forwards to AlteraRegistroScaClassificacaoIdealPeca on the module; registro holds the
        /// new values and identificadorRegistro selects the record.
        /// </summary>
        public string AlteraRegistroScaScaClassificacaoIdealPeca(ScaClassificacaoIdealPecaModel registro, ScaClassificacaoIdealPecaBaseModel identificadorRegistro)
        {
            return bdModulo.AlteraRegistroScaClassificacaoIdealPeca(registro, identificadorRegistro);
        }

        /// <summary>
        /// The key is given as IdClassificacaoIdeal, Empresa, Revenda and passed to the module in
        /// that same order.
        /// </summary>
        public string ExcluiRegistroScaClassificacaoIdealPeca(int IdClassificacaoIdeal, int Empresa, int Revenda)
        {
            return bdModulo.ExcluiRegistroScaClassificacaoIdealPeca(IdClassificacaoIdeal, Empresa, Revenda);
        }

        #endregion
    }

}
