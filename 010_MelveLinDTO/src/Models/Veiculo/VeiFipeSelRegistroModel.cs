/*
 * Selection request that carries only a Selecionados string, with no validation.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFipeSelRegistroModel
    {
        public string Selecionados { get; set; }
    }
}
