/*
 * Adds no fields; only the inherited Empresa and Revenda are sent.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class ObterListaMotivoRequestModel : NotaComissaoFIBaseModel
    {
    }
}
