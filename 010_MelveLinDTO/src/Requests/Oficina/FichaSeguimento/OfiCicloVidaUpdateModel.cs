namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento
{
    public class OfiCicloVidaUpdateModel
    {
    }
}
