/*
 * Offers list, read, create, update and delete calls for ScaTipoEntrada records. Each call
 * forwards its arguments unchanged to one ScaTipoEntradaModulo instance, created once per service
 * object, and returns the module's result untouched. The optional IDbTransaction on every data
 * call is passed through as given, letting a caller run several calls in its own transaction.
 */
using MelveLin.DTO.Models.Fabrica;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaTipoEntradaModulo operations straight through to the database module.
    /// </summary>
    public class ScaTipoEntradaService
    {
        private readonly ScaTipoEntradaModulo bdModulo;

        public ScaTipoEntradaService()
        {
            bdModulo = new ScaTipoEntradaModulo();
        }

        /// <summary>
        /// Builds the module over the caller's IMelveLinDbContext rather than with the module's
        /// parameterless constructor.
        /// </summary>
        public ScaTipoEntradaService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaTipoEntradaModulo(dbContext);
        }

        public List<ScaTipoEntradaModel> ObterListaScaTipoEntrada(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaTipoEntrada(transaction);
        }

        public ScaTipoEntradaModel ObterRegistroScaTipoEntrada(ScaTipoEntradaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaTipoEntrada(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaTipoEntrada(ScaTipoEntradaModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaTipoEntrada(registro, transaction);
        }

        public string AlteraRegistroScaTipoEntrada(ScaTipoEntradaModel registro, ScaTipoEntradaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaTipoEntrada(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Deletion is keyed by the TipoEntrada string alone, unlike reads and updates, which take
        /// a base model.
        /// </summary>
        public string ExcluiRegistroScaTipoEntrada(string TipoEntrada, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaTipoEntrada(TipoEntrada, transaction);
        }
    }
}
