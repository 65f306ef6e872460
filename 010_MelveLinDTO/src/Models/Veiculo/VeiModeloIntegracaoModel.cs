/*
 * Database row for a modelo integration, mapping an empresa's modelo to FIPE and Molicar codes
 * under a CNPJ, with creation and update timestamps.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloIntegracaoModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ID")]
        public int Id { get; set; }

        /// <summary>
        /// Fourteen characters fit an unformatted CNPJ; a punctuated one with dots, slash and dash
        /// is longer and fails MaxLength.
        /// </summary>
        [Required]
        [MaxLength(14)]
        [Column("CNPJ")]
        public string? Cnpj { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string? Modelo { get; set; }

        [MaxLength(10)]
        [Column("FIPE")]
        public string? Fipe { get; set; }

        [MaxLength(10)]
        [Column("MOLICAR")]
        public string? Molicar { get; set; }

        /// <summary>
        /// Unlike the S/N flags in VeiModalidadeModel, this char has no RegularExpression check, so
        /// any character validates.
        /// </summary>
        [Column("LEMBRAR_SUGESTAO")]
        public char? LembrarSugestao { get; set; }

        [Required]
        [Column("DATA_CRIACAO")]
        public DateTime DataCriacao { get; set; }

        [Column("DATA_ATUALIZACAO")]
        public DateTime? DataAtualizacao { get; set; }
    }
}
