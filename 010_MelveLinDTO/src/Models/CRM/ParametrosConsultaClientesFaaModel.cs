namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Customer search parameters; Contato, Cliente and PessoaFisica are nullable, while Empresa
    /// and Revenda are plain ints that read 0 when unset.
    /// </summary>
    public class ParametrosConsultaClientesFaaModel
    {
        public long? Contato { get; set; }
        public string CpfCnpj { get; set; }
        public string DDD { get; set; }
        public string Telefone { get; set; }
        public string Nome { get; set; }
        public int? Cliente { get; set; }
        public string Email { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public bool? PessoaFisica { get; set; }
        public string PerguntaIncluirNovoCliente { get; set; }
    }
}
