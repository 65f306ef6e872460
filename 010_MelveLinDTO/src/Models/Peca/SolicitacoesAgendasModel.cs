namespace MelveLin.DTO.Models.Peca
{
    /// <summary>
    /// Describes one solicitação of an agenda. It holds its number and NroOrcamento, its situation
    /// and type codes with their descriptions, price-policy codes, and free-text fields that
    /// describe the occurrence.
    /// </summary>
    public class SolicitacoesAgendasModel
    {
        public string BrirazoPeca { get; set; }
        public string DescricaoSituacao { get; set; }
        public string DescricaoSolicitacao { get; set; }
        public string DescricaoSolicitacaoDetalhada { get; set; }
        public string FrequenciaOcorrencia { get; set; }
        public string HistoricoVeiculo { get; set; }
        /// <summary>
        /// This is an int here, while OfiOrcamentoMaistribBaseModel stores NroOrcamento as a long,
        /// so values above int.MaxValue cannot be copied into it.
        /// </summary>
        public int NroOrcamento { get; set; }
        public int NroSolicitacao { get; set; }
        public string OndeOcorrem { get; set; }
        public string PoliticaPrecoPeca { get; set; }
        public string PoliticaPrecoServico { get; set; }
        public string ProximoServico { get; set; }
        public string QuandoOcorrem { get; set; }
        public string RevisaoExpressa { get; set; }
        public string Situacao { get; set; }
        public string TipoBarulho { get; set; }
        public string TipoPiso { get; set; }
        public string TipoServico { get; set; }
        public string TipoSolicitacaoMontadora { get; set; }
    }
}
