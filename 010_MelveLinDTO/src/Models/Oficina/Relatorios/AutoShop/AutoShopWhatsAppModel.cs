/*
 * Holds a client code and the separate parts of a mobile number, each nullable so any may be
 * absent.
 */
namespace MelveLin.DTO.Models.Oficina.Relatorios.AutoShop
{
    public class AutoShopWhatsAppModel
    {
        public int? CodigoCliente { get; set; }
        public int? PaisCelular { get; set; }
        public int? DddCelular { get; set; }
        public long? TelefoneCelular { get; set; }
    }
}
