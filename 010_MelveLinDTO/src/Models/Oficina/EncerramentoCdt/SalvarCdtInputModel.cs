
/*
 * Holds Empresa, Revenda, a DtaInicio–DtaFim window and a TipoServico string as one input object.
 */
namespace MelveLin.DTO.Models.Oficina.EncerramentoCdt
{
    public class SalvarCdtInputModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public DateTime DtaInicio { get; set; }
        public DateTime DtaFim { get; set; }
        public string TipoServico { get; set; }
    }
}
