/*
 * Rework flag of an order, with the origin order and origin service as strings.
 */
namespace MelveLin.DTO.Results.Oficina.OrdemServico
{
    public class RetornoRetrabalhoOSResult
    {
        public char? OsRetrabalho { get; set; }
        public string OsOrigem { get; set; }
        public string ServicoOrigem { get; set; }
    }
}
