/*
 * Flat record of Empresa and Revenda integers, a plate, and a payment slip's barcode, date and
 * value, with the date and value kept as strings.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class EspelhoDemostrativoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Placa { get; set; }
        public string CodigoBarras { get; set; }
        public string DataBoleto { get; set; }
        public string ValorBoleto { get; set; }
    }
}
