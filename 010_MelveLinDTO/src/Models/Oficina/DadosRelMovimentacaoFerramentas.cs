namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// One row of the tool movement report: the tool (OFI_FERRAMENTA) with one of its movements
    /// (OFI_MOVIMENTO_FERRAMENTA, null columns for a tool without movement) and the quantities the
    /// report works out per row and per tool. The dates come formatted as text.
    /// </summary>
    public class DadosRelMovimentacaoFerramentas
    {
        public string Ferramenta { get; set; }
        public string DesFerramenta { get; set; }
        public int? QtdReal { get; set; }
        public int? QtdAlocada { get; set; }
        public string DtaUltimaRequisicao { get; set; }
        public string DtaMovimento { get; set; }
        public string TipoTransacao { get; set; }
        public int? Mecanico { get; set; }
        public int? NroOs { get; set; }
        public int? Quantidade { get; set; }
        public int? QtdRealAnt { get; set; }
        public int? QtdAlocadaAnt { get; set; }
        public int? QtdDevolvida { get; set; }
        public string Nome { get; set; }
        public string NroOsStr { get; set; }
        public int? QtdCntabil { get; set; }
        public int? QtdDisponivel { get; set; }
        public int? QtdDisponivelAg { get; set; }
        public int? QtdDisponivelTot { get; set; }
        public int? QtdRequisitadaTot { get; set; }
    }
}
