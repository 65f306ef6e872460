namespace MelveLin.DTO.Models.VeiCoresInternas
{
    public class VeiCorInternaModel : VeiCorInternaBaseModel
    {
        public int Empresa { get; set; }
    }
}
