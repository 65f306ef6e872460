using MelveLin.DTO.Models.Geral;

namespace MelveLin.DTO.Models.VEP.Gestao
{
    /// <summary>
    /// Clients are sent as one comma-separated string, e.g. "12,45,78".
    /// </summary>
    public class DistribuicaoParaVendedorModel : IdentificadorBaseAtendimentoModel
    {
        /// <summary>
        /// Clientes selecionados para distribuição como pré-contato (Separados por "," vírgula)
        /// </summary>
        public string ClientesSelecionados { get; set; }
        /// <summary>
        /// Vendedor que será utilizado para pré-contatos
        /// </summary>
        public int Vendedor { get; set; }
    }
}
