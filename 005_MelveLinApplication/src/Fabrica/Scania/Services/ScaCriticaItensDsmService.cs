/*
 * Relays list, per company-and-branch list, lookup, create, update and delete for
 * ScaCriticaItensDsm records to one ScaCriticaItensDsmModulo. The constructor builds that module
 * from either its defaults or a given database context. Each method hands its arguments and
 * optional transaction straight to the module and returns what the module returns, so any ordering
 * or transaction handling is up to the caller.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaCriticaItensDsmModulo operations straight through to the database module.
    /// </summary>
    public class ScaCriticaItensDsmService
    {
        /// <summary>
        /// Fixed at construction; the service adds no logic of its own around it.
        /// </summary>
        private readonly ScaCriticaItensDsmModulo bdModulo;

        public ScaCriticaItensDsmService()
        {
            bdModulo = new ScaCriticaItensDsmModulo();
        }

        /// <summary>
        /// Use this constructor to have the module run on a database context the caller already
        /// holds.
        /// </summary>
        public ScaCriticaItensDsmService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaCriticaItensDsmModulo(dbContext);
        }

        public List<ScaCriticaItensDsmModel> ObterListaScaCriticaItensDsm(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCriticaItensDsm(transaction);
        }

        public List<ScaCriticaItensDsmModel> ObterListaScaCriticaItensDsm(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCriticaItensDsm(empresa, revenda, transaction);
        }

        public ScaCriticaItensDsmModel ObterRegistroScaCriticaItensDsm(ScaCriticaItensDsmBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaCriticaItensDsm(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaCriticaItensDsm(ScaCriticaItensDsmModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaCriticaItensDsm(registro, transaction);
        }

        public string AlteraRegistroScaCriticaItensDsm(ScaCriticaItensDsmModel registro, ScaCriticaItensDsmBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaCriticaItensDsm(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Here the key mixes two integers with two strings, ScaTransacao and ScaPecas, passed
        /// separately instead of through ScaCriticaItensDsmBaseModel.
        /// </summary>
        public string ExcluiRegistroScaCriticaItensDsm(int Empresa, int Revenda, string ScaTransacao, string ScaPecas, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaCriticaItensDsm(Empresa, Revenda, ScaTransacao, ScaPecas, transaction);
        }
    }
}
