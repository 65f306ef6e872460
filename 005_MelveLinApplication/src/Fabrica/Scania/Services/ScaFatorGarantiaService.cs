/*
 * Pass-through service over ScaFatorGarantiaModulo for warranty factor records scoped by company
 * and dealer. It covers listing, filtering by service type, reading one record, creating,
 * updating, deleting and a selection lookup. Every method returns the module's result unchanged
 * and forwards any optional transaction as given.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaFatorGarantiaService
    {
        /// <summary>
        /// A single module instance per service holds all database access, and the service adds no
        /// validation of its own.
        /// </summary>
        private readonly ScaFatorGarantiaModulo bdModulo = new ScaFatorGarantiaModulo();

        public List<ScaFatorGarantiaModel> ObterListaScaFatorGarantia(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaFatorGarantia(empresa, revenda, transaction);
        }

        public List<ScaFatorGarantiaModel> ListaFatorGarantiaPorTipoServico(int empresa, int revenda, string tipoServico, IDbTransaction transaction = null)
        {
            return bdModulo.ListaFatorGarantiaPorTipoServico(empresa, revenda, tipoServico, transaction);
        }

        public ScaFatorGarantiaModel ObterRegistroScaFatorGarantia(ScaFatorGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaFatorGarantia(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaFatorGarantia(ScaFatorGarantiaModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaFatorGarantia(registro, transaction);
        }

        /// <summary>
        /// The record to write and the key that picks the row are separate arguments, so the key
        /// decides which row changes.
        /// </summary>
        public string AlteraRegistroScaFatorGarantia(ScaFatorGarantiaModel registro, ScaFatorGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaFatorGarantia(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Deletion is keyed by company, dealer and factor code, passed as separate integers rather
        /// than a base model.
        /// </summary>
        public string ExcluiRegistroScaFatorGarantia(int Empresa, int Revenda, int CodFatorGarantia, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaFatorGarantia(Empresa, Revenda, CodFatorGarantia, transaction);
        }

        /// <summary>
        /// Unlike the other methods, this lookup takes no transaction argument.
        /// </summary>
        public SelRegistro SelRegistroScaFatorGarantia(SelRegistroScaFatorGarantiaRequest pFiltro)
        {
            return bdModulo.SelRegistroScaFatorGarantia(pFiltro);
        }
    }
}
