/*
 * Gives callers list, single-record lookup, create, update and delete for ScaAreaAtuacao records
 * by forwarding each call, with its optional transaction, to one ScaAreaAtuacaoModulo. The service
 * builds that module in its constructor and keeps it for its whole life. Results and return
 * strings come back unchanged, so their meaning is the module's.
 */
using Dapper;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Data;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaAreaAtuacaoModulo operations straight through to the database module.
    /// </summary>
    public class ScaAreaAtuacaoService
    {
        /// <summary>
        /// Set once by whichever constructor runs, and every method goes through it.
        /// </summary>
        private readonly ScaAreaAtuacaoModulo bdModulo;

        public ScaAreaAtuacaoService()
        {
            bdModulo = new ScaAreaAtuacaoModulo();
        }

        /// <summary>
        /// Builds the module around a database context the caller supplies, instead of the
        /// parameterless module constructor used above.
        /// </summary>
        public ScaAreaAtuacaoService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaAreaAtuacaoModulo(dbContext);
        }

        public List<ScaAreaAtuacaoModel> ObterListaScaAreaAtuacao(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaAreaAtuacao(transaction);
        }

        public ScaAreaAtuacaoModel ObterRegistroScaAreaAtuacao(ScaAreaAtuacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaAreaAtuacao(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaAreaAtuacao(ScaAreaAtuacaoModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaAreaAtuacao(registro, transaction);
        }

        public string AlteraRegistroScaAreaAtuacao(ScaAreaAtuacaoModel registro, ScaAreaAtuacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaAreaAtuacao(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Lookup and update take a ScaAreaAtuacaoBaseModel, but delete takes the key as separate
        /// Empresa, Revenda and IBGE values.
        /// </summary>
        public string ExcluiRegistroScaAreaAtuacao(int Empresa, int Revenda, int IBGE, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaAreaAtuacao(Empresa, Revenda, IBGE, transaction);
        }
    }
}
