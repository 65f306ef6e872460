/*
 * Carries one evaluation request: Chassi and Empresa, two bool switches, and nullable char and int
 * options that a caller may leave null.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class AvaliacaoRequest
    {
        public string Chassi { get; set; }
        public int Empresa { get; set; }
        public bool RecVeiTransito { get; set; }
        public char? VeiculoUsadoAndamento { get; set; }
        public int? DiasAnaliseAvaliacao { get; set; }
        public bool ValidaAvaliacao { get; set; }

    }
}
