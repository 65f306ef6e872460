/*
 * Carries only the service order type code, which is required and limited to three characters, so
 * "ABCD" fails validation; it maps to COD_TIPO_ORDEM_SERVICO.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadTipoOrdemServicoCodModel
    {
        [Required(ErrorMessage = "O Código Tipo Ordem Serviço é obrigatório.")]
        [StringLength(3, ErrorMessage = "O campo {0} não pode exceder {1} caracteres. ")]
        [Column("COD_TIPO_ORDEM_SERVICO")]
        public string CodTipoOrdemServico { get; set; }
    }
}
