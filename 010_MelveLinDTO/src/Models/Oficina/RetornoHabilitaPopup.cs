namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Every button flag starts as false, so a button stays hidden or disabled unless it is set
    /// explicitly.
    /// </summary>
    public class RetornoHabilitaPopup
    {
        public bool BtnAutorizaE { get; set; } = false;
        public bool BtnAutorizaI { get; set; } = false;
        public bool BtnAutorizaG { get; set; } = false;
        public bool BtnAutorizaR { get; set; } = false;
        public bool BtnAutorizaPMS { get; set; } = false;
        public bool FechaOSVencida { get; set; } = false;
        public int? SituacaoOS { get; set; }

        /// <summary>
        /// May be null, in which case none of the flags in ListaBotõesTelaManutencaoOrdemServico
        /// are available.
        /// </summary>
        public ListaBotõesTelaManutencaoOrdemServico? ListaBotoes { get; set; }
    }

    /// <summary>
    /// The type name contains "õ", while the property that holds it is spelled ListaBotoes.
    /// </summary>
    public class ListaBotõesTelaManutencaoOrdemServico
    {
        public bool BtnItensOS { get; set; } = false;
        public bool BtnFecharOS { get; set; } = false;
        public bool BtnReabrirOS { get; set; } = false;
        public bool BtnCancelarOS { get; set; } = false;
        public bool BtnDatasStatus { get; set; } = false;
        public bool BtnConsultarOS { get; set; } = false;
        public bool BtnIncluirItem { get; set; } = false;
        public bool BtnMaisOpcoesOS { get; set; } = false;
        public bool BtnAutorizacao { get; set; } = false;
        public bool BtnAnexosOS { get; set; } = false;
    }
}
