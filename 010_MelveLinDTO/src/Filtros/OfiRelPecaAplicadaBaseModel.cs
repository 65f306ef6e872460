/*
 * Key of four integers, Empresa, Revenda, NroRelatorio and Sequencia, that locates one row.
 */
namespace MelveLin.DTO.Filtros
{
    public class OfiRelPecaAplicadaBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroRelatorio { get; set; }
        public int Sequencia { get; set; }
    }
}
