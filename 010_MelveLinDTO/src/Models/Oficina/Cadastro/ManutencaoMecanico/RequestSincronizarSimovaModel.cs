/*
 * Identifies one mechanic for the sync request, using the same key ranges as the other mechanic
 * requests.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class RequestSincronizarSimovaModel
    {
        [Required]
        [Range(1, 999999)]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99)]
        public int Revenda { get; set; }

        [Required]
        [Range(1, 9999999)]
        public int Mecanico { get; set; }
    }
}
