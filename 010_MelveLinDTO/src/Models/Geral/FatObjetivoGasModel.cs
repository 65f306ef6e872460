/*
 * Record whose key and year fields carry [Required] for DataAnnotations validation. The period and
 * count fields are nullable, so a row can leave them empty.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class FatObjetivoGasModel
    {
        /// <summary>
        /// An int can't be null, so [Required] passes here even when the value is 0.
        /// </summary>
        [Required]
        public int Id { get; set; }
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        /// <summary>
        /// Vendedor has no [Required] attribute and reads 0 when unset.
        /// </summary>
        public int Vendedor { get; set; }
        [Required]
        public int Ano { get; set; }
        public int? Semana { get; set; }
        public int? Mes { get; set; }
        public int? Prospeccao { get; set; }
        public int? Comparecidos { get; set; }
        public int? Espontaneos { get; set; }
        public int? Retorno { get; set; }
        public int? TestDrive { get; set; }
        public int? Negociacao { get; set; }
        public int? VendasQtd { get; set; }
    }
}
