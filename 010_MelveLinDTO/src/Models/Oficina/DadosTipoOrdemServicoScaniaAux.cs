/*
 * Pairs a code of at most 3 characters and a 30-character description with an optional id, the
 * same caps as DadosOrdemServicoDetalheScaniaAux.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosTipoOrdemServicoScaniaAux
    {
        [MaxLength(03)]
        public string CodTipoOrdemServico { get; set; }
        public int? IdTipoOrdemServico { get; set; }
        [MaxLength(30)]
        public string Descricao { get; set; }
    }
}
