namespace MelveLin.DTO.Enums.Fabrica.Scania
{
    public class ScaDadosGarantiaUpdateModel
    {
    }
}
