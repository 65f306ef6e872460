/*
 * A general pair of an integer Codigo and its nullable Descricao text.
 */
namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopValorDescModel
    {
        public int Codigo { get; set; }

        public string? Descricao { get; set; }
    }
}
