namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    public class ConsultaSGClaraResponse
    {
    }
}
