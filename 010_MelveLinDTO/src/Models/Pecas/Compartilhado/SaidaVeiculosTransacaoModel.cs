/*
 * Carries the IndicadorPresenca, the CheckBoxConsumidorFinal flag and a
 * ListaTransacaoSaidaVeiculos list that stays null until it is assigned.
 */
using MelveLin.DTO.Models.Veiculos;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class SaidaVeiculosTransacaoModel
    {
        public int IndicadorPresenca { get; set; }
        public bool CheckBoxConsumidorFinal { get; set; }
        public List<ListaTransacaoSaidaVeiculos> ListaTransacoes { get; set; }
    }
}
