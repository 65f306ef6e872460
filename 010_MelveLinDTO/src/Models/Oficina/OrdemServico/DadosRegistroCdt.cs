using MelveLin.DTO.Models.Geral;
using System.Data;

namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class DadosRegistroCdt
    {
        public string cdt { get; set; }
        public DateTime dataInicial { get; set; }
        public IDbTransaction transaction { get; set; }
        public GerRevendaCompleto infoRevenda { get; set; }
        public DateTime horaFimTurno1 { get; set; }
        public DateTime horaIniIntervalo1 { get; set; }
        public DateTime horaIniIntervalo2 { get; set; }
        public string ofiServicoOsModulo { get; set; }
        public DateTime horaIniTurno2 { get; set; }
        public string ofiMecanicoServico { get; set; }
        public DateTime horaIniTurno1 { get; set; }
        public DateTime horaFimIntervalo1 { get; set; }
        public DateTime horaFimIntervalo2 { get; set; }
        public bool insereChipRENNOTIA { get; set; }
        public DateTime horaFimTurno2 { get; set; }
    }
}
