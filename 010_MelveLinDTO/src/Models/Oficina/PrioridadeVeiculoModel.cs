/*
 * Pairs an integer code with a description that may be null.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class PrioridadeVeiculoModel
    {
        public int Codigo { get; set; }
        public string? Descricao { get; set; }

    }
}
