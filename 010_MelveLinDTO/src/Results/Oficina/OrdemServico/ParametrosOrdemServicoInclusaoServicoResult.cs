/*
 * Parameters for adding a service to an order; the two bool properties turn 'S' flags into
 * booleans.
 */
namespace MelveLin.DTO.Results.Oficina.OrdemServico
{
    public class ParametrosOrdemServicoInclusaoServicoResult
    {
        public char? BloqueioItens { get; set; }
        public int FormaContato { get; set; }
        public char ApontamentoMecanico { get; set; }
        public string ServicoPatio { get; set; }

        /// <summary>
        /// A null BloqueioItens counts as 'N', so it does not block.
        /// </summary>
        public bool BloqueiaInclusao => (BloqueioItens ?? 'N') == 'S';
        public bool UtilizaApontamento => ApontamentoMecanico == 'S';
    }
}
