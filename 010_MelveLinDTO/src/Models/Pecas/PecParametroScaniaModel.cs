namespace MelveLin.DTO.Models.Pecas
{
    public class PecParametroScaniaModel : PecParametroScaniaBaseModel
    {
    }
}
