/*
 * Forwards calls for ScaTipoServicoDescontoPeca records to one ScaTipoServicoDescontoPecaModulo,
 * created per service object, and returns each result unchanged. Listing is scoped by company and
 * branch, and a second list narrows that further by tipoServico. Reads and updates identify a
 * record by a base model, while deletion takes the four key values directly. Every data call
 * forwards an optional IDbTransaction as given.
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
    /// Passes the ScaTipoServicoDescontoPecaModulo operations straight through to the database module.
    /// </summary>
    public class ScaTipoServicoDescontoPecaService
    {
        private readonly ScaTipoServicoDescontoPecaModulo bdModulo;

        public ScaTipoServicoDescontoPecaService()
        {
            bdModulo = new ScaTipoServicoDescontoPecaModulo();
        }

        /// <summary>
        /// Builds the module over the caller's IMelveLinDbContext instead of with its parameterless
        /// constructor.
        /// </summary>
        public ScaTipoServicoDescontoPecaService(IMelveLinDbContext dbContext)
        {
            bdModulo = new ScaTipoServicoDescontoPecaModulo(dbContext);
        }

        /// <summary>
        /// empresa and revenda are forwarded as given; no value is checked here.
        /// </summary>
        public List<ScaTipoServicoDescontoPecaModel> ObterListaScaTipoServicoDescontoPeca(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaTipoServicoDescontoPeca(empresa, revenda, transaction);
        }

        /// <summary>
        /// Adds tipoServico to the empresa and revenda filter of the plain list above.
        /// </summary>
        public List<ScaTipoServicoDescontoPecaModel> ListaDescontoPecaPorTipoServico(int empresa, int revenda, string tipoServico, IDbTransaction transaction = null)
        {
            return bdModulo.ListaDescontoPecaPorTipoServico(empresa, revenda, tipoServico, transaction);
        }

        public ScaTipoServicoDescontoPecaModel ObterRegistroScaTipoServicoDescontoPeca(ScaTipoServicoDescontoPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaTipoServicoDescontoPeca(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaTipoServicoDescontoPeca(ScaTipoServicoDescontoPecaModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaTipoServicoDescontoPeca(registro, transaction);
        }

        public string AlteraRegistroScaTipoServicoDescontoPeca(ScaTipoServicoDescontoPecaModel registro, ScaTipoServicoDescontoPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaTipoServicoDescontoPeca(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Empresa, Revenda, TipoServico and CategoriaPeca are forwarded together to pick the
        /// record to delete.
        /// </summary>
        public string ExcluiRegistroScaTipoServicoDescontoPeca(int Empresa, int Revenda, string TipoServico, int CategoriaPeca, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaTipoServicoDescontoPeca(Empresa, Revenda, TipoServico, CategoriaPeca, transaction);
        }
    }
}
