namespace MelveLin.DTO.Models.Pecas
{
    public class PecRomaneioSimplesModel
    {
    }
}
