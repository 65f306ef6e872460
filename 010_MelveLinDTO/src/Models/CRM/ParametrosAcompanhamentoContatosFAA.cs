namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// How the contact tracking screen starts: the user's permissions (functions 152 and 385), the
    /// captions of the rescue filters and which brand-specific columns and filters show.
    /// </summary>
    public class ParametrosAcompanhamentoContatosFAA
    {
        public bool Funcao152 { get; set; }
        public bool Funcao385 { get; set; }
        public string SomenteResgateConCaption { get; set; }
        public string SomenteResgateProvCaption { get; set; }
        public bool FCACLeadTabela { get; set; }
        public bool StatusLeadLANRERIATabela { get; set; }
        public bool StatusLeadsLANRERIAAtivo { get; set; }
        public bool HotLeadTabela { get; set; }
        public bool OrigemHotLeadAtivo { get; set; }
        public bool IDHotLeadAtivo { get; set; }
        public bool PlacaTabela { get; set; }
        public bool ChassiTabela { get; set; }
        public bool OrigemRetencaoAtivo { get; set; }
    }
}
