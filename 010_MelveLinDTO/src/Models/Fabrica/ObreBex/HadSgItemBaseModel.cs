/*
 * Holds the five key fields that HadSgItemUpdateModel copies from registroOriginal into its
 * Original* properties.
 */
namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HadSgItemBaseModel
    {
        public int Empresa { get; set; }
        public int Lancamento { get; set; }
        public int NroOs { get; set; }
        public int Revenda { get; set; }
        public int Sequencia { get; set; }
    }
}
