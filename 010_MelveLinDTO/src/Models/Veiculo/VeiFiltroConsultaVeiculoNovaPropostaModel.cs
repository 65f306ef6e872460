/*
 * Vehicle query filter for a new proposal: Empresa, Revenda and a TodasRevendas switch.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFiltroConsultaVeiculoNovaPropostaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool TodasRevendas { get; set; }

    }
}
