/*
 * Holds the four key fields that HadSgSolicitacaoUpdateModel copies from registroOriginal into its
 * Original* properties.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HadSgSolicitacaoBaseModel
    {
        public int Empresa { get; set; }
        public int Lancamento { get; set; }
        public int NroOs { get; set; }
        public int Revenda { get; set; }
    }
}
