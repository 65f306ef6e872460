namespace MelveLin.DTO.Models.Pecas
{
    public class PecKitModel
    {
        public string Kit { get; set; }
        public string DesKit { get; set; }
    }
}
