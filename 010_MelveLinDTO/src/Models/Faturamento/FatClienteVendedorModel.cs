namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteVendedorModel : FatClienteVendedorBaseModel
    {
        public int Cliente { get; set; }
        public int Vendedor { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Departamento { get; set; }
        public DateTime DtaInclusao { get; set; }
        public char CarteiraVep { get; set; }
    }
}
