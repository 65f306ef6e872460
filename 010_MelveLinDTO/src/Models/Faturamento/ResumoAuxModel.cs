namespace MelveLin.DTO.Models.Faturamento
{
    public class ResumoAuxModel
    {
        public int Total { get; set; }
        public int ContatoWEB { get; set; }
        public int CnpVisitaWeb { get; set; }
        public int CnpVendasWeb { get; set; }
        public int ContatoTelefone { get; set; }
        public int CnpVisitasTel { get; set; }
        public int CnpVendasTel { get; set; }
        public int CnpCampanha { get; set; }
        public int CnpVisitasCampanha { get; set; }
        public int CnpVendasCampanha { get; set; }
        public int TotalVendas { get; set; }
        public string CliProspectAtendimento { get; set; }
        public string CliProspectVendas { get; set; }
        public string CliOficinaAtendimento { get; set; }
        public string CliOficinaAtendimentoVendas { get; set; }
        public string CliEspontaneoAtendimento { get; set; }
        public string CliEspontaneoAtendimentoVendas { get; set; }
        public string RetornoAtendimento { get; set; }
        public string RetornoAtendimentoVendas { get; set; }
        public string TesteDriveRealizado { get; set; }
        public string TesteDriveNaoRealizado { get; set; }
        public string TesteDriveRealizadoVenda { get; set; }
        public string TesteDriveNaoRealizadoVenda { get; set; }
    }
}
