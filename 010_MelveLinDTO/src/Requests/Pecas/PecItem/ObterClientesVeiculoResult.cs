namespace MelveLin.DTO.Requests.Pecas.PecItem
{
    public class ObterClientesVeiculoResult
    {
        public int Cliente { get; set; }
    }
}
