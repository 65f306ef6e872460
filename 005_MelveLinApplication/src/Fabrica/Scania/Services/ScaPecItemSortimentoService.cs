/*
 * Gives callers one object for the list, read, create, update and delete operations of
 * ScaPecItemSortimentoModulo. Each method hands its arguments and optional transaction straight to
 * the module and returns its result. The module is built once in the constructor, with or without
 * an IMelveLinDbContext, and every call shares it.
 */
using MelveLin.DTO.Generics;
using MelveLin.DTO.Models.ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaPecItemSortimentoModulo operations straight through to the database module.
    /// </summary>
    public class ScaPecItemSortimentoService
    {
        /// <summary>
        /// Readonly, so it is set once per service and shared by every call.
        /// </summary>
        private readonly ScaPecItemSortimentoModulo bdModulo;

        public ScaPecItemSortimentoService()
        {
            bdModulo = new ScaPecItemSortimentoModulo();
        }

        public ScaPecItemSortimentoService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaPecItemSortimentoModulo(dbContext);
        }

        public List<ScaPecItemSortimentoModel> ObterListaScaPecItemSortimento(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaPecItemSortimento(transaction);
        }

        /// <summary>
        /// The base model is only the identifier, and the full model comes back.
        /// </summary>
        public ScaPecItemSortimentoModel ObterRegistroScaPecItemSortimento(ScaPecItemSortimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaPecItemSortimento(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaPecItemSortimento(ScaPecItemSortimentoModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaPecItemSortimento(registro, transaction);
        }

        /// <summary>
        /// registro carries the values and identificadorRegistro selects the row to change.
        /// </summary>
        public string AlteraRegistroScaPecItemSortimento(ScaPecItemSortimentoModel registro, ScaPecItemSortimentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaPecItemSortimento(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Unlike the sibling services, the delete takes the whole model, so the module reads the
        /// key from registro.
        /// </summary>
        public string ExcluiRegistroScaPecItemSortimento(ScaPecItemSortimentoModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaPecItemSortimento(registro, transaction);
        }
    }
}
