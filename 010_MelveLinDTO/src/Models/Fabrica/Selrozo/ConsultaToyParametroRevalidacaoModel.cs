/*
 * Query filter by Empresa, Revenda and Familia text, with nullable minimum and maximum
 * DtaAtualizacao bounds.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ConsultaToyParametroRevalidacaoModel
    {
        public DateTime? DtaAtualizacaoMin { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Familia { get; set; }
        public DateTime? DtaAtualizacaoMax { get; set; }
    }
}
