/*
 * Holds a customer record as the mobile client sends it. Phone and mobile are each split into area
 * code and number, and the birth date, postal code and tax id travel as strings.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class ClienteRequest
    {
        public int CodigoCliente { get; set; }
        public string NomeCliente { get; set; }
        public string DDDTelefone { get; set; }
        public string Telefone { get; set; }
        public string DDDCelular { get; set; }
        public string Celular { get; set; }
        public string Email { get; set; }
        public string Endereco { get; set; }
        public string Complemento { get; set; }
        public string Cidade { get; set; }
        public string Estado { get; set; }
        public string Cep { get; set; }
        public string DataNascimento { get; set; }
        public string Bairro { get; set; }
        /// <summary>
        /// FormaContato is an int code and, apart from CodigoCliente, the only numeric field.
        /// </summary>
        public int FormaContato { get; set; }
        public string Cgccpf { get; set; }
        public string Tppessoa { get; set; }
        public string TipoVia { get; set; }
    }
}
