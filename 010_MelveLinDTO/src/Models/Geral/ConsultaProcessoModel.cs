/*
 * Describes a process record in two shapes with the same fields: NomeDll and NomeFuncao,
 * DtaSolicitacao and DtaExecucao, Status, Usuario, error and report texts, IdTem and the
 * JsonSolicitacao, JsonResposta and Arquivo strings. The two classes differ only in Status, a char
 * in ConsultaProcessoItemModel and a string in ConsultaProcessoHistoricoModel. The first ten
 * properties of ConsultaProcessoItemModel repeat those of GerFilaProcessoCompletoModel with its
 * base, with the same types and limits but no Column names.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class ConsultaProcessoItemModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Id { get; set; }

        [Required]
        [MaxLength(100)]
        public string NomeDll { get; set; }

        [Required]
        [MaxLength(100)]
        public string NomeFuncao { get; set; }

        public DateTime? DtaSolicitacao { get; set; }

        public DateTime? DtaExecucao { get; set; }

        /// <summary>
        /// A char holds exactly one character, and Required passes even for the default '\0'
        /// because a value type is never null.
        /// </summary>
        [Required]
        public char Status { get; set; }

        public int? Usuario { get; set; }

        [MaxLength(1000)]
        public string Erro { get; set; }

        [MaxLength(100)]
        public string NomeRelatorio { get; set; }

        [MaxLength(2000)]
        public string ParametroRelatorio { get; set; }

        /// <summary>
        /// As with Id, a value of 0 passes both Required and the Range check.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int IdTem { get; set; }
        /// <summary>
        /// These three strings carry no length limit or requirement, unlike the report fields above
        /// them.
        /// </summary>
        public string JsonSolicitacao { get; set; }
        public string JsonResposta { get; set; }
        public string Arquivo { get; set; }
    }

    public class ConsultaProcessoHistoricoModel
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int Id { get; set; }

        [Required]
        [MaxLength(100)]
        public string NomeDll { get; set; }

        [Required]
        [MaxLength(100)]
        public string NomeFuncao { get; set; }

        public DateTime? DtaSolicitacao { get; set; }

        public DateTime? DtaExecucao { get; set; }

        /// <summary>
        /// Here Status is a string, so Required rejects null, empty and whitespace-only text, which
        /// the char Status of ConsultaProcessoItemModel cannot express.
        /// </summary>
        [Required]
        public string Status { get; set; }

        public int? Usuario { get; set; }

        [MaxLength(1000)]
        public string Erro { get; set; }

        [MaxLength(100)]
        public string NomeRelatorio { get; set; }

        [MaxLength(2000)]
        public string ParametroRelatorio { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public int IdTem { get; set; }

        public string JsonSolicitacao { get; set; }
        public string JsonResposta { get; set; }
        public string Arquivo { get; set; }
    }
}
