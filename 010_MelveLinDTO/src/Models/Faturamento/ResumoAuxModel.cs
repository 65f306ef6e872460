/*
 * Holds summary counters as doubles, each defaulting to zero. Most come in pairs, such as
 * CliProspectAtendimento with CliProspectVendas.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ResumoAuxModel
    {
        public double Total { get; set; }
        /// <summary>
        /// Kept as double, so dividing one counter by another gives a fraction: 3 sales over 4
        /// contacts is 0.75, where int division would give 0.
        /// </summary>
        public double ContatoWEB { get; set; }
        public double CnpVisitaWeb { get; set; }
        public double CnpVendasWeb { get; set; }
        public double ContatoTelefone { get; set; }
        public double CnpVisitasTel { get; set; }
        public double CnpVendasTel { get; set; }
        public double CnpCampanha { get; set; }
        public double CnpVisitasCampanha { get; set; }
        public double CnpVendasCampanha { get; set; }
        public double TotalVendas { get; set; }
        public double CliProspectAtendimento { get; set; }
        public double CliProspectVendas { get; set; }
        public double CliOficinaAtendimento { get; set; }
        public double CliOficinaAtendimentoVendas { get; set; }
        public double CliEspontaneoAtendimento { get; set; }
        public double CliEspontaneoAtendimentoVendas { get; set; }
        public double RetornoAtendimento { get; set; }
        public double RetornoAtendimentoVendas { get; set; }
        /// <summary>
        /// The four TesteDrive counters split realized and not-realized drives, and each has a
        /// Venda counterpart.
        /// </summary>
        public double TesteDriveRealizado { get; set; }
        public double TesteDriveNaoRealizado { get; set; }
        public double TesteDriveRealizadoVenda { get; set; }
        public double TesteDriveNaoRealizadoVenda { get; set; }
    }
}
