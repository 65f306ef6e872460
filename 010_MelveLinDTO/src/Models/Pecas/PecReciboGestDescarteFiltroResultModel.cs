/*
 * Tags each value with SQLPaginacaoFiltro and an upper-case name. Five of the seven names
 * (EMPRESA, REVENDA, NUMERO_NOTA_FISCAL, DTA_INICIAL, DTA_FINAL) match Column names on
 * PecReciboGestDescarteModel. Only Empresa and Revenda are non-nullable.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecReciboGestDescarteFiltroResultModel
    {

        [SQLPaginacaoFiltro("EMPRESA")]
        public int Empresa { get; set; }

        [SQLPaginacaoFiltro("REVENDA")]
        public int Revenda { get; set; }

        [SQLPaginacaoFiltro("NUMERO_NOTA_FISCAL")]
        public Nullable<long> NumeroNotaFiscal { get; set; }

        [SQLPaginacaoFiltro("DTA_INICIAL")]
        public Nullable<DateTime> DtaInicial { get; set; }

        [SQLPaginacaoFiltro("DTA_FINAL")]
        public Nullable<DateTime> DtaFinal { get; set; }

        /// <summary>
        /// CONTATO and GRUPO_PECAS have no matching Column on PecReciboGestDescarteModel.
        /// </summary>
        [SQLPaginacaoFiltro("CONTATO")]
        public Nullable<long> Contato { get; set; }

        [SQLPaginacaoFiltro("GRUPO_PECAS")]
        public Nullable<int> GrupoPecas { get; set; }
    }
}
