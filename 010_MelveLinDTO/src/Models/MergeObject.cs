namespace MelveLin.DTO.Models
{
    public class MergeObject
    {
    }
}
