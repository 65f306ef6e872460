/*
 * Holds the department view's settings. The constructor empties the strings, zeroes
 * ConsiderarRevenda and clears VendaDireta.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class FiltrosVeiculoDepartamento
    {
        public FiltrosVeiculoDepartamento()
        {
            Cortesia = "";
            TransVendaInterna = "";
            ConsiderarRevenda = 0;
            Familia = "";
            VendaDireta = false;
            SituacaoEstoque = "";
        }

        public string Cortesia { get; set; }
        public string TransVendaInterna { get; set; }
        public int ConsiderarRevenda { get; set; }
        public string Familia { get; set; }
        /// <summary>
        /// The constructor does not set TransDevolucao, so unlike the other strings it is null
        /// until a caller assigns it.
        /// </summary>
        public string TransDevolucao { get; set; }
        public bool VendaDireta { get; set; }
        public string SituacaoEstoque { get; set; }
    }
}
