/*
 * Adds Codigo, DesCodigo and Quantidade, and redeclares the four key properties, which hides the
 * base ones. A value set through this type is therefore not seen through an
 * OfiRelPecaAplicadaBaseModel reference.
 */
namespace MelveLin.DTO.Filtros
{
    public class OfiRelPecaAplicadaModel : OfiRelPecaAplicadaBaseModel
    {
        public string Codigo { get; set; }
        public string DesCodigo { get; set; }
        public double Quantidade { get; set; }
        public int Empresa { get; set; }
        public int NroRelatorio { get; set; }
        public int Revenda { get; set; }
        public int Sequencia { get; set; }
    }
}
