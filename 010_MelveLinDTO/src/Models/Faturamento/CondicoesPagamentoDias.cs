namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// Instalments of a payment term (FAT_CONDICAO_DIAS): the term's rows as read, and the new
    /// set that replaces them, whose shares (PerAmortiza) must add up to 100.
    /// </summary>
    public class ObterListaCondicoesDiasRS
    {
        public int QuantidadeDias { get; set; }
        public decimal PerAmortiza { get; set; }
    }

    public class CondicoesPagamentoDias
    {
        public int QuantidadeDias { get; set; }
        public decimal PerAmortiza { get; set; }
    }

    public class AlterarCondicoesPagamentoDiasRQ
    {
        public int Empresa { get; set; }
        public int Condicao { get; set; }
        public List<CondicoesPagamentoDias> listCondicoesPagamentoDias { get; set; }
    }

    /// <summary>
    /// A payment term (FAT_CONDICAO_PAGAMENTO) in a list: code and description.
    /// </summary>
    public class ObterListaCondicoesPagamentoRS
    {
        public int Condicao { get; set; }
        public string DesCondicao { get; set; }
    }

    /// <summary>
    /// The write a payment term is checked for.
    /// </summary>
    public enum TipoOperacaoSQL
    {
        Inserir,
        Excluir
    }
}
