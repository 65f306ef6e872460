/*
 * Holds the direct-sale figures, dates, process number and notes, each property tied by its Column
 * attribute to a database column name. Every number and date is nullable, so an absent value stays
 * null rather than becoming zero or DateTime.MinValue.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ControleVendaDiretaModel
    {
        [Column("PRC_PUBLICO_VD")]
        public double? PrcPublicoVd { get; set; }

        [Column("VLR_DESCONTO_VD")]
        public double? VlrDescontoVd { get; set; }

        [Column("PER_DESCONTO_VD")]
        public double? PerDescontoVd { get; set; }

        [Column("VLR_COMISSAO_VD")]
        public double? VlrComissaoVd { get; set; }

        [Column("PER_COMISSAO_VD")]
        public double? PerComissaoVd { get; set; }

        [Column("VLR_CORTESIA_VD")]
        public double? VlrCortesiaVd { get; set; }

        /// <summary>
        /// MaxLength caps the process number at 20 characters when data annotations are validated;
        /// it is the only string here not limited to 200.
        /// </summary>
        [MaxLength(20)]
        [Column("NRO_PROCESSO_VD")]
        public string NroProcessoVd { get; set; }

        [Column("SEGMENTO_VD")]
        public int? SegmentoVd { get; set; }

        [Column("NRO_NOTA_VD")]
        public long? NroNotaVd { get; set; }

        [Column("DTA_BAIXA_VD")]
        public DateTime? DtaBaixaVd { get; set; }

        [Column("DTA_CHEGADA_FAB_VD")]
        public DateTime? DtaChegadaFabVd { get; set; }

        [Column("DTA_ENTREGA_VD")]
        public DateTime? DtaEntregaVd { get; set; }

        [Column("DTA_CREDITO_VD")]
        public DateTime? DtaCreditoVd { get; set; }

        /// <summary>
        /// Both notes share the same 200-character limit.
        /// </summary>
        [MaxLength(200)]
        [Column("OBSERVACAO_1_VD")]
        public string Observacao1Vd { get; set; }

        [MaxLength(200)]
        [Column("OBSERVACAO_2_VD")]
        public string Observacao2Vd { get; set; }
    }
}
