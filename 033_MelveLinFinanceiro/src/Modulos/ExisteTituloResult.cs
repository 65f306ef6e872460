/*
 * Carries values as plain settable properties with no logic; the discount and surcharge amounts
 * are nullable so they can be absent, while the other amounts default to zero.
 */
namespace MelveLin.Financeiro.Modulos
{
    public class ExisteTituloResult
    {
        public bool Sucesso { get; set; }
        public decimal ValPagamento { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? ValAcrescimo { get; set; }
        public int Cliente { get; set; }
        public decimal ValHoldBack { get; set; }
        public decimal ValContribuicao { get; set; }
        public decimal ValBonus { get; set; }
        public decimal ValFloorPlan { get; set; }
    }
}
