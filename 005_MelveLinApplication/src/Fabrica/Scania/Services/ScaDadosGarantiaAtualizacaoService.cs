/*
 * Gives callers one object for the CRUD operations of ScaDadosGarantiaAtualizacaoModulo and two
 * situation-code lookups for a warranty. Every method forwards its arguments and optional
 * transaction unchanged and returns what the module returns. The module is created once in the
 * constructor, optionally bound to an IMelveLinDbContext, and is reused by all calls. Passing the
 * same transaction to several calls keeps their reads and writes in one unit of work.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaDadosGarantiaAtualizacaoModulo operations straight through to the database module.
    /// </summary>
    public class ScaDadosGarantiaAtualizacaoService
    {
        /// <summary>
        /// Readonly, so one module instance serves the whole lifetime of the service.
        /// </summary>
        private readonly ScaDadosGarantiaAtualizacaoModulo bdModulo;

        public ScaDadosGarantiaAtualizacaoService()
        {
            bdModulo = new ScaDadosGarantiaAtualizacaoModulo();
        }

        public ScaDadosGarantiaAtualizacaoService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaDadosGarantiaAtualizacaoModulo(dbContext);
        }

        public List<ScaDadosGarantiaAtualizacaoCodModel> ObterListaScaDadosGarantiaAtualizacao(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaDadosGarantiaAtualizacao(transaction);
        }

        /// <summary>
        /// The identifying base model selects the row, and the full Cod model comes back.
        /// </summary>
        public ScaDadosGarantiaAtualizacaoCodModel ObterRegistroScaDadosGarantiaAtualizacao(ScaDadosGarantiaAtualizacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaDadosGarantiaAtualizacao(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaDadosGarantiaAtualizacao(ScaDadosGarantiaAtualizacaoCodModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaDadosGarantiaAtualizacao(registro, transaction);
        }

        public string AlteraRegistroScaDadosGarantiaAtualizacao(ScaDadosGarantiaAtualizacaoCodModel registro, ScaDadosGarantiaAtualizacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaDadosGarantiaAtualizacao(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Rows are deleted by their single long key IdGarantiaAtualiza rather than by a model.
        /// </summary>
        public string ExcluiRegistroScaDadosGarantiaAtualizacao(long IdGarantiaAtualiza, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaDadosGarantiaAtualizacao(IdGarantiaAtualiza, transaction);
        }

        /// <summary>
        /// Returns, as text, the code the module reads for idGarantia. Nothing here checks that the
        /// id exists.
        /// </summary>
        public string ObterCodSituacaoAnteriorFechamento(long idGarantia, IDbTransaction transaction = null)
        {
            return bdModulo.ObterCodSituacaoAnteriorFechamento(idGarantia, transaction);
        }

        /// <summary>
        /// Reads through the same id as the previous lookup but asks the module for the current RR
        /// situation code.
        /// </summary>
        public string ObterCodSituacaoRrAtual(long idGarantia, IDbTransaction transaction = null)
        {
            return bdModulo.ObterCodSituacaoRrAtual(idGarantia, transaction);
        }
    }
}
