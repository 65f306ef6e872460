namespace MelveLin.DTO.Requests.Mobile
{
    public class ManterDadosVeiculoRequest
    {
    }
}
