/*
 * Request with the same five integer keys as AbreTelaRequisicaoServicoTerceiroRequest, in the same
 * order.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class NotaRemessaServicoTerceiroRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Usuario { get; set; }
    }
}
