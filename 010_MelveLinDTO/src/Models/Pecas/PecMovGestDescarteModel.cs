namespace MelveLin.DTO.Models.Pecas
{
    public class PecMovGestDescarteModel : PecMovGestDescarteBaseModel
    {
        public long Id { get; set; }
    }
}
