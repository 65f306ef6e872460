/*
 * Identifies one service order detail by Empresa, Revenda, Contato, NroOs and IdOsDetalhe, with a
 * CodTipoOrdemServico, an AlocarChecklist character and an IxranoAssistance string.
 */
namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaOrdemServicoDetalheCodModel
    {
        public string CodTipoOrdemServico { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int NroOs { get; set; }
        public char AlocarChecklist { get; set; }
        public int IdOsDetalhe { get; set; }
        public string IxranoAssistance { get; set; }
    }
}
