/*
 * Adds UsuarioAprovador, a decimal ValUnitario, NroNovaSolicitacao and CodigoTela to the base
 * model; all are nullable, so each can stay unset.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiPecaSolicitadaAltModel : OfiPecaSolicitadaBaseModel
    {
        public int? UsuarioAprovador { get; set; }
        public decimal? ValUnitario { get; set; }
        public int? NroNovaSolicitacao { get; set; }
        public int? CodigoTela { get; set; }
    }
}
