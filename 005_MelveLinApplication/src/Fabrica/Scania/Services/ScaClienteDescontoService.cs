/*
 * Forwards list, filtered list, single lookup, create, update and delete for ScaClienteDesconto
 * records to one ScaClienteDescontoModulo, passing the optional transaction through untouched. The
 * constructor creates the module either with its own defaults or around a database context the
 * caller supplies. That module is the only state the service holds.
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
    /// Passes the ScaClienteDescontoModulo operations straight through to the database module.
    /// </summary>
    public class ScaClienteDescontoService
    {
        /// <summary>
        /// Readonly, so the module chosen at construction serves every call.
        /// </summary>
        private readonly ScaClienteDescontoModulo bdModulo;

        public ScaClienteDescontoService()
        {
            bdModulo = new ScaClienteDescontoModulo();
        }

        public ScaClienteDescontoService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaClienteDescontoModulo(dbContext);
        }

        public List<ScaClienteDescontoModel> ObterListaScaClienteDesconto(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaClienteDesconto(transaction);
        }

        /// <summary>
        /// Works like the overload above, but narrows the list to one company and branch by handing
        /// empresa and revenda to the module.
        /// </summary>
        public List<ScaClienteDescontoModel> ObterListaScaClienteDesconto(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaClienteDesconto(empresa, revenda, transaction);
        }

        public ScaClienteDescontoModel ObterRegistroScaClienteDesconto(ScaClienteDescontoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaClienteDesconto(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaClienteDesconto(ScaClienteDescontoModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaClienteDesconto(registro, transaction);
        }

        public string AlteraRegistroScaClienteDesconto(ScaClienteDescontoModel registro, ScaClienteDescontoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaClienteDesconto(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Here the record key is company, branch, margin type and margin code, given as separate
        /// values rather than the base model used by lookup and update.
        /// </summary>
        public string ExcluiRegistroScaClienteDesconto(int Empresa, int Revenda, int TipoMargem, int CodMargem, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaClienteDesconto(Empresa, Revenda, TipoMargem, CodMargem, transaction);
        }
    }
}
