/*
 * Handles ScaCriticaGarantia records by relaying every read and write, with any caller
 * transaction, to a single ScaCriticaGarantiaModulo created when the service is built. There are
 * two list methods: one over all records and one restricted to a company and branch. The write
 * methods return the module's string result as is.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaCriticaGarantiaModulo operations straight through to the database module.
    /// </summary>
    public class ScaCriticaGarantiaService
    {
        /// <summary>
        /// The only state; both constructors assign it and nothing replaces it afterwards.
        /// </summary>
        private readonly ScaCriticaGarantiaModulo bdModulo;

        public ScaCriticaGarantiaService()
        {
            bdModulo = new ScaCriticaGarantiaModulo();
        }

        /// <summary>
        /// Lets the caller decide which database context the module works on.
        /// </summary>
        public ScaCriticaGarantiaService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaCriticaGarantiaModulo(dbContext);
        }

        public List<ScaCriticaGarantiaModel> ObterListaScaCriticaGarantia(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCriticaGarantia(transaction);
        }

        /// <summary>
        /// empresa and revenda are forwarded unchanged to the module's own filtered list.
        /// </summary>
        public List<ScaCriticaGarantiaModel> ObterListaScaCriticaGarantia(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCriticaGarantia(empresa, revenda, transaction);
        }

        public ScaCriticaGarantiaModel ObterRegistroScaCriticaGarantia(ScaCriticaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaCriticaGarantia(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaCriticaGarantia(ScaCriticaGarantiaModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaCriticaGarantia(registro, transaction);
        }

        public string AlteraRegistroScaCriticaGarantia(ScaCriticaGarantiaModel registro, ScaCriticaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaCriticaGarantia(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Deletion identifies the record by company, branch and NroReclamacaoMatriz as loose
        /// values, while lookup and update take a ScaCriticaGarantiaBaseModel.
        /// </summary>
        public string ExcluiRegistroScaCriticaGarantia(int Empresa, int Revenda, int NroReclamacaoMatriz, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaCriticaGarantia(Empresa, Revenda, NroReclamacaoMatriz, transaction);
        }
    }
}
