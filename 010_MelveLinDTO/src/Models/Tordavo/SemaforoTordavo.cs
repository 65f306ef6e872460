/*
 * Maps a product's Tordavo id and available quantity to one of four colors.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    public static class SemaforoTordavo
    {
        public static EnumSemaforoTordavo SelecionaSemaforoTordavo(string tordavoIdProduto, decimal? QuantidadeDisponivel)
        {
            // With id present, quantity 5 gives Verde; 0 or null gives Amarelo, since a comparison
            // with null is false.
            if (string.IsNullOrEmpty(tordavoIdProduto))
                return QuantidadeDisponivel > 0 ? EnumSemaforoTordavo.Azul : EnumSemaforoTordavo.Vermelho;
            return QuantidadeDisponivel > 0 ? EnumSemaforoTordavo.Verde : EnumSemaforoTordavo.Amarelo;
        }
    }
}
