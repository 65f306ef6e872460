namespace MelveLin.DTO.Models.Fabrica
{
    public class ScaLocalOperacaoCwsUpdateModel
    {
    }
}
