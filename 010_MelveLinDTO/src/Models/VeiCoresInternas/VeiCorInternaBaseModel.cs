namespace MelveLin.DTO.Models.VeiCoresInternas
{
    public class VeiCorInternaBaseModel
    {
        public string Cor { get; set; }
    }
}
