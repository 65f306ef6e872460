namespace MelveLin.DTO.Requests.Fabrica.Ixrano
{
    public class ScaOfiSolicitacaoUpdateModel
    {
    }
}
