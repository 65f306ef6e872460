namespace MelveLin.DTO.Models.Faturamento
{
    public class ResumoFluxoModel
    {
        public string Fluxo { get; set; }
        public string Prospectado { get; set; }
        public string Oficina { get; set; }
        public string Espontaneo { get; set; }
        public string Retorno { get; set; }
        public decimal PercProspectado { get; set; }
        public decimal PercOficina { get; set; }
        public decimal PercEspontaneo { get; set; }
        public decimal PercRetorno { get; set; }
        public string DriveRealizado { get; set; }
        public string DriveNaoRealizado { get; set; }
        public decimal Total { get; set; }
    }
}
