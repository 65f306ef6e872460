/*
 * Uses the same Empresa 0 to 999999 and Revenda 0 to 99 rules as RequestConsultarAgendaModel, plus
 * a free Selecionados string. Revenda 100 fails with the two-digit message.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.ProgramacaoOficina.AgendaMecanico
{
    public class RequestSelRegistroModel 
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }
        public string? Selecionados { get; set; }
    }
}
