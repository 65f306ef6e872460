/*
 * Two plain property bags with no behaviour of their own. CalculadoraObjetivoFAAModel holds
 * whole-number Fpv counters and DNClienteEsp, and CalculadoraObjtENtrada holds float inputs:
 * ObjtVendas plus a set of DN values.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CalculadoraObjetivoFAAModel
    {
        public int FpvTotalAtendimento { get; set; }
        public int FpvAcp { get; set; }
        public int FpvCo { get; set; }
        public int FpvCe { get; set; }
        public int FpvCr { get; set; }
        public int FpvLn { get; set; }
        public int FpvTd { get; set; }
        public int FpvNeg { get; set; }
        public int FpvFinanciamento { get; set; }
        public int FpvCnp { get; set; }
        public int FpvNp { get; set; }
        public int DNClienteEsp { get; set; }

    }

    public class CalculadoraObjtENtrada
    {
        public float ObjtVendas { get; set; }
        /// <summary>
        /// DNConversao is the only nullable member in either class, so an unset value stays
        /// distinct from 0, while every other number defaults to 0.
        /// </summary>
        public float? DNConversao { get; set; }
        public float DNClienteProp { get; set; }
        public float DNClienteOfi { get; set; }
        public float DNClienteRet { get; set; }
        public float DNLevNecessidades { get; set; }
        public float DNTestDrive { get; set; }
        public float DNNegoc { get; set; }
        public float DNFinanciamento { get; set; }
        public float DNTaxaComp { get; set; }
    }
}
