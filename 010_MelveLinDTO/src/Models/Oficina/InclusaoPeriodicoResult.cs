namespace MelveLin.DTO.Models.Oficina
{
    public class InclusaoPeriodicoResult
    {
        public string Km { get; set; }
        public string TipoRevisaoServico { get; set; }
        public string KmSelecionada { get; set; }
    }
}
