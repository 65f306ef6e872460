/*
 * Defines a customer record holding an embedded address object and a separate cdPessoaApollo
 * string code.
 */
namespace MelveLin.DTO.Results.Recapagem
{
    public class JunClienteResult
    {
        /// <summary>
        /// Explicitly defaults to 0, which is what an int holds without an initializer anyway.
        /// </summary>
        public int cdPessoa { get; set; } = 0;
        public string nmRazaoSocial { get; set; }
        public string nmFantasia { get; set; }
        public string nrCpfCnpj { get; set; }
        public string email { get; set; }
        public string observacao { get; set; }
        /// <summary>
        /// Has no initializer, so it is null unless assigned; check it before reading any address
        /// field.
        /// </summary>
        public JunClienteEnderecoResult enderecoPessoa { get; set; }
        public string cdPessoaApollo { get; set; }
    }

    public class JunClienteEnderecoResult
    {
        public string dsEndereco { get; set; }
        /// <summary>
        /// The address number is an int, so a non-numeric house number cannot be stored.
        /// </summary>
        public int nrEndereco { get; set; }
        public string cep { get; set; }
        public int cdIbge { get; set; }
        public string complemento { get; set; }
        public string telefone { get; set; }
        public string celular { get; set; }
        public string bairro { get; set; }
    }
}
