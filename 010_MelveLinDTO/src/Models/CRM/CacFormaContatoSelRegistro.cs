namespace MelveLin.DTO.Models.CRM
{
    public class CacFormaContatoSelRegistro
    {
        public int Empresa { get; set; }
        public string Selecionados { get; set; }
    }
}
