/*
 * Passes the selected records as one string, Selecionados, whose format nothing here checks.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo.Transacoes.Saidas
{
    public class SelRegistroFormularioNFRequestModel : NotaComissaoFIBaseModel
    {
        public string Selecionados { get; set; }
    }
}
