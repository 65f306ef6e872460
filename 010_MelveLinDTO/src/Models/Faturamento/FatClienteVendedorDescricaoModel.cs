/*
 * Descriptive form of a client-seller link: seller and department codes and names, inclusion date,
 * Empresa, Revenda and CarteiraVep.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteVendedorDescricaoModel
    {
        public string CarteiraVep { get; set; }
        public int Cliente { get; set; }
        public int Departamento { get; set; }
        public DateTime DtaInclusao { get; set; }
        public int Empresa { get; set; }
        public string NomeDepartamento { get; set; }
        public string NomeVendedor { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// Vendedor and CarteiraVep are strings here, while FatClienteVendedorModel keeps
        /// CarteiraVep as a char.
        /// </summary>
        public string Vendedor { get; set; }
    }
}
