/*
 * Two integer properties mapped to the columns EMPRESA and REVENDA.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroBaseModel
    {
        /// <summary>
        /// Required never fails on a non-nullable int: zero still counts as present.
        /// </summary>
        [Required]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }
}
