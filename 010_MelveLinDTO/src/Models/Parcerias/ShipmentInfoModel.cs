/*
 * Customer data for shipment lookups, with two parallel address sets: the Cobranca fields for
 * billing and the Entrega fields for delivery. Each set has state, city, district, street,
 * nullable number, complement and postal code. One Country and a DealerCode cover the whole
 * record.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class ShipmentInfoModel
    {
        public int Cliente { get; set; }
        public string NomeCliente { get; set; }
        public string DealerCode { get; set; }
        public string UFCobranca { get; set; }
        public string MunicipioCobranca { get; set; }
        public string BairroCobranca { get; set; }
        public string LogradouroCobranca { get; set; }
        public int? NumeroCobranca { get; set; }
        public string ComplementoCobranca { get; set; }
        public string PostalCodeCobranca { get; set; }
        public string UFEntrega { get; set; }
        public string MunicipioEntrega { get; set; }
        public string BairroEntrega { get; set; }
        public string LogradouroEntrega { get; set; }
        public int? NumeroEntrega { get; set; }
        public string ComplementoEntrega { get; set; }
        public string PostalCodeEntrega { get; set; }
        public string Country { get; set; }
    }
}
