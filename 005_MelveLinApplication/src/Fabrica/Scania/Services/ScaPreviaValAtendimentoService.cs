/*
 * Exposes list, single-record, create, alter and delete operations for ScaPreviaValAtendimento
 * records of a given empresa and revenda. Every method forwards its arguments, with null in place
 * of the transaction, to one data module held by the service instance and returns that module's
 * result unchanged.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaPreviaValAtendimentoService
    {
        public List<ScaPreviaValAtendimentoModel> ObterListaScaPreviaValAtendimento(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaPreviaValAtendimento(empresa, revenda, null);
        }
        public ScaPreviaValAtendimentoModel ObterRegistroScaPreviaValAtendimento(ScaPreviaValAtendimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaPreviaValAtendimento(identificadorRegistro, null);
        }
        /// <summary>
        /// Returns the module's string result as is; this service neither reads nor changes it.
        /// </summary>
        public string CriaRegistroScaPreviaValAtendimento(ScaPreviaValAtendimentoModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaPreviaValAtendimento(registro, null);
        }
        public string AlteraRegistroScaPreviaValAtendimento(ScaPreviaValAtendimentoModel registro, ScaPreviaValAtendimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaPreviaValAtendimento(registro, identificadorRegistro, null);
        }
        /// <summary>
        /// Unlike the lookup and alter methods, delete takes the key as three separate values
        /// (Empresa, Revenda, ScaPedido) rather than a base model.
        /// </summary>
        public string ExcluiRegistroScaPreviaValAtendimento(int Empresa, int Revenda, int ScaPedido, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaPreviaValAtendimento(Empresa, Revenda, ScaPedido, null);
        }

        #region Propriedades
        /// <summary>
        /// Created with the service and shared by all of its calls.
        /// </summary>
        private ScaPreviaValAtendimentoModulo bdModulo = new ScaPreviaValAtendimentoModulo();
        #endregion

    }
}
