/*
 * Extends the four-column key with the data columns of a portfolio row: four monthly values, an
 * average, days, last-invoice date, segment and update date, each mapped to its column by name.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VEP
{
    public class CacCarteiraVendedorModel : CacCarteiraVendedorBaseModel
    {
        [Column("MES_1")]
        public decimal? Mes1 { get; set; }
        [Column("MES_2")]
        public decimal? Mes2 { get; set; }
        [Column("MES_3")]
        public decimal? Mes3 { get; set; }
        [Column("MES_4")]
        public decimal? Mes4 { get; set; }
        [Column("MEDIA")]
        public decimal? Media { get; set; }
        /// <summary>
        /// Every column added here is nullable, so a row may leave any of them unset; only the
        /// inherited key fields carry Required.
        /// </summary>
        [Column("DIAS")]
        public int? Dias { get; set; }
        [Column("DTA_ULTIMA_NOTA")]
        public DateTime? DtaUltimaNota { get; set; }
        [Column("SEGMENTO")]
        public int? Segmento { get; set; }
        [Column("DTA_ATUALIZACAO")]
        public DateTime? DtaAtualizacao { get; set; }
    }
}
