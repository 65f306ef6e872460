namespace MelveLin.DTO.Models.CRM
{
    public class DataEntregaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string ContatoPrincipal { get; set; }
        public string Ficha { get; set; }
        public string PrevisaoEmplacamento { get; set; }
        public string FormaContato { get; set; }
        public int CodigoUsuario { get; set; }
        public DateTime DataLiberacao { get; set; }
    }
}
