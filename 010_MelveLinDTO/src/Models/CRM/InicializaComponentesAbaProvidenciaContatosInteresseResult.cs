/*
 * Pairs a request, which carries the selected providence and context codes, with a result that
 * holds the enabled state and caption for the providence tab's controls.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class InicializaComponentesAbaProvidenciaContatosInteresseRequest
    {
        public InicializaAbaProvidenciasResult? PrivdenciaSelecionada { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int Usuario { get; set; }

        /// <summary>
        /// Habillitado pelo sistema W-CRM.
        /// </summary>
        public bool UtilizaWCD { get; set; }
        public char Situacao { get; set; }
    }
    public class InicializaComponentesAbaProvidenciaContatosInteresseResult
    {
        public bool ButtonExcluirProvidenciaEnabled { get; set; }

        /// <summary>
        /// Keeps this caption unless a caller assigns another.
        /// </summary>
        public string PainelDescProvidenciaCaption { get; set; } = "Descrição da Providência:"; 
    }

}
