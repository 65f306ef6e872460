/*
 * Holds one frequency model: an identifier pair, a description, a scoring type, twelve monthly
 * integer values, three score values and an optional classification for new items. Validation
 * comes from DataAnnotations attributes, which a validator checks when it runs.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecModeloFrequenciaCompletaModel
    {
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Required rejects a null, empty or whitespace-only string, and MaxLength(3) rejects
        /// anything longer than three characters.
        /// </summary>
        [Required]
        [MaxLength(3)]
        public string Modelo { get; set; }
        [MaxLength(30)]
        [Required]
        public string DesModelo { get; set; }
        [Required]
        public char TipoPontuacao { get; set; }
        /// <summary>
        /// Required on a non-nullable int is met by any value, zero included, because the value is
        /// never null.
        /// </summary>
        [Required]
        public int Mes01 { get; set; }
        [Required]
        public int Mes02 { get; set; }
        [Required]
        public int Mes03 { get; set; }
        [Required]
        public int Mes04 { get; set; }
        [Required]
        public int Mes05 { get; set; }
        [Required]
        public int Mes06 { get; set; }
        [Required]
        public int Mes07 { get; set; }
        [Required]
        public int Mes08 { get; set; }
        [Required]
        public int Mes09 { get; set; }
        [Required]
        public int Mes10 { get; set; }
        [Required]
        public int Mes11 { get; set; }
        [Required]
        public int Mes12 { get; set; }
        [Required]
        public int ValPontuacaoA { get; set; }
        [Required]
        public int ValPontuacaoB { get; set; }
        [Required]
        public int ValPontuacaoC { get; set; }
        /// <summary>
        /// Nullable and without Required, so a missing value passes validation.
        /// </summary>
        public char? ClassificaItemNovo { get; set; }

    }
