namespace MelveLin.DTO.Models.Helpers
{
    public class ScaItemEstoqueUpdateModel
    {
    }
}
