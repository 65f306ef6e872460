/*
 * Gives a part's available quantity and its storage location. LocacaoZona and LocacaoPrateleira
 * are strings, while LocacaoRua, LocacaoEstante and LocacaoNumero are integers.
 */
namespace MelveLin.DTO.Results.Pecas
{
    public class PecItemRevendaLocacaoResult
    {
        public int ItemEstoque { get; set; }

        public string ItemEstoquePub { get; set; }

        public string DesIemEstoque { get; set; }

        public decimal Disponivel { get; set; }

        public string LocacaoZona { get; set; }

        public int LocacaoRua { get; set; }

        public int LocacaoEstante { get; set; }

        public string LocacaoPrateleira { get; set; }

        public int LocacaoNumero { get; set; }
    }
}
