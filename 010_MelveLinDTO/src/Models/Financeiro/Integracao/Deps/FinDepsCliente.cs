namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    /// <summary>
    /// Cliente (pessoa jurídica) enviado à Deps: código, nome e CNPJ com 14 dígitos.
    /// </summary>
    public class FinDepsCliente
    {
        public int Cliente { get; set; }
        public string Nome { get; set; }
        public string Documento { get; set; }
    }
}
