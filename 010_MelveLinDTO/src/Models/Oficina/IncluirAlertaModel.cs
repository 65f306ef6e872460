/*
 * Alert data: a TipoAlerta value, the work order keys and four free-text fields; Item and
 * Produtivo are strings, not ids.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class IncluirAlertaModel
    {
        public TipoAlerta TipoAlerta { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public string Item { get; set; }
        public string Produtivo { get; set; }
        public string Observacao { get; set; }
        public string Motivo { get; set; }
    }
}
