/*
 * Holds the EmpresaRevenda view's settings: eleven strings, one flag and two ints. The constructor
 * sets every string to an empty string, VendaDireta to false and both ints to zero, so no member
 * of a new instance is null.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class FiltrosVeiculoEmpresaRevenda
    {
        public FiltrosVeiculoEmpresaRevenda()
        {
            Retorno = "";
            PLUS = "";
            TAC = "";
            BonusFabrica = "";
            Cortesia = "";
            Familia = "";
            BonusEmplacamento = "";
            TransacaoVendaInterna = "";
            TransacaoDevolucao = "";
            DeptoDespVeiNovos = "";
            DeptoDespVeiUsados = "";
            VendaDireta = false;
            ConsiderarRevenda = 0;
            ProjLucroResultado = 0;
        }

        public string Retorno { get; set; }
        public string PLUS { get; set; }
        public string TAC { get; set; }
        public string BonusFabrica { get; set; }
        public string Cortesia { get; set; }
        public string Familia { get; set; }
        public string BonusEmplacamento { get; set; }
        public string TransacaoVendaInterna { get; set; }
        public string TransacaoDevolucao { get; set; }
        public string DeptoDespVeiNovos { get; set; }
        public string DeptoDespVeiUsados { get; set; }
        public bool VendaDireta { get; set; }
        public int ConsiderarRevenda { get; set; }
        /// <summary>
        /// ProjLucroResultado is an int, not a bool, so it can carry more than two states. Its
        /// default is zero.
        /// </summary>
        public int ProjLucroResultado { get; set; }
    }
}
