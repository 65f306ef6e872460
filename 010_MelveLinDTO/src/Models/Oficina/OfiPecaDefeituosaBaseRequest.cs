/*
 * Request-side copy of the defective part key fields: company, dealer, contact, NroSg and stock
 * item. It has the same column names and the same limits as OfiPecaDefeituosaBaseModel. Request
 * models inherit from it, and on its own it serves as the identifier of the record to change in
 * update requests.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;
using System.ComponentModel.DataAnnotations;
using System;
using MelveLin.Utils;
using Newtonsoft.Json.Linq;

namespace MelveLin.DTO.Models.Oficina
    {
    public class OfiPecaDefeituosaBaseRequest
        {
        /// <summary>
        /// On a non-nullable int, Required always passes, so Range alone enforces 0 to 999999.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("CONTATO")]
        public long Contato { get; set; }

        [Required]
        [MaxLength(15)]
        [Column("NRO_SG")]
        public string NroSg { get; set; }

        /// <summary>
        /// Range allows at most seven digits: 9999999 passes and 10000000 fails.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        }
    }
