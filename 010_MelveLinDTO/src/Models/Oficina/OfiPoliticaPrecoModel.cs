/*
 * A row mapped column by column through ColumnAttribute, with PoliticaPreco and a required
 * description of up to 40 characters; the PRC_* and PCT_SERVICOS values are nullable decimals, so
 * each can be absent.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiPoliticaPrecoModel 
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }
        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
        [Required]
        [Column("POLITICA_PRECO")]
        public int PoliticaPreco { get; set; }
        /// <summary>
        /// By default Required rejects null, empty and whitespace-only strings, and MaxLength
        /// rejects 41 or more characters.
        /// </summary>
        [Required]
        [MaxLength(40)]
          [Column("DES_POLITICA")]
        public string DesPolitica { get; set; }
        [Column("PRC_PUBLICO")]
        public decimal? PrcPublico { get; set; }
        [Column("PRC_GARANTIA")]
        public decimal? PrcGarantia { get; set; }
        [Column("PRC_INTERNO")]
        public decimal? PrcInterno { get; set; }
        [Column("PRC_REVISAO")]
        public decimal? PrcRevisao { get; set; }
        [Column("PRC_SITE_VW")]
        public decimal? PrcSiteVw { get; set; }
        [Column("PCT_SERVICOS")]
        public decimal? PctServicos { get; set; }
    }
}
