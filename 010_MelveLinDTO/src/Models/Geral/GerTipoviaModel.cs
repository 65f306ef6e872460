/*
 * Describes a Tipovia record: a required code of up to 10 characters, a required DesTipovia of up
 * to 30, and an optional CodOpv of up to 3.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerTipoviaModel
    {
        [Required()][MaxLength(10)]
        public string Tipovia { get; set; }

        [Required()][MaxLength(30)]
        public string DesTipovia { get; set; }

        [MaxLength(3)]
        public string CodOpv { get; set; }
    }
}
