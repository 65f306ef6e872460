/*
 * Carries a single client number, mapped to the CLIENTE column and validated by data annotations.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Faturamento;

    public class FatClienteBaseModel
    {
        /// <summary>
        /// Range rejects negatives and values over eight digits, such as 100000000.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        [Column("CLIENTE")]
        public int Cliente { get; set; }
    }
