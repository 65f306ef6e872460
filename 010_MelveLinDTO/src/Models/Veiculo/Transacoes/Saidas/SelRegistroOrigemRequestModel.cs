/*
 * Same shape as the form request: one unchecked Selecionados string beside Empresa and Revenda.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class SelRegistroOrigemRequestModel : NotaComissaoFIBaseModel
    {
        public string Selecionados { get; set; }
    }
}
