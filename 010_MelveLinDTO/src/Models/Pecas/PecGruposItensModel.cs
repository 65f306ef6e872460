/*
 * Validates one part-group record and pairs each property with its database column through Column.
 * Required, Range, StringLength and RegularExpression bound digits, lengths and allowed letters;
 * the nullable properties near the end are optional, since those attributes accept a null value.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecGruposItensModel
    {
        /// <summary>
        /// Required also rejects an empty or whitespace string, so Marca needs one to four
        /// characters.
        /// </summary>
        [Required]
        [MaxLength(4)]
        [Column("MARCA")]
        public string Marca { get; set; }

        /// <summary>
        /// Range starts at 1, so a group of 0 fails even though the field is required.
        /// </summary>
        [Required]
        [Range(1, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("GRUPO")]
        public int Grupo { get; set; }

        [Required]
        [Range(1, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [StringLength(3, MinimumLength = 1)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        [Required]
        [Range(1, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("MODELO_CONSUMO")]
        public int ModeloConsumo { get; set; }

        [Range(1, 99, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
        [Column("INDICE")]
        public int? Indice { get; set; }

        [Required]
        [StringLength(40, MinimumLength = 1)]
        [Column("DES_GRUPO")]
        public string DesGrupo { get; set; }

        /// <summary>
        /// Both bounds are double, so a value such as 12.5 passes while 1000 fails the upper bound.
        /// </summary>
        [Required]
        [Range(0.00, 999.99)]
        [Column("PCT_LUCRO")]
        public double PctLucro { get; set; }

        /// <summary>
        /// Required only rejects null, which a char never is, so any character, including the
        /// default '\0', passes here and on the other char flags without a pattern.
        /// </summary>
        [Required]
        [Column("IDENTIFICACAO_GRUPO")]
        public char IdentificacaoGrupo { get; set; }

        [Required]
        [Column("GRUPO_DA_MONTADORA")]
        public char GrupoDaMontadora { get; set; }

        /// <summary>
        /// RegularExpressionAttribute requires the pattern to match the whole string form of the
        /// value, so only a single L, N or S passes; the message lists their meanings.
        /// </summary>
        [Required]
        [RegularExpression(@"[LNS]", ErrorMessage = "L -> Livre  N -> Conforme Regua de Edição  S -> De Acordo com a Montadora")]
        [Column("EDICAO_INFORMADA")]
        public char EdicaoInformada { get; set; }

        [Required]
        [Column("PRECO_AUTOMATICO")]
        public char PrecoAutomatico { get; set; }

        [Required]
        [Column("CALC_CUSTO_REPOSICAO")]
        public char CalcCustoReposicao { get; set; }

        [Required]
        [StringLength(40, MinimumLength = 1)]
        [Column("MASCARA_CLASSIFICACAO")]
        public string MascaraClassificacao { get; set; }

        [Required]
        [StringLength(30, MinimumLength = 1)]
        [Column("MASCARA_EDICAO")]
        public string MascaraEdicao { get; set; }

        /// <summary>
        /// A null value skips the pattern check, so this field is optional; when it is given, it
        /// must be exactly P, C or U.
        /// </summary>
        [RegularExpression(@"[PCU]", ErrorMessage = "P -> Preço  C -> Custo  U -> Última Aquisição")]
        [Column("CALCULO_PRECO_AUTOMATICO")]
        public char? CalculoPrecoAutomatico { get; set; }

        [Range(0.0, 99999999999.99)]
        [Column("VALOR_MINIMO_COMPRAS")]
        public double? ValorMinimoCompras { get; set; }

        [Range(-99999.98, 99999.99)]
        [Column("PERCENTUAL_RENTABILIDADE")]
        public double? PercentualRentabilidade { get; set; }

        [Range(-99999.98, 99999.99)]
        [Column("PERC_RENTABILIDADE_ATACADO")]
        public double? PercRentabilidadeAtacado { get; set; }

        [RegularExpression(@"[NS]", ErrorMessage = "N -> Não  S -> Sim")]
        [Column("PRECO_REVENDA")]
        public char? PrecoRevenda { get; set; }

        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("SCA_COD_GRUPO")]
        public int? ScaCodGrupo { get; set; }

        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("SCA_COD_SUBGRUPO")]
        public int? ScaCodSubgrupo { get; set; }

        /// <summary>
        /// No Range or pattern applies, so any value, including a negative one, is accepted.
        /// </summary>
        [Column("PER_REBATE")]
        public double? percentualRebate { get; set; }
    }
}
