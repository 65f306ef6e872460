/*
 * Set of visibility flags and brand strings that tells the client which tabs, groups and fields to
 * show. All the flags are plain bools, so any flag left unset reads as false.
 */
namespace MelveLin.DTO.Responses.Oficina.FichaSeguimento.Consulta
{
    public class InicializacaoResponse
    {
        public bool AbaRevisoesVWVisivel { get; set; }
        public bool AbaAdicionaisVisivel { get; set; }
        public bool AbaHistoricoSegurosVisivel { get; set; }
        public bool GrupoManutencaoVisivel { get; set; }
        public bool CampoNumeroOprVisivel { get; set; }
        public bool CampoRalretorProfessionalVisivel { get; set; }
        public bool ExibirOpcoesPmZentemex { get; set; }
        public string Marca { get; set; }
        public string TipoMarca { get; set; }
        public bool CampoContratoManutencaoVisivel { get; set; }
        public bool CampoEdicaoVisivel { get; set; }
    }
}
