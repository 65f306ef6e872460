/*
 * Names an origin and a destination mechanic within one Empresa and Revenda, and nothing here
 * checks that the two differ.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class RequestMigrarAgendamentosModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int MecanicoOrigem { get; set; }

        [Required]
        public int MecanicoDestino { get; set; }
    }
}
