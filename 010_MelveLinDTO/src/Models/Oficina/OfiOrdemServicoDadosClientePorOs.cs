/*
 * Client and model data for one order, with Column attributes naming the database column each
 * property maps to for mappers that read them. Required strings reject null or blank and are
 * capped in length, and required numbers are limited by digit count.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoDadosClientePorOs
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("NRO_OS")]
        public int NroOs { get; set; }

        [Column("TIPO_ATENDIMENTO")]
        public char? TipoAtendimento { get; set; }

        /// <summary>
        /// DtaAbertura maps to column DTA_EMISSAO, so the property and column names differ, and
        /// renaming either side breaks the mapping.
        /// </summary>
        [Required]
        [Column("DTA_EMISSAO")]
        public DateTime DtaAbertura { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        [Column("SITUACAO_LANCAMENTO")]
        public char? SituacaoLancamento { get; set; }

        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int Cliente { get; set; }

        /// <summary>
        /// NomeCliente reads from column NOME rather than from a column named after the property.
        /// </summary>
        [Required]
        [MaxLength(70)]
        [Column("NOME")]
        public string NomeCliente { get; set; }

        [Column("PRECO_GARANTIA_PECAS")]
        public char? PrecoGarantiaPecas { get; set; }

        [Required]
        [MaxLength(20)]
        [Column("MODELO")]
        public string Modelo { get; set; }

        [Required]
        [MaxLength(100)]
        [Column("DES_MODELO")]
        public string DesModelo { get; set; }
        /// <summary>
        /// The service fields from here on have no Column attribute, so they get no column name
        /// from this class; ServicoPmsScania is the only nullable one.
        /// </summary>
        public int? ServicoPmsScania { get; set; }
        public int ServicoExterno { get; set; }
        public int ServicoInterno { get; set; }
        public int ServicoRevisao { get; set; }
        public int ServicoGarantia { get; set; }
    }
}
