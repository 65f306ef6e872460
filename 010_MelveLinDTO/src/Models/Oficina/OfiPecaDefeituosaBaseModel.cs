/*
 * Key fields of a defective part record, each mapped to a column and bounded by digit count. Every
 * field is marked Required. On the non-nullable numbers that mark cannot fail, so the Range
 * attributes do the real checking. NroSg is the only field where Required can reject a value.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;
using System.ComponentModel.DataAnnotations;
using System;
using MelveLin.Utils;

namespace MelveLin.DTO.Models.Oficina
    {
    public class OfiPecaDefeituosaBaseModel
        {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// The ten-digit bound 9999999999 is larger than int.MaxValue, which is why Contato is a
        /// long.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only text, and MaxLength then caps the text
        /// at 15 characters.
        /// </summary>
        [Required]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        }
    }
