namespace MelveLin.DTO.Models.CRM
{
    public class CacFichaModel
    {
        public long Ficha { get; set; }
    }
}
