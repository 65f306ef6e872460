/*
 * Exposes list, lookup, create, alter and delete operations on ScaCancelaBo records by handing
 * each call straight to one ScaCancelaBoModulo and returning its result unchanged. None of these
 * methods take a transaction, so callers cannot enlist them in a shared IDbTransaction through
 * this class.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using System.Collections.Generic;
using MelveLin.ScaCancelaBo.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaCancelaBoService
    {
        /// <summary>
        /// One module instance per service object, created with the object and used by all six
        /// methods.
        /// </summary>
        private readonly ScaCancelaBoModulo bdModulo = new ScaCancelaBoModulo();

        #region ScaCancelaBo

        public List<ScaCancelaBoModel> ObterListaScaCancelaBo()
        {
            return bdModulo.ObterListaScaCancelaBo();
        }

        /// <summary>
        /// Narrows the list to one empresa and revenda pair.
        /// </summary>
        public List<ScaCancelaBoModel> ObterListaScaCancelaBo(int empresa, int revenda)
        {
            return bdModulo.ObterListaScaCancelaBo(empresa, revenda);
        }

        public ScaCancelaBoModel ObterRegistroScaCancelaBo(ScaCancelaBoBaseModel identificadorRegistro)
        {
            return bdModulo.ObterRegistroScaCancelaBo(identificadorRegistro);
        }

        public string CriaRegistroScaCancelaBo(ScaCancelaBoModel registro)
        {
            return bdModulo.CriaRegistroScaCancelaBo(registro);
        }

        public string AlteraRegistroScaCancelaBo(ScaCancelaBoModel registro, ScaCancelaBoBaseModel identificadorRegistro)
        {
            return bdModulo.AlteraRegistroScaCancelaBo(registro, identificadorRegistro);
        }

        /// <summary>
        /// The record to delete is identified by Empresa, Revenda and Natureza, passed in that
        /// order.
        /// </summary>
        public string ExcluiRegistroScaCancelaBo(int Empresa, int Revenda, int Natureza)
        {
            return bdModulo.ExcluiRegistroScaCancelaBo(Empresa, Revenda, Natureza);
        }

        #endregion
    }

}
