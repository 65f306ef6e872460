/*
 * Revenda address and fiscal identity: legal name, street, int street number, city, CNPJ and state
 * registration.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class DadosEnderecoRevendaModel
    {
        public string RazaoSocial { get; set; }
        public string Endereco { get; set; }
        public int NroEndereco { get; set; }
        public string Cidade { get; set; }
        public string CNPJ { get; set; }
        public string InscricaoEstadual { get; set; }
    }
}
