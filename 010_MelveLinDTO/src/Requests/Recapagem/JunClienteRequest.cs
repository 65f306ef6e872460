/*
 * Models a customer with its address, a credit-limit variant of it, and an item group for the
 * Recapagem requests. The customer type can clone itself into a fresh instance that gets its own
 * address object.
 */
namespace MelveLin.DTO.Requests.Recapagem
{
    public class JunClienteRequest
    {
        public int cdPessoa { get; set; }
        public string nmRazaoSocial { get; set; }
        public string nmFantasia { get; set; }
        public string nrCpfCnpj { get; set; }
        public string email { get; set; }
        public string observacao { get; set; }
        /// <summary>
        /// CriarJunClienteRequest builds a new address object field by field, so editing the copy's
        /// address leaves the source's address untouched, while the strings themselves are shared.
        /// A null source or a null enderecoPessoa throws NullReferenceException in that method.
        /// </summary>
        public JunClienteEnderecoRequest enderecoPessoa { get; set; }
        public string cdPessoaApollo { get; set; }


        /// <summary>
        /// Cria um novo objeto de jun cliente request com base em outro
        /// </summary>
        /// <param name="clienteRequest"> Cliente base para criação</param>
        /// <returns>Novo cliente</returns>
        public static JunClienteRequest CriarJunClienteRequest(JunClienteRequest clienteRequest) => new()
        {
            cdPessoa = clienteRequest.cdPessoa,
            nmRazaoSocial = clienteRequest.nmRazaoSocial,
            nmFantasia = clienteRequest.nmFantasia,
            nrCpfCnpj = clienteRequest.nrCpfCnpj,
            email = clienteRequest.email,
            observacao = clienteRequest.observacao,
            cdPessoaApollo = clienteRequest.cdPessoaApollo,
            enderecoPessoa = new JunClienteEnderecoRequest
            {
                dsEndereco = clienteRequest.enderecoPessoa.dsEndereco,
                nrEndereco = clienteRequest.enderecoPessoa.nrEndereco,
                cep = clienteRequest.enderecoPessoa.cep,
                cdIbge = clienteRequest.enderecoPessoa.cdIbge,
                complemento = clienteRequest.enderecoPessoa.complemento,
                telefone = clienteRequest.enderecoPessoa.telefone,
                celular = clienteRequest.enderecoPessoa.celular,
                bairro = clienteRequest.enderecoPessoa.bairro
            }
        };
    }

    /// <summary>
    /// CriarJunClienteRequest called on this type returns a plain JunClienteRequest, so
    /// LimiteCredito is not carried into the copy.
    /// </summary>
    public class JunClienteLimiteCredito : JunClienteRequest
    {
        public decimal LimiteCredito { get; set; }
    }

    /// <summary>
    /// CriarJunClienteRequest copies each of these fields by name; a field added here is absent
    /// from copies unless it is also assigned there.
    /// </summary>
    public class JunClienteEnderecoRequest
    {
        public string dsEndereco { get; set; }
        public int nrEndereco { get; set; }
        public string cep { get; set; }
        public int cdIbge { get; set; }
        public string complemento { get; set; }
        public string telefone { get; set; }
        public string celular { get; set; }
        public string bairro { get; set; }
    }

    /// <summary>
    /// Pairs an integer ERP group code with a text code in cdGrupoApollo and a description.
    /// </summary>
    public class JunGrupoRequest
    {
        public int cdGrupoErp { get; set; }    
        public string descricao { get; set; }
        public string cdGrupoApollo { get; set; }
    }
}
