/*
 * Search filter in array form. Revendas, ListaNroOs, SituacaoRequisicao, SituacaoAprovadaReprovada
 * and ListaNroNotasServico hold several values. RequestPesquisarModel has string or single int
 * fields in their place. Every filter except Empresa is nullable.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class ParametrosPesquisarModel
    {
        public int Empresa { get; set; }
        public int[]? Revendas { get; set; }
        public int? NroRequisicao { get; set; }
        public int? NroOs { get; set; }
        /// <summary>
        /// ListaNroOs sits beside the single NroOs, so both forms of the filter can be present at
        /// once.
        /// </summary>
        public int[]? ListaNroOs { get; set; }
        public int? Fornecedor { get; set; }
        public int? UsuarioSolicitante { get; set; }
        public int? UsuarioAprovador { get; set; }
        public DateTime? DataInicioRequisicao { get; set; }
        public DateTime? DataFimRequisicao { get; set; }
        public string[]? SituacaoRequisicao { get; set; }
        public string[]? SituacaoAprovadaReprovada { get; set; }
        public DateTime? DataInicioAprovadaReprovada { get; set; }
        public DateTime? DataFimAprovadaReprovada { get; set; }
        /// <summary>
        /// This is an int array here, while RequestPesquisarModel has a single NroNotaServico.
        /// </summary>
        public int[]? ListaNroNotasServico { get; set; }
        public string? Servico { get; set; }
    }
}
