namespace MelveLin.DTO.Models.Oficina
{
    public class SeparaAtendimentoModel
    {
        public string Contato { get; set; }
        public List<string> Solicitacoes { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
