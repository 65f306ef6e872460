namespace MelveLin.DTO.Requests.Financeiro.Titulo
{
    public class FiltroValoresAdicionaisRelTitulosModel
    {
        public string ConsiderarNoPagamentoTitulo { get; set; }
        public bool ImprimirValoresAdicionais { get; set; }
        public decimal ValoresAdicionaisOrigem { get; set; }
    }
}
