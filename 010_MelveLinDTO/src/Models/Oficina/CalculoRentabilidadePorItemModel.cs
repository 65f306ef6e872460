/*
 * Carries, with no validation or logic, company, revenda, item, client, department and contact
 * codes together with a price, a quantity and a fee value.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class CalculoRentabilidadePorItemModel
    {
        public int Empresa { get; set; }

        public int Revenda { get; set; }

        public int ItemEstoque { get; set; }

        public int Cliente { get; set; }

        public string UfCliente { get; set; }

        public int IndicadorPresenca { get; set; }

        public long Contato { get; set; }

        public int Departamento { get; set; }

        /// <summary>
        /// Nullable, so the calculation type can be left unset, while every other member defaults
        /// to 0, or to null for UfCliente.
        /// </summary>
        public char? TipoCalculoRentabilidade { get; set; }

        public double PrecoVenda { get; set; }

        public double Quantidade { get; set; }

        public double ValorTaxa { get; set; }
    }
}
