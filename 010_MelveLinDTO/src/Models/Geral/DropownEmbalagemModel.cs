namespace MelveLin.DTO.Models.Geral
{
    public class DropownEmbalagemModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Contato { get; set; }
    }
}
