/*
 * Holds a customer classification band for an empresa and revenda, and the related ClassPorcentual
 * type, which adds a val field.
 */
using System.ComponentModel.DataAnnotations;


namespace MelveLin.DTO.Models.Oficina
{
    public class OfiClassificacaoClienteModel
    {
        [Required]
        public int empresa { get; set; }
        public int revenda { get; set; }
        public char classificacao { get; set; }

        /// <summary>
        /// The pattern must match the whole text of the char, so only F, T or P pass validation.
        /// </summary>
        [RegularExpression("[FTP]")]
        public char tipo { get; set; }
        public int perInicial { get; set; }
        public int perFinal { get; set; }
    }

    public class ClassPorcentual
    {
        public char tipo { get; set; }
        public int val { get; set; }
        public int perInicial { get; set; }
        public int perFinal { get; set; }
    }
}
