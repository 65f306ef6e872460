/*
 * Carries Empresa, Revenda and an unvalidated Selecionados string; Empresa must lie in 0–999999
 * and Revenda in 0–99, so negative numbers fail.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class ConsultaDepartamentoRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        public string Selecionados { get; set; }
    }
}
