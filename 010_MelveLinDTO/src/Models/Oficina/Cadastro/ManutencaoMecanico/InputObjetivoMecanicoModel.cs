/*
 * A mechanic's goal for one AnoMes, which must be 1 to 999999, with two optional goal values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class InputObjetivoMecanicoModel
    {
        [Required]
        [Range(1, 999999)]
        public int AnoMes { get; set; }
        public double? ValObjetivoPecas { get; set; }
        public double? ValObjetivoMo { get; set; }
    }
}
