/*
 * Visit log record: description, origin, user and registration time, with an optional Cliente, an
 * optional NroContato and a Chassi string.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerLogRegistroVisitaModel
    {
        public string Descricao { get; set; }
        public int? Cliente { get; set; }
        public string Chassi { get; set; }
        public string Origem { get; set; }
        public int? NroContato { get; set; }
        public int Usuario { get; set; }
        public DateTime DtaRegistro { get; set; }
    }
}
