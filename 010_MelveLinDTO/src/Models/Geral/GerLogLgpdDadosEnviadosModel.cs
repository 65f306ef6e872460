/*
 * Client contact data kept as sent: name, address, district, city, postcode and phone, all
 * strings.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogLgpdDadosEnviadosModel
    {
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Cidade { get; set; }
        public string Endereco { get; set; }
        public string Nome { get; set; }
        public string Telefone { get; set; }
    }
}
