/*
 * Optional filters over Empresa and Revenda; every added field is nullable, so any of them may be
 * left out.
 */
using System;

namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class FiltroTotalizadoresModel: BaseManutencaoCdtModel
    {
        public DateTime? Data { get; set; }

        public int? Mecanico { get; set; }

        public int? NroOs { get; set; }

        public string TipoServico { get; set; }
    }
}
