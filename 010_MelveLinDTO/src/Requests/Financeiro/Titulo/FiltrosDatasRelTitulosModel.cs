namespace MelveLin.DTO.Requests.Financeiro.Titulo
{
    public class FiltrosDatasRelTitulosModel
    {
        public DateTime? Data { get; set; }
        public DateTime? DataOperacao { get; set; }
        public DateTime? DataVencimento { get; set; }
        public DateTime? DataPagamento { get; set; }
        public DateTime? DataDevolucaoBanco { get; set; }
        public DateTime? DataDevolucaoCliente { get; set; }
        public string TipoData { get; set; }
        public bool ConsiderarValorPagoNoPeriodo { get; set; }
        public bool ConsiderarValorDevolvidoNoPeriodo { get; set; }
        public bool ConsiderarValorDevolucaoNoPeriodo { get; set; }
    }
}
