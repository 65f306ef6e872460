/*
 * Service-type selection filtered by TipoManutencao; MultiplaEscolha switches multiple choice, and
 * Selecionados holds the chosen entries as one string.
 */
namespace MelveLin.DTO.Requests.Oficina
{
    public class SelRegistroOfiTipoServicoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoManutencao { get; set; }
        public bool MultiplaEscolha { get; set; }
        public string Selecionados { get; set; }
    }
}
