/*
 * Search request whose multi-value filters arrive as single strings. Revendas, SituacaoRequisicao
 * and SituacaoAprovadaReprovada are string? here, while ParametrosPesquisarModel holds arrays.
 * Only Empresa is required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RequestPesquisarModel
    {
        /// <summary>
        /// The range starts at 0, so Empresa 0 passes validation, while 1000000 fails with the
        /// six-digit message.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }
        public string? Revendas { get; set; }
        public int? NroRequisicao { get; set; }
        public int? NroOs { get; set; }
        public int? Fornecedor { get; set; }
        public int? UsuarioSolicitante { get; set; }
        public int? UsuarioAprovador { get; set; }
        public DateTime? DataInicioRequisicao { get; set; }
        public DateTime? DataFimRequisicao { get; set; }
        public string? SituacaoRequisicao { get; set; }
        public string? SituacaoAprovadaReprovada { get; set; }
        public DateTime? DataInicioAprovadaReprovada { get; set; }
        public DateTime? DataFimAprovadaReprovada { get; set; }
        /// <summary>
        /// This is a single int? here and an int array in ParametrosPesquisarModel.
        /// </summary>
        public int? NroNotaServico { get; set; }
        /// <summary>
        /// Chassi and Placa have no counterpart in ParametrosPesquisarModel.
        /// </summary>
        public string? Chassi { get; set; }
        public string? Placa { get; set; }
        public string? Servico { get; set; }
    }
}
