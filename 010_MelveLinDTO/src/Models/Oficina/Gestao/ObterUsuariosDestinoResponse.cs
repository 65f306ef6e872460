using System;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Per-Usuario counts: NroContatos is always set, while Enviados and Data may be null.
    /// </summary>
    public class ObterUsuariosDestinoResponse
    {
        public int NroContatos { get; set; }

        public int Usuario { get; set; }

        public int? Enviados { get; set; }

        public DateTime? Data { get; set; }
    }
}
