/*
 * Defines a chain of inherited keys. EmpresaRevendaBaseModel holds two required, column-mapped
 * ids, VeiculoPropostaBaseModel adds Proposta, and VeiculoNegociacaoBaseModel adds Negociacao, so
 * a derived request gets all four validated keys. Proposta is the only one of the four without a
 * Column attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo
{
    public class EmpresaRevendaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }

    public class VeiculoPropostaBaseModel : EmpresaRevendaBaseModel
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]

        public int Proposta { get; set; }
    }

    public class VeiculoNegociacaoBaseModel : VeiculoPropostaBaseModel
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("NEGOCIACAO")]
        public int Negociacao { get; set; }
    }
}
