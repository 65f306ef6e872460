/*
 * Pairs an item number with its description for listings. Validation rejects numbers above 9999999
 * (for example 10000000) and descriptions longer than 90 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class ItemEstoqueRevendaModel
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// DesItemEstoque
        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }
    }
}
