
/*
 * Input with a DtaInicio–DtaFim window and the Empresa, Revenda, Mecanico and SecaoOficina
 * numbers. NroOs, NroLancamento, ExecutadoSecao, TipoHora and Nome are nullable and may be
 * omitted.
 */
namespace MelveLin.DTO.Models.Oficina.EncerramentoCdt
{
    public class GravarServicoContinuacaoInputModel
    {
        public DateTime DtaInicio { get; set; }
        public DateTime DtaFim { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? NroOs { get; set; }
        public int Mecanico { get; set; }
        public int? NroLancamento { get; set; }
        public int SecaoOficina { get; set; }
        public int? ExecutadoSecao { get; set; }
        public char? TipoHora { get; set; }
        public string? Nome { get; set; }
    }
}
