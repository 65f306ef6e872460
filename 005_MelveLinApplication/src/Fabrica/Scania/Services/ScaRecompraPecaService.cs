/*
 * Exposes read, create, alter and delete operations for ScaRecompraPeca records. Each call goes to
 * one ScaRecompraPecaModulo instance created with the service, and its result is returned
 * unchanged. Lists come whole or filtered by empresa and revenda, single records are read and
 * altered through an identifier model, and deletion takes the key fields directly.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Fabrica.Scania.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaRecompraPecaService
    {
        readonly ScaRecompraPecaModulo bdModulo = new ScaRecompraPecaModulo();

        public List<ScaRecompraPecaModel> ObterListaScaRecompraPeca()
        {
            return bdModulo.ObterListaScaRecompraPeca();
        }

        public List<ScaRecompraPecaModel> ObterListaScaRecompraPeca(int empresa, int revenda)
        {
            return bdModulo.ObterListaScaRecompraPeca(empresa, revenda);
        }

        public ScaRecompraPecaModel ObterRegistroScaRecompraPeca(ScaRecompraPecaBaseModel identificadorRegistro)
        {
            return bdModulo.ObterRegistroScaRecompraPeca(identificadorRegistro);
        }

        public string CriaRegistroScaRecompraPeca(ScaRecompraPecaModel registro)
        {
            return bdModulo.CriaRegistroScaRecompraPeca(registro);
        }

        /// <summary>
        /// The identifier model picks the record to update, apart from the new values in registro.
        /// </summary>
        public string AlteraRegistroScaRecompraPeca(ScaRecompraPecaModel registro, ScaRecompraPecaBaseModel identificadorRegistro)
        {
            return bdModulo.AlteraRegistroScaRecompraPeca(registro, identificadorRegistro);
        }

        /// <summary>
        /// Deletion is keyed by Empresa, Revenda, ScaPedido and SequenciaItem, with SequenciaItem
        /// passed as a string.
        /// </summary>
        public string ExcluiRegistroScaRecompraPeca(int Empresa, int Revenda, int ScaPedido, string SequenciaItem)
        {
            return bdModulo.ExcluiRegistroScaRecompraPeca(Empresa, Revenda, ScaPedido, SequenciaItem);
        }
    }
}
