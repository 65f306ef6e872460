/*
 * Carries the dealer keys, one target URL for each kind of client data, and the selection options
 * for one send.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class EnviaCadastroClienteRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// DataI, DataF and Cliente are nullable, so each filter can be left unset.
        /// EnviaClientesPendentes is a string, not a bool like EnvioManual.
        /// </summary>
        public DateTime? DataI { get; set; }
        public DateTime? DataF { get; set; }
        public bool EnvioManual { get; set; }
        public long? Cliente { get; set; }
        public string UrlCadastroCliente { get; set; }
        public string UrlContatosClientes { get; set; }
        public string UrlCadastroDadosReceita { get; set; }
        public string UrlCnaeSecundario { get; set; }
        public string UrlQuadroSocietario { get; set; }
        public string UrlCadastroGrupoEmpresarial { get; set; }
        public string EnviaClientesPendentes { get; set; }
    }
}
