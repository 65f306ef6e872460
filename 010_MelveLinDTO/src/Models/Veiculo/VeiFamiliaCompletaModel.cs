/*
 * Complete family record, mapped column by column. It validates the key and descriptive fields and
 * holds nullable settings for stock-age bands, profit margins and external codes. Empresa and
 * Familia identify the row, while Marca and DesFamilia are required text with length caps.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFamiliaCompletaModel
    {

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Familia accepts 0 through 999. As with Empresa, Required adds no check to a non-nullable
        /// int.
        /// </summary>
        [Required]
        [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("FAMILIA")]
        public int Familia { get; set; }

        [Required]
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

        [Required]
        [MaxLength(30)]
        [Column("DES_FAMILIA")]
        public string DesFamilia { get; set; }

        [Column("NOVO_USADO")]
        public char? NovoUsado { get; set; }

        /// <summary>
        /// TipoFamilia is a non-nullable char, so Required always passes and an unset value is the
        /// '\0' character.
        /// </summary>
        [Required]
        [Column("TIPO_FAMILIA")]
        public char TipoFamilia { get; set; }

        [Column("FAMILIA_GRUPO")]
        public int? FamiliaGrupo { get; set; }

        [Column("TEMPO_ESTOQUE_DIF")]
        public char? TempoEstoqueDif { get; set; }

        /// <summary>
        /// Five INI/FIM pairs follow, one for each colour name. No attribute links a start to its
        /// end, so nothing here checks that a start is not after its end.
        /// </summary>
        [Column("QTD_DIAS_INI_PRETO")]
        public int? QtdDiasIniPreto { get; set; }

        [Column("QTD_DIAS_FIM_PRETO")]
        public int? QtdDiasFimPreto { get; set; }

        [Column("QTD_DIAS_INI_CINZA")]
        public int? QtdDiasIniCinza { get; set; }

        [Column("QTD_DIAS_FIM_CINZA")]
        public int? QtdDiasFimCinza { get; set; }

        [Column("QTD_DIAS_INI_VERDE")]
        public int? QtdDiasIniVerde { get; set; }

        [Column("QTD_DIAS_FIM_VERDE")]
        public int? QtdDiasFimVerde { get; set; }

        [Column("QTD_DIAS_INI_AZUL")]
        public int? QtdDiasIniAzul { get; set; }

        [Column("QTD_DIAS_FIM_AZUL")]
        public int? QtdDiasFimAzul { get; set; }

        [Column("QTD_DIAS_INI_VERMELHO")]
        public int? QtdDiasIniVermelho { get; set; }

        [Column("QTD_DIAS_FIM_VERMELHO")]
        public int? QtdDiasFimVermelho { get; set; }

        [MaxLength(100)]
        [Column("CLASSE_RENNOTIA")]
        public string? ClasseRennotia { get; set; }

        [Column("ID_ICARROS")]
        public int? IdIcarros { get; set; }

        /// <summary>
        /// ValLucro is a decimal but PercLucro is a double, so the percentage carries binary
        /// floating-point rounding.
        /// </summary>
        [Column("VAL_LUCRO")]
        public decimal? ValLucro { get; set; }

        [Column("PERC_LUCRO")]
        public double? PercLucro { get; set; }

        /// <summary>
        /// The three external code strings are capped at 3, 2 and 4 characters respectively.
        /// </summary>
        [MaxLength(3)]
        [Column("COD_FAMILIA_DRABETIX")]
        public string? CodFamiliaDrabetix { get; set; }

        [MaxLength(2)]
        [Column("SERIE_CODE_SELROZO")]
        public string? SerieCodeSelrozo { get; set; }

        [MaxLength(4)]
        [Column("LINE_CODE_SELROZO")]
        public string? LineCodeSelrozo { get; set; }

        [Column("CHECKLISTID")]
        public int? Checklistid { get; set; }

    }
}
