/*
 * Extends the six identifying fields with the item's details: part code, values, ICMS base and
 * tax, quantity, invoice data and dates. Every added property is optional, because value types are
 * nullable and strings carry only MaxLength. Null therefore stands for a missing value and passes
 * validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Ralretor
{
    public class FiaEspelhoItemModel : FiaEspelhoItemBaseModel
    {
        /// <summary>
        /// MaxLength bounds only string length; TipoPeca accepts up to 2 characters, so "ABC"
        /// fails.
        /// </summary>
        [MaxLength(2)]
        [Column("TIPO_PECA")]
        public string TipoPeca { get; set; }
        [Column("ID_ESPELHO")]
        public int? IdEspelho { get; set; }
        [MaxLength(12)]
        [Column("COD_PECA")]
        public string CodPeca { get; set; }
        [Column("COD_MARCA")]
        public int? CodMarca { get; set; }
        [Column("CHASSI_SIMP_REMESSA")]
        public int? ChassiSimpRemessa { get; set; }
        [Column("VLR_UNITARIO")]
        public decimal? VlrUnitario { get; set; }
        [Column("VLR_BASE_ICMS")]
        public decimal? VlrBaseIcms { get; set; }
        [Column("VLR_IMPOSTO_ICMS")]
        public decimal? VlrImpostoIcms { get; set; }
        [Column("QTD_ITEM")]
        public int? QtdItem { get; set; }
        [MaxLength(8)]
        [Column("COD_CLASSIFICACAO")]
        public string CodClassificacao { get; set; }
        [Column("ID_PECA_SIMP_REMESSA")]
        public int? IdPecaSimpRemessa { get; set; }
        [Column("STATUS")]
        public char? Status { get; set; }
        [Column("ESPELHO_ZERADO")]
        public char? EspelhoZerado { get; set; }
        /// <summary>
        /// The E and S groups have the same three shapes, a long contact, a long invoice number and
        /// a nullable date, and each group is set independently.
        /// </summary>
        [Column("CONTATO_E")]
        public long? ContatoE { get; set; }
        [Column("NUMERO_NOTA_FISCAL_E")]
        public long? NumeroNotaFiscalE { get; set; }
        [Column("DTA_EMISSAO_E")]
        public DateTime? DtaEmissaoE { get; set; }
        [Column("CONTATO_S")]
        public long? ContatoS { get; set; }
        [Column("NUMERO_NOTA_FISCAL_S")]
        public long? NumeroNotaFiscalS { get; set; }
        [Column("DTA_EMISSAO_S")]
        public DateTime? DtaEmissaoS { get; set; }
        /// <summary>
        /// AliqIcms is a double while the ICMS amounts are decimal, so rates and amounts use
        /// different numeric types.
        /// </summary>
        [Column("ALIQ_ICMS")]
        public double? AliqIcms { get; set; }
        [Column("REVP")]
        public long? Revp { get; set; }
        [MaxLength(3)]
        [Column("CANAL")]
        public string Canal { get; set; }
        [MaxLength(6)]
        [Column("AUTORIZ")]
        public string Autoriz { get; set; }
        [Column("DTA_AUTORIZ")]
        public DateTime? DtaAutoriz { get; set; }
        [Column("KM")]
        public int? Km { get; set; }
        [Column("DTA_VENDA")]
        public DateTime? DtaVenda { get; set; }
        /// <summary>
        /// Inconveniente allows up to 100 characters, the widest string limit in this model.
        /// </summary>
        [MaxLength(100)]
        [Column("INCONVENIENTE")]
        public string Inconveniente { get; set; }
    }
}
