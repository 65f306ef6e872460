/*
 * Holds the Empresa and Revenda pair, validated to 0–999999 and 0–99 and mapped to columns EMPRESA
 * and REVENDA.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    public class CacParametroBaseModel
    {
        /// <summary>
        /// Range accepts 0 here, unlike CacParametroModel; 1000000 fails with the six-digit
        /// message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }        
    }
}
