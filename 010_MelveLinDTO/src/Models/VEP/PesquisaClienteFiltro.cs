/*
 * Client search criteria within a company and dealer. The codes are nullable and the rest are
 * strings, so each criterion can be left unset.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class PesquisaClienteFiltro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Nome { get; set; }
        public string CpfCnpj { get; set; }
        public string Cnpj { get; set; }
        public long? CodigoCliente { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
        public long? Contato { get; set; }
    }
}
