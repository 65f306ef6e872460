namespace MelveLin.DTO.Requests.Financeiro.Titulo
{
    public class FiltrosGeraisRelTitulosModel
    {
        public List<string> ControleBancarios { get; set; }
        public List<string> Situacao { get; set; }
        public List<string> TipoTitulo { get; set; }
        public List<string> TipoCobranca { get; set; }
        public List<string> Departamento { get; set; }
        public List<string> Usuario { get; set; }
        public List<string> Origem { get; set; }
        public List<string> ContaContabil { get; set; }
        public List<string> Bancos { get; set; }
        public List<string> MotivoDevolucaoCheque { get; set; }
        public string StatusBancosEnum { get; set; }
    }
}
