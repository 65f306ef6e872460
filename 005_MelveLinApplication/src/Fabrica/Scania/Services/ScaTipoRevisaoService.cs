/*
 * Forwards list, read, create, update and delete calls for ScaTipoRevisao records to one
 * ScaTipoRevisaoModulo held per service object, returning results unchanged and passing an
 * optional IDbTransaction through. Two selection helpers share one module call.
 * SelRegistroTipoRevisao returns the module's string as is. SelRegistroScaTipoRevisao puts that
 * same string into a new SelRegistro as its command text, sets captions, separators and
 * single-choice mode, and executes it before returning. Neither helper takes a transaction.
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
    /// Passes the ScaTipoRevisaoModulo operations straight through to the database module.
    /// </summary>
    public class ScaTipoRevisaoService
    {
        private readonly ScaTipoRevisaoModulo bdModulo;

        public ScaTipoRevisaoService()
        {
            bdModulo = new ScaTipoRevisaoModulo();
        }

        public ScaTipoRevisaoService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaTipoRevisaoModulo(dbContext);
        }

        public List<ScaTipoRevisaoModel> ObterListaScaTipoRevisao(IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaTipoRevisao(transaction);
        }

        public ScaTipoRevisaoModel ObterRegistroScaTipoRevisao(ScaTipoRevisaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaTipoRevisao(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaTipoRevisao(ScaTipoRevisaoModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaTipoRevisao(registro, transaction);
        }

        public string AlteraRegistroScaTipoRevisao(ScaTipoRevisaoModel registro, ScaTipoRevisaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaTipoRevisao(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Deletion is keyed by the ScaTipo code alone.
        /// </summary>
        public string ExcluiRegistroScaTipoRevisao(int ScaTipo, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaTipoRevisao(ScaTipo, transaction);
        }

        /// <summary>
        /// Returns the module's string unchanged; SelRegistroScaTipoRevisao below uses the same
        /// call for its command text.
        /// </summary>
        public string SelRegistroTipoRevisao()
        {
            return bdModulo.SelRegistroTipoRevisao();
        }

        /// <summary>
        /// Picker of the revision types, over the SQL the module gives (SCA_TIPO, SCA_DES_TIPO); runs it at once.
        /// </summary>
        public SelRegistro SelRegistroScaTipoRevisao()
        {
            SelRegistro _SelRegistro = new SelRegistro();
            _SelRegistro.fChaveTipoString = false;
            _SelRegistro.fCampoChave = "Código";
            _SelRegistro.fCampoDescricao = "Descrição";
            _SelRegistro.fSeparadorCampo = ".";
            _SelRegistro.fSeparadorRegistro = ", ";
            // The command text is fetched fresh on each call, from the same module method that
            // SelRegistroTipoRevisao forwards.
            _SelRegistro.fCommandText = bdModulo.SelRegistroTipoRevisao();
            // Colunas lists the same two captions given to fCampoChave and fCampoDescricao, in
            // that order.
            _SelRegistro.Colunas = new string[] { "Código", "Descrição" };
            _SelRegistro.fIndice = 0;
            _SelRegistro.fMultiplaEscolha = false;
            // execute runs before the return, so the caller gets an object that has already run,
            // not just one that is configured. Any exception from execute propagates out of this
            // method.
            _SelRegistro.execute();
            return _SelRegistro;
        }
    }
}
