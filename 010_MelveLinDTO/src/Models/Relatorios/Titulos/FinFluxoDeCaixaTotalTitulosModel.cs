/*
 * A PagarReceber string with its ValorTotal as a double.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaTotalTitulosModel
    {
        public string PagarReceber { get; set; }
        public double ValorTotal { get; set; }
    }
}
