/*
 * Selection request by Empresa and Revenda, where Selecionados is free text with no format check
 * here.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class RequestSelRegistroModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        public string Selecionados { get; set; }
    }
}
