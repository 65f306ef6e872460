namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Visibility and enable flags returned for the screen. Each one defaults to false, which means
    /// hidden or disabled.
    /// </summary>
    public class ConFinPropostaIniTelaResponseModel
    {
        public bool GdrResumoLevel2Visible { get; set; }
        public bool TabTelasVisible { get; set; }
        public bool MnuVisualizarAutoSaidaHabilita { get; set; }
        public bool MnuAlterarCondPagamentoHabilita { get; set; }
        public bool MnuAprovacaoFinanceiraHabilita { get; set; }
        public bool MnuRegistraObsPropostaHabilita { get; set; }
        public bool SelRegistraObsEmpresaRevendaHabilita { get; set; }
    }
}
