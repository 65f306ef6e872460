/*
 * Adds a revision or service type to the selected contact's vehicle, identified by chassis, with a
 * request description and a TipoSolXentry string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class IncluiTipoRevisaoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long ContatoSelecionado { get; set; }
        public long TipoRevisaoServico { get; set; }
        public string Chassi { get; set; }
        public string DesSolicitacao { get; set; }
        public string TipoSolXentry { get; set; }
    }
}
