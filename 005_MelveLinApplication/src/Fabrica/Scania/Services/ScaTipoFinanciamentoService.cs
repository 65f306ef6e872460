/*
 * Forwards list, read, create, update and delete calls for ScaTipoFinanciamento records to one
 * ScaTipoFinanciamentoModulo instance, created once per service object, and returns each result
 * unchanged. There are two list overloads: one without a filter and one scoped by company.
 * SelRegistroTipoFinanciamento also passes through, returning the module's SelRegistro for a
 * company; unlike the data calls, it takes no IDbTransaction. The optional transaction on the
 * other calls is forwarded as given, so the caller owns commit and rollback.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaTipoFinanciamentoModulo operations straight through to the database module.
    /// </summary>
    public class ScaTipoFinanciamentoService
    {
        private readonly ScaTipoFinanciamentoModulo bdModulo;

        public ScaTipoFinanciamentoService()
        {
            bdModulo = new ScaTipoFinanciamentoModulo();
        }

        /// <summary>
        /// Uses the caller's IMelveLinDbContext for the module instead of the parameterless
        /// constructor.
        /// </summary>
        public ScaTipoFinanciamentoService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaTipoFinanciamentoModulo(dbContext);
        }

        public List<ScaTipoFinanciamentoModel> ObterListaScaTipoFinanciamento(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaTipoFinanciamento(transaction);
        }

        /// <summary>
        /// Same call as the overload above with a company added. C# picks this overload when an int
        /// is passed first.
        /// </summary>
        public List<ScaTipoFinanciamentoModel> ObterListaScaTipoFinanciamento(int empresa, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaTipoFinanciamento(empresa, transaction);
        }

        public ScaTipoFinanciamentoModel ObterRegistroScaTipoFinanciamento(ScaTipoFinanciamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaTipoFinanciamento(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaTipoFinanciamento(ScaTipoFinanciamentoModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaTipoFinanciamento(registro, transaction);
        }

        public string AlteraRegistroScaTipoFinanciamento(ScaTipoFinanciamentoModel registro, ScaTipoFinanciamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaTipoFinanciamento(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Deletion needs both Empresa and TipoFinanciamento.
        /// </summary>
        public string ExcluiRegistroScaTipoFinanciamento(int Empresa, int TipoFinanciamento, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaTipoFinanciamento(Empresa, TipoFinanciamento, transaction);
        }

        public SelRegistro SelRegistroTipoFinanciamento(int Empresa)
        {
            return bdModulo.SelRegistroTipoFinanciamento(Empresa);
        }
    }
}
