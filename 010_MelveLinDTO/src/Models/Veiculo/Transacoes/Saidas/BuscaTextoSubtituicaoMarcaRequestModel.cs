/*
 * Adds no fields of its own and carries only the inherited Empresa and Revenda.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class BuscaTextoSubtituicaoMarcaRequestModel : NotaComissaoFIBaseModel
    {
    }
}
