/*
 * Bundles Empresa, Revenda, Vendedor and a start and end date as the parameters for one seller.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class ParametrosVendedorModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Vendedor { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }

        /// <summary>
        /// This is the only constructor, so every instance needs all five values, and the public
        /// setters still allow later changes.
        /// </summary>
        public ParametrosVendedorModel(int empresa, int revenda, int vendedor, DateTime dataInicio, DateTime dataFim)
        {
            Empresa = empresa;
            Revenda = revenda;
            Vendedor = vendedor;
            DataInicio = dataInicio;
            DataFim = dataFim;
        }
    }
}
