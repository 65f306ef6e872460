/*
 * Holds one delivery address, with optional phone and mobile numbers each kept apart from its DDD
 * code.
 */
namespace MelveLin.DTO.Models.Atendimentos
{
    public class DadosEnderecoEntregaModel
    {
        public string Logradouro { get; set; }

        public string Complemento { get; set; }

        public string Bairro { get; set; }

        public string Cidade { get; set; }

        public string Uf { get; set; }

        /// <summary>
        /// Cep is a plain int, so it reads 0 when unset, unlike the nullable phone fields.
        /// </summary>
        public int Cep { get; set; }

        public long? Telefone { get; set; }

        public int? Ramal { get; set; }

        public int? DddTelefone { get; set; }

        public long? Celular { get; set; }

        public int? DddCelular { get; set; }
    }
}
