/*
 * Defines a certificate record in two layers. RennotiaCigBaseModel holds Empresa, Veiculo and an
 * optional NumeroCig, and RennotiaCigModel adds contact, classification, transmission and external
 * Id fields. RennotiaCigBaseResultModel pairs a Mensagem with a base record. Validation rests on
 * DataAnnotations attributes only.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{   
    public class RennotiaCigBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }

        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int? NumeroCig { get; set; }

    }

    public class RennotiaCigModel : RennotiaCigBaseModel
    {
        public int? Revenda { get; set; }
        [MaxLength(44)]        
        public string? NomeDecisor { get; set; }
        public int? DddTelefone { get; set; }
        public long? Telefone { get; set; }
        public int? NumProdutoRennotia { get; set; }

        [Required]
        [Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
        public int Situacao { get; set; }

        /// <summary>
        /// RegularExpression must match the whole string, so only "1", "2" or "3" pass, and a
        /// two-character value such as "12" fails; null or empty text skips the pattern.
        /// </summary>
        [MaxLength(2)]
        [RegularExpression("[123]", ErrorMessage = "Apenas números entre [1...3]: 1 -> Urbano  2 -> Misto  3 -> Rodoviário")]
        public string? GrupoManutencao { get; set; }
        public char? CodAreaAtuacao { get; set; }
        [MaxLength(4)]
        public string? CodUtilizacao { get; set; }
        [MaxLength(2)]
        public string? CodRecurso1 { get; set; }
        [MaxLength(2)]
        public string? CodRecurso2 { get; set; }
        [MaxLength(2)]
        public string? CodRecurso3 { get; set; }
        public DateTime? DtaTransmissao { get; set; }
        public int? NumTransmissao { get; set; }
        /// <summary>
        /// The char is checked as its one-character string, so only uppercase S or N pass;
        /// lowercase s fails and null skips the check.
        /// </summary>
        [RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? Transmitir { get; set; }

        /// <summary>
        /// Kept as strings with no length or pattern rule; nothing here checks them against the
        /// option lists.
        /// </summary>
        public string? IdImplemento { get; set; }
        public string? IdSegMercado { get; set; }
        public string? IdSeveridade { get; set; }
        public string? IdTipoUso { get; set; }
        public string? IdAplicacaoCig { get; set; }
        public string? IdCigRennotia { get; set; }

    }

    public class RennotiaCigBaseResultModel
    {
        public string Mensagem { get; set; }
        public RennotiaCigBaseModel RegistroBase { get; set; }
    }
}
