/*
 * Holds one result set of a profitability calculation in which every numeric value is nullable, so
 * a figure that was never filled stays null rather than zero.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class BaseCalculoRentabilidade
    {
        /// <summary>
        /// The CV and CVd groups each come as H and P triplets of total cost, profit and profit
        /// percentage; a new figure should follow the same pairing.
        /// </summary>
        public decimal? CV_Custo_Total_H { get; set; }
        public decimal? CV_Lucro_H { get; set; }
        public decimal? CV_Per_Lucro_H { get; set; }
        public decimal? CV_Custo_Total_P { get; set; }
        public decimal? CV_Lucro_P { get; set; }
        public decimal? CV_Per_Lucro_P { get; set; }
        public decimal? CVd_Custo_Total_H { get; set; }
        public decimal? CVd_Lucro_H { get; set; }
        public decimal? CVd_Per_Lucro_H { get; set; }
        public decimal? CVd_Custo_Total_P { get; set; }
        public decimal? CVd_Lucro_P { get; set; }
        public decimal? CVd_Per_Lucro_P { get; set; }
        public decimal? CustoHistorico { get; set; }
        public decimal? CustoPresente { get; set; }
        public decimal? PercPresente { get; set; }
        public decimal? PercHistorico { get; set; }
        public decimal? LucroPresente { get; set; }
        public decimal? LucroHistorico { get; set; }
        public decimal? ValorHistorico { get; set; }
        public decimal? ValorPresente { get; set; }
        public decimal? ResultadoCalculo { get; set; }
        /// <summary>
        /// TipoRetorno is a string here but a nullable char in FormulaLinhaCompartilhado, so
        /// copying between the two needs an explicit conversion.
        /// </summary>
        public string? TipoRetorno { get; set; }
    }
}
