/*
 * Top-ten client row for a seller, with a rank and a value for the current month and the three
 * months before it. Each icon compares one month's rank with the previous month's rank through
 * ComparaRanking. The oldest month gets no icon because no earlier month is held.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class Top10VendedorModel
    {
        public string NomeCliente { get; set; }
        public char IconeMesAtual
        {
            get
            {
                return ComparaRanking(RankingMesAtual, RankingMes_1);
            }
        }
        public int RankingMesAtual { get; set; }
        public decimal ValorMesAtual { get; set; }
        public char IconeMes_1
        {
            get
            {
                return ComparaRanking(RankingMes_1, RankingMes_2);
            }
        }
        public int RankingMes_1 { get; set; }
        public decimal ValorMes_1 { get; set; }
        public char IconeMes_2
        {
            get
            {
                return ComparaRanking(RankingMes_2, RankingMes_3);
            }
        }
        public int RankingMes_2 { get; set; }
        public decimal ValorMes_2 { get; set; }
        public int RankingMes_3 { get; set; }
        public decimal ValorMes_3 { get; set; }

        /// <summary>
        /// A lower rank number counts as better. Rank 3 after 5 gives '+', rank 5 after 3 gives
        /// '-', and equal ranks give '='.
        /// </summary>
        private char ComparaRanking(int rankingAtual, int rankingAnterior)
        {
            if (rankingAtual < rankingAnterior)
            {
                return '+';
            }
            else if (rankingAtual > rankingAnterior)
            {
                return '-';
            }

            return '=';
        }
    }
}
