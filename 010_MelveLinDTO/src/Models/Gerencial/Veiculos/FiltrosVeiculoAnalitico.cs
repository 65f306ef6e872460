/*
 * Carries the analytic vehicle view's settings as a plain object. The constructor gives all seven
 * string properties an empty string, ConsiderarRevenda zero and both flags false, so a new
 * instance has no null member.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class FiltrosVeiculoAnalitico
    {
        public FiltrosVeiculoAnalitico()
        {
            Cortesia = "";
            TransVendaInterna = "";
            // ConsiderarRevenda is an int rather than a bool, so it can hold values other than
            // zero and one.
            ConsiderarRevenda = 0;
            Familia = "";
            TransDevolucao = "";
            VendaDireta = false;
            ConsiderarBonusFabricaVD = false;
            RetornoFI = "";
            RetornoFI1 = "";
            RetornoFI2 = "";
        }

        public string Cortesia { get; set; }
        public string TransVendaInterna { get; set; }
        public int ConsiderarRevenda { get; set; }
        public string Familia { get; set; }
        public string TransDevolucao { get; set; }
        public bool VendaDireta { get; set; }
        public bool ConsiderarBonusFabricaVD { get; set; }
        public string RetornoFI { get; set; }
        public string RetornoFI1 { get; set; }
        public string RetornoFI2 { get; set; }
    }
}
