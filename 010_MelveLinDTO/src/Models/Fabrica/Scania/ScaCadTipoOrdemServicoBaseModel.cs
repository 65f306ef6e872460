/*
 * Validated key for service-order types: IdTipoOrdemServico must be 0 to 99 and maps to column
 * ID_TIPO_ORDEM_SERVICO.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaCadTipoOrdemServicoBaseModel
    {
        [Required(ErrorMessage = "O ID é obrigatório.")]
        [Range(0, 99, ErrorMessage = "O ID não pode ser maior que 2 dígitos")]
        [Column("ID_TIPO_ORDEM_SERVICO")]
        public int IdTipoOrdemServico { get; set; }
    }
}
