namespace MelveLin.DTO.Models.Peca
{
    public class RetornoCheckinModel
    {
    }
}
