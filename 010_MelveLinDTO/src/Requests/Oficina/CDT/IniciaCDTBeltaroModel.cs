namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class IniciaCDTBeltaroModel
    {
    }
}
