namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaOrdemServicoDetalheBaseModel
    {
    }
}
