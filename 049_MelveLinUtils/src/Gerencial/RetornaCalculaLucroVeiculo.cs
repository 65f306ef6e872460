/*
 * Holds CalculaLucroVeiculo's six results: the sale value minus the CUSTO_TOTAL, LUCRO_BRUTO and
 * MARGEM_CONTRIBUICAO sums, each in H and P form.
 */
namespace MelveLin.Utils.Gerencial
{
    public class RetornaCalculaLucroVeiculo
    {
        public double rLucroH { get; set; }
        public double rLucroP { get; set; }
        public double rLucroBrutoH { get; set; }
        public double rLucroBrutoP { get; set; }
        public double rLucroGerencialH { get; set; }
        public double rLucroGerencialP { get; set; }

    }
}
