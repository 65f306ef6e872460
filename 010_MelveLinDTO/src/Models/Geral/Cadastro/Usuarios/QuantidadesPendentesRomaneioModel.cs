/*
 * Quantities for one stock item against a romaneio: Os, pending and romaneio amounts as decimal,
 * with the item, romaneio and type kept as text.
 */
namespace MelveLin.DTO.Models.Geral.Cadastro.Usuarios
{
    public class QuantidadesPendentesRomaneioModel
    {
        public string ItemEstoque { get; set; }
        public decimal QuantidadeOs { get; set; }
        public decimal QuantidadePendente { get; set; }
        public decimal QuantidadeRomaneio { get; set; }
        public string Romaneio { get; set; }
        public string Tipo { get; set; }
    }
}
