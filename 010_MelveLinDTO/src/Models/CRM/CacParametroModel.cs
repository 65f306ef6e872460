/*
 * Holds the settings of one Empresa and Revenda pair, with DataAnnotations rules that model
 * validation applies: ranges on the key, single-letter flags and maximum lengths on the text
 * fields.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.CRM
{
    public class CacParametroModel
    {
        /// <summary>
        /// Range starts at 1, so 0 fails with this message, whereas CacParametroBaseModel accepts
        /// 0.
        /// </summary>
        [Required]
        [Range(1, 999999, ErrorMessage = "O valor da Empresa deve estar entre 1 e 999999.")]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99, ErrorMessage = "O valor da Revenda deve estar entre 1 e 99.")]
        public int Revenda { get; set; }

        /// <summary>
        /// RegularExpression must match the whole value, so only S or N passes; a null flag is not
        /// checked and passes.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char? ObrigaTestdriveAtendimento { get; set; }

        /// <summary>
        /// StringLength 100 with minimum 0 accepts null and empty text; 101 characters fail.
        /// </summary>
        [StringLength(100, MinimumLength = 0)]
        public string? RseFormaTel { get; set; }

        [StringLength(100, MinimumLength = 0)]
        public string? RseFormaWeb { get; set; }

        [StringLength(100, MinimumLength = 0)]
        public string? RseFormaPre { get; set; }
        public int? FaaQuestionarioResgate { get; set; }
        public int? FaaQuestaoResgAvalVend { get; set; }
        public int? FaaQuestaoResgBestdrive { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char? ObrigaQuestionarioAtend { get; set; }
        /// <summary>
        /// Non-nullable and without attributes, so an unset value stays 0 and passes validation.
        /// </summary>
        public int RseQuestionarioPadrao { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char? ObrigaMotivoNaoVenda { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char? UtilizaDtaBaseVendedor { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char? ContabilizaContatosTel { get; set; }

        [RegularExpression("[SN]", ErrorMessage = "N -> Não  S -> Sim")]
        public char? InteresseObrigatorio { get; set; }

        [StringLength(400, MinimumLength = 0)]
        public string? DescricaoNovoContatoFaa { get; set; }
        public int DiasLimiteProximoContato { get; set; }

        /// <summary>
        /// Only P or F passes here, not the S or N used by the other flags.
        /// </summary>
        [RegularExpression("[PF]", ErrorMessage = "P -> Proposta  F -> Formação de Preço")]
        public char? AberturaProposta { get; set; }

        [StringLength(100, MinimumLength = 0)]
        public string? RseOrigemLead { get; set; }

        [StringLength(100, MinimumLength = 0)]
        public string? RseOrigemOficina { get; set; }

        [StringLength(100, MinimumLength = 0)]
        public string? RseQuestionario { get; set; }

        /// <summary>
        /// Allows 200 characters, twice the limit of the Rse text fields.
        /// </summary>
        [StringLength(200, MinimumLength = 0)]
        public string? UsuarioResgate { get; set; }
    }
}
