/*
 * Reduced client registration parameters: name, email, CPF/CNPJ, a phone and a mobile each with
 * its own DDD, company, Revenda and an optional client code.
 */
namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class ParametrosCadastrarClienteSimplificado
    {

        public string Nome { get; set; }
        public string Email { get; set; }
        public string CPFCNPJ { get; set; }
        public int? DDDTelefone { get; set; }
        public long? Telefone { get; set; }
        public int? DDDCelular { get; set; }
        public long? Celular { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? Cliente { get; set; }
    }
}
