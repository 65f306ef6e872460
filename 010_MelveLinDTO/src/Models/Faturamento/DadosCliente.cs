/*
 * Groups a customer's code with name, address parts, email, phone, mobile and CPF as plain fields,
 * with no validation attributes on any of them.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DadosCliente
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string Endereco { get; set; }
        public string Estado { get; set; }
        public string Cidade { get; set; }
        public string Bairro { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        public string Celular { get; set; }
        public string Cpf { get; set; }
    }
}
