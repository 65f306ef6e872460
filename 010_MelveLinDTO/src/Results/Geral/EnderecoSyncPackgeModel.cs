/*
 * Address for a sync package, all strings: district, postal code, city, complement, street line
 * and state.
 */
namespace MelveLin.DTO.Results.Geral
{
    public class EnderecoSyncPackgeModel
    {
        public string Bairro { get; set; }
        public string Cep { get; set; }
        public string Cidade { get; set; }
        public string Complemento { get; set; }
        public string Endereco { get; set; }
        public string Uf { get; set; }
    }
}
