
/*
 * Describes one service line identified by Empresa, Revenda, NroOs and NroLancamento. Servico is a
 * long, and HoraPadrao is a nullable decimal, so it can be absent.
 */
namespace MelveLin.DTO.Models.Oficina.EncerramentoCdt
{
    public class ServicoCdtModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public long Servico { get; set; }
        public string TipoServico { get; set; }
        public decimal? HoraPadrao { get; set; }
    }
}
