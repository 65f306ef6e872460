/*
 * Wraps one VeiDetalhePropostaControleFinanceiroVendaDiretaModel under the name Receitas, which
 * may be left null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiValidacaoDetalhePropostaControleFinanceiroVendaDireta
    {
        public VeiDetalhePropostaControleFinanceiroVendaDiretaModel Receitas { get; set; }
    }
}
