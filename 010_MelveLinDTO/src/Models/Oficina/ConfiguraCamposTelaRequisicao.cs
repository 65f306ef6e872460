/*
 * Holds the show/hide flags, one caption and two lookup lists for a requisition screen. Several
 * members repeat names from the service-reception settings class, but the two classes share no
 * base type, so each one must be filled separately. Unset bools read as false and unset lists as
 * null.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConfiguraCamposTelaRequisicao
    {
        public List<VwbCoresServicoModel> DataSetCoresVw { get; set; }
        public List<GerTabelasLista> DescricoesDropDown { get; set; }
        public bool DropDownDescVwVisivel { get; set; }
        public bool ColunaIdVwbCorServicoVisivel { get; set; }
        
        public bool LabelEnviarPropostaProspeccaoVisivel { get; set; }
        public bool InputEnviarPropostaProspeccaoVisivel { get; set; }
        public bool ComboEnviarPropostaProspeccaoVisivel { get; set; }

        public bool PrevisaoNovoContatoVisivel { get; set; }
        public bool InputNovoContatoVisivel { get; set; }
        public bool BotaoRevisoesVisivel { get; set; }
        /// <summary>
        /// This is caption text, a string, whereas the reception settings carry a visibility flag
        /// for the same label.
        /// </summary>
        public string LabelSizeProblemaCaption { get; set; }
        public bool BotaoPpsVwVisivel { get; set; }
        public bool ColunaCodCccReclamacaoGridSolicitacaoVisivel { get; set; }
        
        public bool AbaSolicitacaoDetalhadaVisivel { get; set; }
        public bool PainelSolicitacaoDetalhadaHabilitado { get; set; }
        public bool MediaFotoAudioVideoVisivel { get; set; }


    }
}
