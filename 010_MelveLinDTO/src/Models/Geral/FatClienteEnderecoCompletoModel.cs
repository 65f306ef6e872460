/*
 * One client address row with Cliente and NroEndereco numbers, plus street, district, Cep,
 * Municipio, Uf, TipoVia, state registration and an Ativo flag, all as strings.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class FatClienteEnderecoCompletoModel
    {
        public int Cliente { get; set; }
        public int NroEndereco { get; set; }
        public string Ativo { get; set; }
        public string Bairro { get; set; }
        public string Complemento { get; set; }
        public string InscricaoEstadual { get; set; }
        public string Logradouro { get; set; }
        public string Cep { get; set; }
        public string Municipio { get; set; }
        public string Uf { get; set; }
        public string TipoVia { get; set; }
    }
}
