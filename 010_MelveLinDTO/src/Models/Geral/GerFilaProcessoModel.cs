/*
 * Splits a queue process row into GerFilaProcessoBaseModel, which holds only the Id key, and
 * GerFilaProcessoCompletoModel, which adds NomeDll, NomeFuncao, request and execution dates,
 * Status, Usuario, Erro and report name and parameters. Every property names its column through
 * ColumnAttribute.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerFilaProcessoBaseModel
    {
        /// <summary>
        /// Id has the same Range bound as the Id in ConsultaProcessoModel, and a value of 0 passes
        /// both Required and Range.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ID")]
        public int Id { get; set; }
    }

    public class GerFilaProcessoCompletoModel : GerFilaProcessoBaseModel
    {
        [Required]
        [MaxLength(100)]
        [Column("NOME_DLL")]
        public string NomeDll { get; set; }

        [Required]
        [MaxLength(100)]
        [Column("NOME_FUNCAO")]
        public string NomeFuncao { get; set; }

        [Column("DTA_SOLICITACAO")]
        public DateTime? DtaSolicitacao { get; set; }

        [Column("DTA_EXECUCAO")]
        public DateTime? DtaExecucao { get; set; }

        /// <summary>
        /// Required passes for any char, including the default '\0'.
        /// </summary>
        [Required]
        [Column("STATUS")]
        public char Status { get; set; }

        [Column("USUARIO")]
        public int? Usuario { get; set; }

        [MaxLength(1000)]
        [Column("ERRO")]
        public string Erro { get; set; }

        [MaxLength(100)]
        [Column("NOME_RELATORIO")]
        public string NomeRelatorio { get; set; }

        [MaxLength(2000)]
        [Column("PARAMETRO_RELATORIO")]
        public string ParametroRelatorio { get; set; }
    }
}
