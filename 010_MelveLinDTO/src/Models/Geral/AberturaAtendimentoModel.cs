/*
 * Identifies the Empresa, Revenda and Usuario opening a service, plus a long CicloVidaContatoId.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AberturaAtendimentoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Usuario { get; set; }
        public long CicloVidaContatoId { get; set; }
    }
}
