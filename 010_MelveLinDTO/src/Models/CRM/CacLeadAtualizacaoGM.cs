namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// One row of GMC_LEADS_ATUALIZACOES to insert: the lead, its sequence, the update method and
    /// the values that fill the method's columns.
    /// </summary>
    public class CacLeadAtualizacaoGM
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public string leadId { get; set; }
        public int sequenceId { get; set; }
        public int metodo { get; set; }
        public bool opcao { get; set; }
        public int motivo { get; set; }
        public bool veiculoNovo { get; set; }
        public bool fecha { get; set; }
    }
}
