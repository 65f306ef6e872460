/*
 * Gives callers one object for the list, single-row read, create, update and delete operations of
 * ScaCriticaItensReposModulo. Each method forwards its arguments and optional transaction as they
 * are and returns the module's answer, so all checks and failures come from the module. The module
 * instance is built once in the constructor, with or without an IMelveLinDbContext, and every call
 * then uses it.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra;
using MelveLin.SisLog;
using MelveLin.Utils.Geral;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Linq.Expressions;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaCriticaItensReposModulo operations straight through to the database module.
    /// </summary>
    public class ScaCriticaItensReposService
    {
        /// <summary>
        /// Readonly, so it is assigned only in the constructors and is shared by all calls.
        /// </summary>
        private readonly ScaCriticaItensReposModulo bdModulo;

        public ScaCriticaItensReposService()
        {
            bdModulo = new ScaCriticaItensReposModulo();
        }

        public ScaCriticaItensReposService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaCriticaItensReposModulo(dbContext);
        }

        /// <summary>
        /// default for an interface type is null, so leaving the transaction out sends null to the
        /// module, the same as the null defaults of the sibling services.
        /// </summary>
        public List<ScaCriticaItensReposModel> ObterListaScaCriticaItensRepos(IDbTransaction transaction = default)
        {
            return bdModulo.ObterListaScaCriticaItensRepos(transaction);
        }

        /// <summary>
        /// Reads only the rows of one empresa and revenda pair. The values are not checked here.
        /// </summary>
        public List<ScaCriticaItensReposModel> ObterListaScaCriticaItensRepos(int empresa, int revenda, IDbTransaction transaction = default)
        {
            return bdModulo.ObterListaScaCriticaItensRepos(empresa, revenda, transaction);
        }

        public ScaCriticaItensReposModel ObterRegistroScaCriticaItensRepos(ScaCriticaItensReposBaseModel identificadorRegistro, IDbTransaction transaction = default)
        {
            return bdModulo.ObterRegistroScaCriticaItensRepos(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaCriticaItensRepos(ScaCriticaItensReposModel registro, IDbTransaction transaction = default)
        {
            return bdModulo.CriaRegistroScaCriticaItensRepos(registro, transaction);
        }

        /// <summary>
        /// registro holds the new column values, and identificadorRegistro picks the row they
        /// replace.
        /// </summary>
        public string AlteraRegistroScaCriticaItensRepos(ScaCriticaItensReposModel registro, ScaCriticaItensReposBaseModel identificadorRegistro, IDbTransaction transaction = default)
        {
            return bdModulo.AlteraRegistroScaCriticaItensRepos(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The delete key ends in the single char CaracteristicaPedido, so each value of that char
        /// under one ScaPedido names a different row.
        /// </summary>
        public string ExcluiRegistroScaCriticaItensRepos(int Empresa, int Revenda, int ScaPedido, char CaracteristicaPedido, IDbTransaction transaction = default)
        {
            return bdModulo.ExcluiRegistroScaCriticaItensRepos(Empresa, Revenda, ScaPedido, CaracteristicaPedido, transaction);
        }
    }
}
