/*
 * Defines the per-seller vehicle row, which places sale value, quantity and profit beside their
 * objectives, plus its filter and the wrapper that attaches that filter to the shared saved-filter
 * base. difVal and difQtd are plain settable fields and are not computed from valVenda,
 * valObjetivo, quantidade and qtdObjetivo. Nothing in the class keeps them in step.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class VeiculosVendedorModel
    {
        public string _OrdemLinha { get; set; }

        public int vendedor { get; set; }

        public string nomeVendedor { get; set; }

        public double valVenda { get; set; }

        public double valObjetivo { get; set; }

        public double difVal { get; set; }

        public double valCusto { get; set; }

        public double valCustoPres { get; set; }

        public int quantidadeMa { get; set; }

        public int quantidade { get; set; }

        public int qtdObjetivo { get; set; }

        /// <summary>
        /// difQtd is a double even though quantidade and qtdObjetivo, the fields it sits beside,
        /// are ints.
        /// </summary>
        public double difQtd { get; set; }

        public double rentabilidadePer { get; set; }

        public double rentabilidadeLiqPer { get; set; }

        public double lucObjetivo { get; set; }

        public double cortesia { get; set; }

        public double valVendaInterna { get; set; }

        public double rentabilidade { get; set; }

        public double rentabilidadeLiq { get; set; }

        public double valVendaPres { get; set; }
    }
    #region CONSULTA
    public class FiltrosVeiculoVendedor
    {
        /// <summary>
        /// Uses the same defaults as FiltrosVeiculoModelo plus Usuario, which, like VendaDireta, is
        /// set to false, the default for its type anyway.
        /// </summary>
        public FiltrosVeiculoVendedor()
        {
            ConsiderarRevenda = 0;
            Cortesia = "";
            Familia = "";
            TransDevolucao = "";
            TransVendaInterna = "";
            Usuario = false;
            VendaDireta = false;
        }

        public string Cortesia { get; set; }

        public string TransVendaInterna { get; set; }

        public int ConsiderarRevenda { get; set; }

        public string Familia { get; set; }

        public string TransDevolucao { get; set; }

        public bool VendaDireta { get; set; }

        public bool Usuario { get; set; }
    }
    public class GravaFiltrosVeiculosVendedor : GerencialFiltroPadraoModel
    {
        public FiltrosVeiculoVendedor veiculoVendedor { get; set; }
    }
    #endregion
}
