namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FiltrosGeraisRelRazaoTitulosModel
    {
        public DateTime Data { get; set; }
        public string TipoData { get; set; }
        public List<string> Origem { get; set; }
        public string ContaContabil { get; set; }
        public List<string> Revenda { get; set; }
        public bool DevolucaoCheques { get; set; }
        public List<string> Departamento { get; set; }
        public List<string> CategoriaCliente { get; set; }
        public int? Cliente { get; set; }
        public bool ListarAdiantamentoPagar { get; set; }
        public bool ListarAdiantamentoReceber { get; set; }
        public bool ListarPrevisao { get; set; }
        public string TipoTitulo { get; set; }
        public string Length { get; set; }
        public DateTime DataFim { get; set; }
        public DateTime DataIncio { get; set; }
    }
}
