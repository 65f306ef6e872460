/*
 * Offers list, read, create, update and delete calls for ScaTipoFaturamento records. Each call
 * forwards unchanged to a single ScaTipoFaturamentoModulo held in a read-only field and returns
 * the module's result as is. The list is scoped by company. Every data call accepts an optional
 * IDbTransaction and passes it through, so the caller decides the transaction boundary.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaTipoFaturamentoModulo operations straight through to the database module.
    /// </summary>
    public class ScaTipoFaturamentoService
    {
        private readonly ScaTipoFaturamentoModulo bdModulo;

        public ScaTipoFaturamentoService()
        {
            bdModulo = new ScaTipoFaturamentoModulo();
        }

        /// <summary>
        /// Builds the module over the caller's IMelveLinDbContext instead of its parameterless
        /// constructor.
        /// </summary>
        public ScaTipoFaturamentoService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaTipoFaturamentoModulo(dbContext);
        }

        /// <summary>
        /// empresa is the only value passed to the module besides the optional transaction.
        /// </summary>
        public List<ScaTipoFaturamentoModel> ObterListaScaTipoFaturamento(int empresa, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaTipoFaturamento(empresa, transaction);
        }

        public ScaTipoFaturamentoModel ObterRegistroScaTipoFaturamento(ScaTipoFaturamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaTipoFaturamento(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaTipoFaturamento(ScaTipoFaturamentoModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaTipoFaturamento(registro, transaction);
        }

        public string AlteraRegistroScaTipoFaturamento(ScaTipoFaturamentoModel registro, ScaTipoFaturamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaTipoFaturamento(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// A record is deleted by the pair Empresa and IdFaturamento, so both must be given.
        /// </summary>
        public string ExcluiRegistroScaTipoFaturamento(int Empresa, int IdFaturamento, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaTipoFaturamento(Empresa, IdFaturamento, transaction);
        }
    }
}
