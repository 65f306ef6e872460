/*
 * Pairs an integer Mecanico code with its Nome.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ApontamentosCdtModel
    {
        public int Mecanico { get; set; }
        public string Nome { get; set; }
    }
}
