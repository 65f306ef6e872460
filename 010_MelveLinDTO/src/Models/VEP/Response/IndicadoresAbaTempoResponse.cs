/*
 * One row of the times tab for a romaneio. It gives who separated and who shipped it, their start
 * and end dates, and the elapsed times as text.
 */
namespace MelveLin.DTO.Models.VEP.Response
{
    public class IndicadoresAbaTempoResponse
    {
        public long Romaneio { get; set; }
        public string Vendedor { get; set; }
        public DateTime? DataEmissaoRomaneio { get; set; }
        public string Separador { get; set; }
        public int UsuarioSeparador { get; set; }
        /// <summary>
        /// Durations arrive as preformatted strings, so this type does not parse them or add them
        /// up.
        /// </summary>
        public string TempoAteSeparacao { get; set; }
        public string TempoTotalSeparacao { get; set; }
        public DateTime? DataInicioSeparacao { get; set; }
        public DateTime? DataFimSeparacao { get; set; }
        public string Expedidor { get; set; }
        public string TempoAteExpedicao { get; set; }
        public string TempoTotalExpedicao { get; set; }
        public DateTime? DataExpedicaoInicio { get; set; }
        public DateTime? DataExpedicaoFim { get; set; }
        public string TempoTotal { get; set; }
        public int QuantidadeSeparada { get; set; }
        /// <summary>
        /// The checked quantity is nullable, unlike the separated quantity, so a row can lack a
        /// check.
        /// </summary>
        public int? QuantidadeConferida { get; set; }
        public string DescricaoMotivo { get; set; }
        public int Motivo { get; set; }
    }
}
