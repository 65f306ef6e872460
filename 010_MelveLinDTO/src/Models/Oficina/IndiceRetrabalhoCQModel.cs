/*
 * Period query in which Revenda is nullable and can be left out, while both dates must hold a
 * value.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class IndiceRetrabalhoCQModel
    {
        public int Empresa { get; set; }
        public int? Revenda { get; set; }
        public DateTime DtaInicio { get; set; }
        public DateTime DtaFim { get; set; }
    }
}
