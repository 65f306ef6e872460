/*
 * Holds the settings a service-reception screen reads to decide which buttons, tabs, inputs, grid
 * columns and labels it shows, plus caption text for some fields and two lookup lists for a
 * dropdown and a colour column. Every member is an auto-property with no logic, so whoever builds
 * the object sets every value. An unset bool reads as false, which hides or disables that element.
 * Unset strings and lists read as null. No member depends on another, and no call order is needed.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConfiguraCamposTelaAtendimento
    {
        // Pré o.s
        public bool BotaoPreOsVisivel { get; set; }

        public bool BotaoChecklistVisivel { get; set; }

        // Botões de fechar
        public bool BotaoFecharConVisivel { get; set; }
        /// <summary>
        /// Each close button has its own flag, so any mix of the three can be shown.
        /// </summary>
        public bool BotaoFecharResVisivel { get; set; }
        public bool BotaoFecharGerVisivel { get; set; }

        // Tabs 
        public bool AbaAtendimentoVisivel { get; set; }

        // Campo input label ao lado de relação / MH
        public bool CampoRelacaoMhVisivel { get; set; }
        /// <summary>
        /// The input and its label are separate flags, so either can appear without the other.
        /// </summary>
        public bool LabelRelacaoMhVisivel { get; set; }

        // Condutor - MH
        public bool InputCondutorMh { get; set; }

        // Condutor
        public bool InputCondutor { get; set; }

        // Grid Serviços
        public bool UsaPctAcrescPartilha { get; set; }

        /// <summary>
        /// These two flags only switch grid columns in the services tab; they carry no data.
        /// </summary>
        public bool SgPadraoFordVisivel { get; set; }   // GRID OFICINA ABA SERVIÇOS
        public bool ExemploSgVisivel { get; set; }      // GRID OFICINA ABA SERVIÇOS       

        // Grid Requisição de Peças
        public bool ColunaCodigoCCCGridVisivel { get; set; }                    // ABA PEÇAS 
        public bool BotaoIndiqueItauVisivel { get; set; }                       // ABA PEÇAS 

        // ----- Barra de botões ------
        public bool BotaoImportarEpcVisivel { get; set; }
        public bool BotaoAtualizaAtendimento { get; set; }
        public bool BotaoFuncoesVisivel { get; set; }

        // Aba Solicitações
        public bool LabelSizeProblemaVisivel { get; set; }
        public bool LabelEnviarPropostaProspeccaoVisivel { get; set; }
        public bool InputEnviarPropostaProspeccaoVisivel { get; set; }
        public bool ComboEnviarPropostaProspeccaoVisivel { get; set; }

        // Aba Solicitação Detalhada
        public string QuandoOcorremCaption { get; set; }
        public string OndeOcorremCaption { get; set; }
        public string FrequenciaOcorremCaption { get; set; }
        public string TipoBarulhoCaption { get; set; }
        public string TipoPisoCaption { get; set; }

        public bool QuandoOcorremVisivel { get; set; }
        public bool OndeOcorremVisivel { get; set; }
        public bool FrequenciaOcorremVisivel { get; set; }
        public bool TipoBarulhoVisivel { get; set; }
        public bool TipoPisoVisivel { get; set; }

        public bool AbaSolicitacaoDetalhadaVisivel { get; set; }
        /// <summary>
        /// Visibility of the tab and enabling of its panel are separate: the tab can show while the
        /// panel stays read-only.
        /// </summary>
        public bool PainelSolicitacaoDetalhadaHabilitado { get; set; }
        public bool MediaFotoAudioVideoVisivel { get; set; }


        public string CampoKMCaption { get; set; }
        public bool BotaoGerarOrcamentoVisivel { get; set; }
        public bool CampoNomeVisivel { get; set; }
        public bool CheckBoxOperacaoClienteVisivel { get; set; }
        public bool InputLocalOperacaoVisivel { get; set; }
        /// <summary>
        /// Unlike its neighbours, this is text rather than a flag. Null when not filled.
        /// </summary>
        public string CheckBoxTipoServicoColunas { get; set; }
        public bool CheckVeiculoRebocadoVisivel { get; set; }
        public bool ColunaIdVwbCorServicoVisivel { get; set; }
        public bool DropDownDescVwVisivel { get; set; }

        /// <summary>
        /// Both lists stay null unless filled, so code that binds them must cope with null as well
        /// as with empty.
        /// </summary>
        public List<GerTabelasLista> DescricoesDropDown { get; set; }
        public List<VwbCoresServicoModel> DataSetCoresVw { get; set; }

    }
}
