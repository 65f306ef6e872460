/*
 * Holds a customer's delivery address and registration data. It has street, district, postal code,
 * state and city, plus CNPJ, state registration and phone with area code, all kept as text. Text
 * keeps any leading zeros in these values.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class DadosClienteRevendaModel
    {
        public string LogradouroEntrega { get; set; }
        public string BairroEntrega { get; set; }
        public string CepEntrega { get; set; }
        public string UfEntrega { get; set; }
        public string MunicipioEntrega { get; set; }
        public string Cgc { get; set; }
        public string InscricaoEstadual { get; set; }
        public string DddTelefone { get; set; }
        public string Telefone { get; set; }
    }
}
