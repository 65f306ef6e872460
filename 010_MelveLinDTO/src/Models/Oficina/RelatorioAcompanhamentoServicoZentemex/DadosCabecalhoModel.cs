/*
 * Holds the header values of one report, keyed by the integer NroOs, as plain auto-properties with
 * no logic. Every other member is a string, dates and times included, so nothing here parses,
 * checks or formats them. No property has a default, so any unset value is null.
 */
namespace MelveLin.DTO.Models.Oficina.RelatorioAcompanhamentoServicoZentemex
{
    public class DadosCabecalhoModel
    {
        public int NroOs { get; set; }
        public string ConfSintoma { get; set; }
        public string ConfSintomaRespTec { get; set; }
        /// <summary>
        /// The start and the end of ConfSintoma are each split into a time string and a separate
        /// date string. Joining or comparing them is left to whoever reads this model.
        /// </summary>
        public string ConfSintomaIniHora { get; set; }
        public string ConfSintomaIniData { get; set; }
        public string ConfSintomaFimHora { get; set; }
        public string ConfSintomaFimData { get; set; }
        /// <summary>
        /// Pairs such as AuxTecPlataforma and AuxTecPlataformaItem keep two related strings side by
        /// side. Nothing here ties the second value to the first.
        /// </summary>
        public string AuxTecPlataforma { get; set; }
        public string AuxTecPlataformaItem { get; set; }
        public string VisitaTecPlataforma { get; set; }
        public string VisitaTecPlataformaItem { get; set; }
        public string EmitePesqTecnica { get; set; }
        public string EmitePesqTecnicaItem { get; set; }
        public string Garantia { get; set; }
        public string GarantiaItem { get; set; }
        public string ResulDiagnosticoResp { get; set; }
        public string ResulDiagnosticoRespData { get; set; }
        public string ObsServRealizadoResp { get; set; }
        public string ObsServRealizadoRespData { get; set; }
        public string RespControleQualidade { get; set; }
        public string RespControleQualidadeData { get; set; }
        public string RevisaDocumentacao { get; set; }
        public string ConfirmaCondVeiculo { get; set; }
        public string LivretePortaLuvas { get; set; }
        public string SeparaPecasSubs { get; set; }
        public string ExplicaServico { get; set; }
        public string ExplicaCusto { get; set; }
        public string AcompanhaCliente { get; set; }
        public string MostraPecas { get; set; }
        public string RetiraCapa { get; set; }
        public string ResultadoEntrega { get; set; }
        public string RespResultado { get; set; }
        public string DataResultado { get; set; }
        public string SolicitacaoResp { get; set; }
        public string SolicitacaoRespData { get; set; }
        /// <summary>
        /// Diagnostico1 to Diagnostico5 and ObsDescServ1 to ObsDescServ5 give exactly five text
        /// slots each rather than a list. A sixth entry has nowhere to go.
        /// </summary>
        public string Diagnostico1 { get; set; }
        public string Diagnostico2 { get; set; }
        public string Diagnostico3 { get; set; }
        public string Diagnostico4 { get; set; }
        public string Diagnostico5 { get; set; }
        public string ObsDescServ1 { get; set; }
        public string ObsDescServ2 { get; set; }
        public string ObsDescServ3 { get; set; }
        public string ObsDescServ4 { get; set; }
        public string ObsDescServ5 { get; set; }
        public string TelefonaVeiculoPronto { get; set; }
        public string PrimeiroContatoData { get; set; }
        public string PrimeiroContatoHora { get; set; }
        public string SegundoContatoData { get; set; }
        public string SegundoContatoHora { get; set; }
        
    }
}
