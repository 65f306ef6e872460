namespace MelveLin.DTO.Models.Faturamento
{
    public class ResumoGerencialModel
    {
        public string CNP { get; set; }
        public string Contatos { get; set; }
        public string PercContatos { get; set; }
        public string Visitas { get; set; }
        public string PercVisitas { get; set; }
        public string Vendas { get; set; }
        public string PercVendas { get; set; }
    }
}
