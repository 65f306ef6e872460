/*
 * Keys for fetching a work order's requests, along with the order's situation. The contact code
 * here is an int.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterSolicitacoesOSRequest
    {
        public EnumSituacaoOs SituacaoOS { get; set; }
        public int CodigoEmpresa { get; set; }
        public int CodigoRevenda { get; set; }
        public int CodigoContato { get; set; }
        public int NumeroOrdemServico { get; set; }
    }
}
