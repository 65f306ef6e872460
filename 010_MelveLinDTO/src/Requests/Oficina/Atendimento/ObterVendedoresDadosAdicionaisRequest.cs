/*
 * Queries by Empresa and Revenda, narrowed by a Status string and a Vendedor code.
 */
namespace MelveLin.DTO.Requests.Oficina.Atendimento
{
    public class ObterVendedoresDadosAdicionaisRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Status { get; set; }
        public int Vendedor { get; set; }
    }
}
