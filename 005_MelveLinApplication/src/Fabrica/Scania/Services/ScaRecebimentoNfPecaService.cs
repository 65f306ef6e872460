/*
 * Exposes read, create, alter and delete operations for ScaRecebimentoNfPeca records. Each call
 * goes to one ScaRecebimentoNfPecaModulo instance created with the service, and its result is
 * returned unchanged. Lists come whole or filtered by empresa and revenda. Single records are read
 * and altered through an identifier model, while deletion takes the key fields one by one.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Fabrica.Scania.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaRecebimentoNfPecaService
    {
        readonly ScaRecebimentoNfPecaModulo bdModulo = new ScaRecebimentoNfPecaModulo();

        public List<ScaRecebimentoNfPecaModel> ObterListaScaRecebimentoNfPeca()
        {
            return bdModulo.ObterListaScaRecebimentoNfPeca();
        }

        public List<ScaRecebimentoNfPecaModel> ObterListaScaRecebimentoNfPeca(int empresa, int revenda)
        {
            return bdModulo.ObterListaScaRecebimentoNfPeca(empresa, revenda);
        }

        public ScaRecebimentoNfPecaModel ObterRegistroScaRecebimentoNfPeca(ScaRecebimentoNfPecaBaseModel identificadorRegistro)
        {
            return bdModulo.ObterRegistroScaRecebimentoNfPeca(identificadorRegistro);
        }

        /// <summary>
        /// The returned string is whatever the module produces; this layer does not inspect it.
        /// </summary>
        public string CriaRegistroScaRecebimentoNfPeca(ScaRecebimentoNfPecaModel registro)
        {
            return bdModulo.CriaRegistroScaRecebimentoNfPeca(registro);
        }

        /// <summary>
        /// The identifier model selects the record to change, separately from the new values
        /// carried in registro.
        /// </summary>
        public string AlteraRegistroScaRecebimentoNfPeca(ScaRecebimentoNfPecaModel registro, ScaRecebimentoNfPecaBaseModel identificadorRegistro)
        {
            return bdModulo.AlteraRegistroScaRecebimentoNfPeca(registro, identificadorRegistro);
        }

        /// <summary>
        /// Deletion is keyed by Empresa, Revenda, SerieNotaFiscal, NumeroNotaFiscal and ItemEstoque
        /// passed individually rather than as a model.
        /// </summary>
        public string ExcluiRegistroScaRecebimentoNfPeca(int Empresa, int Revenda, string SerieNotaFiscal, long NumeroNotaFiscal, int ItemEstoque)
        {
            return bdModulo.ExcluiRegistroScaRecebimentoNfPeca(Empresa, Revenda, SerieNotaFiscal, NumeroNotaFiscal, ItemEstoque);
        }
    }
}
