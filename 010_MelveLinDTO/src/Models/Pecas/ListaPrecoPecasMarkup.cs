/*
 * Flat price-list row per stock item. The four prices are non-nullable decimals, so a price that
 * is never set stays 0, while Marca and the code strings may be null.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class ListaPrecoPecasMarkup
    {
        public int ItemEstoque { get; set; }

        public string? Marca { get; set; }

        public int Grupo { get; set; }

        public string? ItemEstoquePub { get; set; }

        public string? DesItemEstoque { get; set; }

        public decimal PrecoPublicoAtual { get; set; }

        public decimal PrecoAVista { get; set; }

        public decimal PrecoGarantia { get; set; }

        public decimal PrecoMarkup { get; set; }
    }
}
