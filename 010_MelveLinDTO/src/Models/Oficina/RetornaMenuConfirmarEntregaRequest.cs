/*
 * A request to confirm delivery, keyed by Empresa, Revenda and Contato. It holds a flag to open
 * the confirmation screen, an optional DtaPrevista and a TipoAtraso text.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaMenuConfirmarEntregaRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public bool AbreTelaConfirmacaoVeiculo { get; set; }
        public DateTime? DtaPrevista { get; set; }
        public string? TipoAtraso { get; set; }

    }
}
