namespace MelveLin.DTO.Models.Peca
{
    public class ServicosAgendasModel
    {
        /// <summary>
        /// Describes one service line of an agenda. It holds labour and model codes with their
        /// descriptions, kit, price-policy and type fields, the NroLancamento and NroSolicitacao
        /// keys, and the decimal ValorServico, PrecoPubPoliticaPreco and ValorTotal.
        /// </summary>
        public string AgendamentoDividido { get; set; }
        public string CalculaPrecoKit { get; set; }
        public string DescricaoMaoDeObra { get; set; }
        public string DescricaoMaoDeObraResumida { get; set; }
        public string DescricaoPoliticaPreco { get; set; }
        public string DescricaoSituacao { get; set; }
        public string KitCodigo { get; set; }
        public string KitDescricao { get; set; }
        /// <summary>
        /// KitPercentualDesconto, KitTempo and KitValorUnitario are strings, unlike the decimal
        /// amounts below, so they must be parsed before any arithmetic.
        /// </summary>
        public string KitPercentualDesconto { get; set; }
        public string KitTempo { get; set; }
        public string KitValorUnitario { get; set; }
        public string MaoDeObra { get; set; }
        public string ModeloServico { get; set; }
        public int NroLancamento { get; set; }
        public int NroSolicitacao { get; set; }
        public string PoliticaPreco { get; set; }
        public decimal PrecoPubPoliticaPreco { get; set; }
        public string RevisaoExpressa { get; set; }
        public string Servico { get; set; }
        public string Situacao { get; set; }
        /// <summary>
        /// TempoServico and TempoServicoProgramado are bools, so both read false unless they are
        /// set.
        /// </summary>
        public bool TempoServico { get; set; }
        public bool TempoServicoProgramado { get; set; }
        public string TipoKit { get; set; }
        public string TipoKitDescricao { get; set; }
        public string TipoServico { get; set; }
        public string TipoServicoDescricao { get; set; }
        public decimal ValorServico { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
