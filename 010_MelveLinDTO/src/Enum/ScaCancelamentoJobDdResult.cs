namespace MelveLin.DTO.Enum
{
    public class ScaCancelamentoJobDdResult
    {
    }
}
