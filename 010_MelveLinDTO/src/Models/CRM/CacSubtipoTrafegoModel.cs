namespace MelveLin.DTO.Models.CRM
{
    public class CacSubtipoTrafegoModel : CacSubtipoTrafegoBaseModel
    {
        public string DesSubtipo { get; set; }
        public int Empresa { get; set; }
        public string OrigemTrafego { get; set; }
        public string Subtipo { get; set; }
    }
}
