/*
 * Gives callers one object for the list, read, create, update and delete operations of
 * ScaPedidoPecasModulo. Each method forwards its arguments and optional transaction unchanged and
 * returns the module's result. Only a parameterless constructor exists, so the module always
 * builds with its own setup and takes no external context.
 */
using MelveLin.DTO.Models.ScaArquivoEspped;
using MelveLin.DTO;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.ScaArquivoEspped.Modulos;
using System.Collections.Generic;
using System.Data;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Passes the ScaPedidoPecasModulo operations straight through to the database module.
    /// </summary>
    public class ScaPedidoPecasService
    {
        /// <summary>
        /// Readonly, so it is set once per service and shared by every call.
        /// </summary>
        private readonly ScaPedidoPecasModulo bdModulo;

        public ScaPedidoPecasService()
        {
            bdModulo = new ScaPedidoPecasModulo();
        }

        /// <summary>
        /// The model types are written as DTO.Models.ScaArquivoEspped in full so the names bind to
        /// those DTO models. The list is limited to one empresa and revenda pair.
        /// </summary>
        public List<DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel> ObterListaScaPedidoPecas(int empresa, int revenda, IDbTransaction transaction = null)
        {
            return bdModulo.ObterListaScaPedidoPecas(empresa, revenda, transaction);
        }

        public DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel ObterRegistroScaPedidoPecas(DTO.Models.ScaArquivoEspped.ScaPedidoPecasBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.ObterRegistroScaPedidoPecas(identificadorRegistro, transaction);
        }

        public string CriaRegistroScaPedidoPecas(DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel registro, IDbTransaction transaction = null)
        {
            return bdModulo.CriaRegistroScaPedidoPecas(registro, transaction);
        }

        /// <summary>
        /// registro holds the new values and identificadorRegistro selects the row to change.
        /// </summary>
        public string AlteraRegistroScaPedidoPecas(DTO.Models.ScaArquivoEspped.ScaPedidoPecasModel registro, DTO.Models.ScaArquivoEspped.ScaPedidoPecasBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            return bdModulo.AlteraRegistroScaPedidoPecas(registro, identificadorRegistro, transaction);
        }

        /// <summary>
        /// The delete key is the empresa, the revenda and the segment code CodSegmento, all passed
        /// as given.
        /// </summary>
        public string ExcluiRegistroScaPedidoPecas(int Empresa, int Revenda, string CodSegmento, IDbTransaction transaction = null)
        {
            return bdModulo.ExcluiRegistroScaPedidoPecas(Empresa, Revenda, CodSegmento, transaction);
        }
    }
}
