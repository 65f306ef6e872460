/*
 * The key of an Ofi Cdt entry: company, dealership, mechanic, sequence and start date.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCdtBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Mecanico { get; set; }
        public int Sequencia { get; set; }
        public DateTime DtaInicio { get; set; }
    }
}
