namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class EncerraCDTBeltaroModel
    {
    }
}
