/*
 * Two carriers with no behaviour. One returns result text with retained-ICMS and FCP figures as
 * doubles. The other sends integer company, revenda and user keys, plus group and interval
 * strings, for a mark-up price update.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class BuscaDadosERecalculaIcmsResult
    {
        public string Result { get; set; }

        public double ValorICMSRetido { get; set; }

        public double BaseICMSRetido { get; set; }

        public double PctFCP { get; set; }

        public double ValFCP { get; set; }

        public double ValFCPST { get; set; }
    }

    public class AtualizaPrecoMarkUpModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int Usuario { get; set; }

        public string Grupos { get; set; }

        public string Intervalores { get; set; }
    }
}
