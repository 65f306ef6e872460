namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaItemEstoqueBaseModel
    {
    }
}
