/*
 * Filter with a Manutencao flag, an optional UsuarioSolicitante and a Selecionados string.
 */
namespace MelveLin.DTO.Models.Oficina.OrdemServico
{
    public class RequestSelRegistroUsuarioAprovadorModel
    {
        public bool Manutencao { get; set; }
        public int? UsuarioSolicitante { get; set; }
        public string? Selecionados { get; set; }
    }
}
