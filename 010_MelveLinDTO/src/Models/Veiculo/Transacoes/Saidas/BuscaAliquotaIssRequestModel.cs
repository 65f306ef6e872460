/*
 * Adds an int CodigoTributacao to the fields inherited from NotaComissaoFIBaseModel.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class BuscaAliquotaIssRequestModel : NotaComissaoFIBaseModel
    {
        public int CodigoTributacao { get; set; }
    }
}
