/*
 * Carries a vehicle's cost, profit, gross profit and margin figures in H and P pairs, each with
 * its percentage.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class CustoVeiculoValoresLucroModel
    {
        /// <summary>
        /// Every property is a non-nullable decimal that defaults to 0, unlike the nullable fields
        /// of BaseCalculoRentabilidade, so a null copied across must be coalesced first.
        /// </summary>
        public decimal CustoPresente { get; set; }
        public decimal CustoHistorico { get; set; }
        public decimal PercHistorico { get; set; }
        public decimal LucroHistorico { get; set; }
        public decimal PercPresente { get; set; }
        public decimal LucroPresente { get; set; }
        public decimal PercLucroBrutoH { get; set; }
        public decimal LucroBrutoH { get; set; }
        public decimal PercLucroBrutoP { get; set; }
        public  decimal LucroBrutoP { get; set; }
        public decimal PercMargemH { get; set; }
        public decimal MargemH { get; set; }
        public decimal PercMargemP { get; set; }
        public decimal MargemP { get; set; }
        public decimal PercHistoricoPV { get; set; }
        public decimal PercPresentePV { get; set; }
        public decimal PV { get; set; }
    }
}
