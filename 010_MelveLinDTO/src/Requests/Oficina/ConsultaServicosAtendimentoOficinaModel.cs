/*
 * Search filter for attendance services, with no validation and no logic.
 */
namespace MelveLin.DTO.Requests.Oficina
{
    public class ConsultaServicosAtendimentoOficinaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// ProcurarPelo is 0 when the caller leaves it out.
        /// </summary>
        public int ProcurarPelo { get; set; } = 0;
        public string MaoDeObra { get; set; }
        public string DesResumida { get; set; }
        public long? Contato { get; set; }
        public string Modelo { get; set; }
        public int TipoAtendimento { get; set; }
        /// <summary>
        /// IdsDesconsiderar may be null, and it is the filter's only collection.
        /// </summary>
        public List<int>? IdsDesconsiderar { get; set; }
        public string ScaDesSerieVeiculo { get; set; }
    }
}
