/*
 * Holds inventory parameters, with nullable flags and values that stay null when absent. Required
 * on PctPis and PctCofins cannot fail, because a non-nullable double is never null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class ParametrosInventarioModel
    {
        public char? ImprimeNfAjusteInv { get; set; }
        public char? ImprimeNfajusteSaida { get; set; }
        public int? TempoNota { get; set; }
        public double? MargemLucro { get; set; }
        public char? EstpecasSt { get; set; }
        [Required]
        public double PctPis { get; set; }
        [Required]
        public double PctCofins { get; set; }
        public char? UsaNfe { get; set; }
    }
}
