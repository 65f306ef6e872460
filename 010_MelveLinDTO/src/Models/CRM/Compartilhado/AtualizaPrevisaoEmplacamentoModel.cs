namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class AtualizaPrevisaoEmplacamentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Contato { get; set; }
        public string Ficha { get; set; }
        public int Operacao { get; set; }
        public DateTime DataOperacao { get; set; }
        public int FormaContato { get; set; }
        public int CodigoUsuario { get; set; }
    }
}
