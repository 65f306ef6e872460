/*
 * Holds visibility flags for tabs and controls of the selection screen. They cover the selection,
 * simulation, management query and several named tabs, the supplier and factory-class selectors,
 * the order quantity field and the lost-sale button.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiStatusAbasModel
    {
        public bool AbaSelecaoVisivel { get; set; }
        public bool AbaSimulacaoVisivel { get; set; }
        public bool AbaFordVisivel { get; set; }
        public bool AbaAutoGiroVisivel { get; set; }
        public bool SelFornecedoresDshVisivel { get; set; }
        public bool SelClasseFabricaVisivel { get; set; }
        public bool AbaVwVisivel { get; set; }
        public bool AbaIxvivanVisivel { get; set; }
        public bool AbaConsultaGerencialVisivel { get; set; }
        public bool CampoQtdOrdemVisivel { get; set; }
        public bool BtnVendaPerdidaVisivel { get; set; }
    }
}
