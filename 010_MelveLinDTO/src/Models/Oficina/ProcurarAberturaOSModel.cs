namespace MelveLin.DTO.Models.Oficina
{
    public class ProcurarAberturaOSModel
    {
        public bool TodosContatos { get; set; }
        public string Contato { get; set; }
        public int? Cliente { get; set; }
        public string Placa { get; set; }
    }
}
