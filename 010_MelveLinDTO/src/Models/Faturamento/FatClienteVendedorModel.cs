/*
 * Adds department, inclusion date and a one-char CarteiraVep flag to the identifying seller base.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteVendedorModel : FatClienteVendedorBaseModel
    {
        public int Departamento { get; set; }
        public DateTime DtaInclusao { get; set; }
        public char CarteiraVep { get; set; }
    }
}
