/*
 * One origin mechanic and an array of destinations. Required rejects a null array but lets an
 * empty one through.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Cadastro.ManutencaoMecanico
{
    public class RequestReplicarEspecialidadesModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int MecanicoOrigem { get; set; }

        [Required]
        public int[] MecanicosDestino { get; set; }
    }
}
