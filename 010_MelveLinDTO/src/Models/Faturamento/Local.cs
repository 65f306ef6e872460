/*
 * Describes an address and party record as fifteen optional strings, with codes such as CEP, UF
 * and CodMunicipio held as text, so leading zeros are kept; NotaFiscalEletronica uses it for both
 * LocalEntrega and LocalRetirada.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class Local
    {
        public string? Logradouro { get; set; }
        public string? Email { get; set; }
        public string? Bairro { get; set; }
        public string? UF { get; set; }
        public string? CodMunicipio { get; set; }
        public string? NomeMunicipio { get; set; }
        public string? CEP { get; set; }
        public string? CpfCnpj { get; set; }
        public string? IE { get; set; }
        public string? Numero { get; set; }
        public string? CodPais { get; set; }
        public string? Complemento { get; set; }
        public string? NomePais { get; set; }
        public string? Nome { get; set; }
        public string? Telefone { get; set; }
    }
}
