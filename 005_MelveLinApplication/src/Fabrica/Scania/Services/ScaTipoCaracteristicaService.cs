/*
 * Offers list, single-record read, create, update and delete calls for ScaTipoCaracteristica
 * records. Each method hands its arguments unchanged to one ScaTipoCaracteristicaModulo instance
 * and returns that module's result as is, with no checks of its own. The instance is created once
 * per service object and held in a read-only field. Every data call takes an optional
 * IDbTransaction and forwards it as given, so a caller can group several calls in a transaction it
 * owns.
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
    /// Passes the ScaTipoCaracteristicaModulo operations straight through to the database module.
    /// </summary>
    public class ScaTipoCaracteristicaService
    {
        private readonly ScaTipoCaracteristicaModulo bdModulo;

        public ScaTipoCaracteristicaService()
        {
            bdModulo = new ScaTipoCaracteristicaModulo();
        }

        /// <summary>
        /// The caller's IMelveLinDbContext goes to the module's constructor instead of the
        /// parameterless one used above.
        /// </summary>
        public ScaTipoCaracteristicaService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaTipoCaracteristicaModulo(dbContext);
        }

        public List<ScaTipoCaracteristicaModel> ObterListaScaTipoCaracteristica(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaTipoCaracteristica(transaction);
        }

        public ScaTipoCaracteristicaModel ObterRegistroScaTipoCaracteristica(ScaTipoCaracteristicaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaTipoCaracteristica(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaTipoCaracteristica(ScaTipoCaracteristicaModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaTipoCaracteristica(registro, transaction);
        }

        public string AlteraRegistroScaTipoCaracteristica(ScaTipoCaracteristicaModel registro, ScaTipoCaracteristicaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaTipoCaracteristica(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Deletion is keyed by the characteristic code alone.
        /// </summary>
        public string ExcluiRegistroScaTipoCaracteristica(int CodCaracteristica, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaTipoCaracteristica(CodCaracteristica, transaction);
        }
    }
}
