/*
 * Gives callers one object for the list, single-row read, create, update and delete operations of
 * ScaCriticaItensPedidoModulo. Every method passes its arguments and optional transaction to the
 * module unchanged and returns the module's result, so filtering, validation and error handling
 * all happen in the module. The module is built once in the constructor and then shared by every
 * call.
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
    /// Passes the ScaCriticaItensPedidoModulo operations straight through to the database module.
    /// </summary>
    public class ScaCriticaItensPedidoService
    {
        /// <summary>
        /// Readonly, so the instance built in the constructor serves every later call on this
        /// service.
        /// </summary>
        private readonly ScaCriticaItensPedidoModulo bdModulo;

        public ScaCriticaItensPedidoService()
        {
            bdModulo = new ScaCriticaItensPedidoModulo();
        }

        /// <summary>
        /// Hands the given context to the module. The parameterless constructor builds the module
        /// without one.
        /// </summary>
        public ScaCriticaItensPedidoService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaCriticaItensPedidoModulo(dbContext);
        }

        public List<ScaCriticaItensPedidoModel> ObterListaScaCriticaItensPedido(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCriticaItensPedido(transaction);
        }

        /// <summary>
        /// Narrows the list to one empresa and revenda pair. Both values pass through with no range
        /// check here.
        /// </summary>
        public List<ScaCriticaItensPedidoModel> ObterListaScaCriticaItensPedido(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaCriticaItensPedido(empresa, revenda, transaction);
        }

        public ScaCriticaItensPedidoModel ObterRegistroScaCriticaItensPedido(ScaCriticaItensPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaCriticaItensPedido(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaCriticaItensPedido(ScaCriticaItensPedidoModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaCriticaItensPedido(registro, transaction);
        }

        /// <summary>
        /// registro carries the new values and identificadorRegistro names the row to change.
        /// </summary>
        public string AlteraRegistroScaCriticaItensPedido(ScaCriticaItensPedidoModel registro, ScaCriticaItensPedidoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaCriticaItensPedido(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The row to delete is named by its four key parts rather than by a model.
        /// </summary>
        public string ExcluiRegistroScaCriticaItensPedido(int Empresa, int Revenda, int ScaPedido, int ItemEstoque, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaCriticaItensPedido(Empresa, Revenda, ScaPedido, ItemEstoque, transaction);
        }
    }
}
