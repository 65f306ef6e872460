namespace MelveLin.DTO.Models.CRM
{
    public class CacEscolhaModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Tipo { get; set; }
        public string Ordem { get; set; }
        public string Nota { get; set; }
    }
}
