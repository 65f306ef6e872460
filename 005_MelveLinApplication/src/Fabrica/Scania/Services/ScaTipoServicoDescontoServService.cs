/*
 * Forwards calls for ScaTipoServicoDescontoServ records to one ScaTipoServicoDescontoServModulo
 * and returns each result unchanged. It mirrors ScaTipoServicoDescontoPecaService, with
 * CategoriaServico in place of CategoriaPeca. It offers lists by company and branch, a list
 * narrowed by tipoServico, read and update by base model, and deletion by four key values. The
 * optional IDbTransaction on each call is passed through as given.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Exceptions;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Xml.Serialization;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaTipoServicoDescontoServModulo operations straight through to the database module.
    /// </summary>
    public class ScaTipoServicoDescontoServService
    {
        private readonly ScaTipoServicoDescontoServModulo bdModulo;

        /// <summary>
        /// This class has only the parameterless constructor, so, unlike the services above, it
        /// cannot be handed a caller's IMelveLinDbContext.
        /// </summary>
        public ScaTipoServicoDescontoServService()
        {
            bdModulo = new ScaTipoServicoDescontoServModulo();
        }

        public List<ScaTipoServicoDescontoServModel> ObterListaScaTipoServicoDescontoServ(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaTipoServicoDescontoServ(empresa, revenda, transaction);
        }

        /// <summary>
        /// Adds tipoServico to the empresa and revenda filter of the plain list above.
        /// </summary>
        public List<ScaTipoServicoDescontoServModel> ListaDescontoServicoPorTipoServico(int empresa, int revenda, string tipoServico, IDbTransaction transaction = null)
        {
            return bdModulo.ListaDescontoServicoPorTipoServico(empresa, revenda, tipoServico, transaction);
        }

        public ScaTipoServicoDescontoServModel ObterRegistroScaTipoServicoDescontoServ(ScaTipoServicoDescontoServBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaTipoServicoDescontoServ(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaTipoServicoDescontoServ(ScaTipoServicoDescontoServModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaTipoServicoDescontoServ(registro, transaction);
        }

        public string AlteraRegistroScaTipoServicoDescontoServ(ScaTipoServicoDescontoServModel registro, ScaTipoServicoDescontoServBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaTipoServicoDescontoServ(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The record to delete is picked by Empresa, Revenda, TipoServico and CategoriaServico
        /// together.
        /// </summary>
        public string ExcluiRegistroScaTipoServicoDescontoServ(int Empresa, int Revenda, string TipoServico, int CategoriaServico, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaTipoServicoDescontoServ(Empresa, Revenda, TipoServico, CategoriaServico, transaction);
        }
    }
}
