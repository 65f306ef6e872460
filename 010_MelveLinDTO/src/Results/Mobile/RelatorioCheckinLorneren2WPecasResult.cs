/*
 * Represents one parts line of the report. Quantity, unit value and total are decimals, and Total
 * is stored as given, not computed from the other two.
 */
namespace MelveLin.DTO.Results.Mobile
{
    public class RelatorioCheckinLorneren2WPecasResult
    {
        public string ItemEstoquePub { get; set; }

        public string Descricao { get; set; }

        public decimal Quantidade { get; set; }

        public decimal ValorUnitario { get; set; }

        public decimal Total { get; set; }
    }
}
