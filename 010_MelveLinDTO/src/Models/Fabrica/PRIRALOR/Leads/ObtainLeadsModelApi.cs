namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Leads
{
    public class ObtainLeadsModelApi
    {
    }
}
