namespace MelveLin.DTO.Models.CRM
{
    public class CacContatoFichaModel
    {
        public string Ficha { get; set; }
        public string Contato { get; set; }
    }
}
