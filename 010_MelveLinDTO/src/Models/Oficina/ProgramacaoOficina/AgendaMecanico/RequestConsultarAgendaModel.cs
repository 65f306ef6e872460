/*
 * Query input for a mechanic schedule. Empresa must lie in 0 to 999999 and Revenda in 0 to 99.
 * Data is a nullable DateTime marked [Required], so a missing date fails validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.ProgramacaoOficina.AgendaMecanico
{
    public class RequestConsultarAgendaModel 
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        public DateTime? Data { get; set; }

        /// <summary>
        /// CodigoEquipe, CodigoSecao and CodigoHorario are optional and may be null.
        /// </summary>
        public int? CodigoEquipe { get; set; }
        public int? CodigoSecao { get; set; }
        public int? CodigoHorario { get; set; }

    }
}
