/*
 * One specialty entry in a save request: specialty 1 to 99 and grade 1 to 9, so 0 or 10 fails.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class InputEspecialidadeMecanicoModel
    {
        [Required]
        [Range(1, 99)]
        public int Especialidade { get; set; }

        [Required]
        [Range(1, 9)]
        public int Nota { get; set; }
    }
}
