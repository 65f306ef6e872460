namespace MelveLin.DTO.Models.CRM
{
    public class CacSubtipoTrafegoBaseModel
    {
        public int Empresa { get; set; }
        public string OrigemTrafego { get; set; }
        public string Subtipo { get; set; }
    }
}
