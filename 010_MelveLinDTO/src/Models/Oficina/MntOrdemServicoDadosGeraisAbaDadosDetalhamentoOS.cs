/*
 * A visibility flag plus the code, description, number and checklist character of a detail. The
 * fields mirror DadosOrdemServicoDetalheScaniaAux but carry no validation limits.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class MntOrdemServicoDadosGeraisAbaDadosDetalhamentoOS
    {
        public bool AbaVisivel { get; set; } = false;
        public string? CodigoTipoOrdemServico { get; set; } = null;
        public string? Descricao { get; set; } = null;
        public long? ScaniaAssistance { get; set; } = null;
        public char AlocarServicoChecklist { get; set; }
    }
}
