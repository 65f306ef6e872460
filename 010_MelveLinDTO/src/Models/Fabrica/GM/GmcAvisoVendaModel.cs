/*
 * Sale notice data for one Veiculo; NumeroNfGmb and both bonus amounts are nullable, so an absent
 * value stays null rather than 0, while TipoVenda and FormaPagamento default to 0.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcAvisoVendaModel
    {
        public int Empresa { get; set; }
        public string Veiculo { get; set; }
        public string TransfConcessionaria { get; set; }
        public int? NumeroNfGmb { get; set; }
        public int TipoVenda { get; set; }
        public int FormaPagamento { get; set; }
        public decimal? BonusFabrica { get; set; }
        public string NumeroLeasing { get; set; }
        public decimal? BonusGmcard { get; set; }
    }
}
