namespace MelveLin.DTO.Models.CRM.Cadastros
{
    public class DadosEncerraContatoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public char Selecionado { get; set; }
    }
}
