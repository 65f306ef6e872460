/*
 * Address returned to callers, every part as text: district, city, postal code, number, country,
 * state, street, address name and complement, so number and postal code keep any leading zeros.
 */
namespace MelveLin.DTO.Results.Geral
{
    public class EnderecoResultModel
    {
        public string Bairro { get; set; }
        public string Cidade { get; set; }
        public string Cep { get; set; }
        public string Numero { get; set; }
        public string Pais { get; set; }
        public string Uf { get; set; }
        public string Logradouro { get; set; }
        public string AddressName { get; set; }
        public string Complemento { get; set; }
    }
}
