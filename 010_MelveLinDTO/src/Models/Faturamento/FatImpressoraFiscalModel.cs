/*
 * Maps one Impressora record to upper-case columns through Column attributes, with MaxLength
 * bounds on its strings. FatMntImpressoraFiscalCombo keeps just the number and description pair
 * without any attributes. Only Empresa and Revenda are Required, and as ints both default to 0
 * when absent.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatImpressoraFiscalModel
    {
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Key marks Impressora alone; Empresa and Revenda are Required but are not part of the
        /// key.
        /// </summary>
        [Key]
        [Column("IMPRESSORA")]
        public int Impressora { get; set; }

        [MaxLength(30)]
        [Column("DES_IMPRESSORA")]
        public string DesImpressora { get; set; }

        /// <summary>
        /// Loja is non-nullable, so a missing value reads as 0, unlike the nullable codes and
        /// counters below.
        /// </summary>
        [Column("LOJA")]
        public int Loja { get; set; }

        [MaxLength(20)]
        [Column("NUMERO_SERIE")]
        public string NumeroSerie { get; set; }

        [Column("CODFISCAL_OPERACAO_ISENTO")]
        public int? CodfiscalOperacaoIsento { get; set; }

        [Column("CODFISCAL_OPERACAO_SUBTRIB")]
        public int? CodfiscalOperacaoSubtrib { get; set; }

        [MaxLength(20)]
        [Column("MODELO_IMPRESSORA")]
        public string ModeloImpressora { get; set; }

        [MaxLength(20)]
        [Column("MARCA_IMPRESSORA")]
        public string MarcaImpressora { get; set; }

        /// <summary>
        /// MaxLength only caps the length. None of these strings is Required, so shorter values and
        /// null pass.
        /// </summary>
        [MaxLength(6)]
        [Column("COD_NACIONAL_IDENTIF_ECF")]
        public string CodNacionalIdentifEcf { get; set; }

        [MaxLength(7)]
        [Column("TIPO_ECF")]
        public string TipoEcf { get; set; }

        [MaxLength(10)]
        [Column("VERSAO_SOFTWARE_BASICO_ECF")]
        public string VersaoSoftwareBasicoEcf { get; set; }

        [Column("DATA_HORA_SBECF")]
        public DateTime? DataHoraSbecf { get; set; }

        /// <summary>
        /// A char? holds exactly one character or null, so it needs no length attribute.
        /// </summary>
        [Column("LETRA_MF_ADICIONAL")]
        public char? LetraMfAdicional { get; set; }

        [Column("VAL_GRANDE_TOTAL_ECF")]
        public decimal? ValGrandeTotalEcf { get; set; }

        [Column("NUM_CRO")]
        public int? NumCro { get; set; }

        [Column("CREDUCOES_Z")]
        public int? CreducoesZ { get; set; }

        [Column("VENDA_BRUTA")]
        public decimal? VendaBruta { get; set; }
    }

    /// <summary>
    /// Carries only Impressora and DesImpressora, with no Column, Key or validation attributes.
    /// </summary>
    public class FatMntImpressoraFiscalCombo
    {
        public int Impressora { get; set; }
        public string DesImpressora { get; set; }
    }
}
