/*
 * TipoMotivoWhere starts as the string "=", so it is never null unless a caller clears it;
 * BuscaApenasMotivosAtivos is nullable and may stay unset.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Geral
{
    public class SelRegistroGerMotivoRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string TipoMotivo { get; set; }
        public string TipoMotivoWhere { get; set; } = "=";
        public string Selecionados { get; set; }
        public bool? BuscaApenasMotivosAtivos { get; set; }
    }
}
