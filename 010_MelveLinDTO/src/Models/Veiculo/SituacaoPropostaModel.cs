namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Proposal situation flags, one per state the search can include.
    /// </summary>
    public class SituacaoPropostaModel
    {
        /// <summary>
        /// Sets each flag to false explicitly. This matches the bool default, so a new instance
        /// selects no situation.
        /// </summary>
        public SituacaoPropostaModel()
        {
            AprovacaoGerencial = false;
            AprovacaoFinanceira = false;
            NotaEmitida = false;
            Encerrada = false;
            Aberta = false;
            Pendente = false;
            Cancelada = false;
        }

        public bool AprovacaoGerencial { get; set; }

        public bool AprovacaoFinanceira { get; set; }

        public bool NotaEmitida { get; set; }

        public bool Encerrada { get; set; }

        public bool Aberta { get; set; }

        public bool Pendente { get; set; }

        public bool Cancelada { get; set; }
    }
}
