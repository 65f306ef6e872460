/*
 * Two bool inputs: the cancelled-note-reference flag and ChamaImportaNota.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SaidaCheckboxNfRefNotaCancelRequest
    {
        public bool NfRefNotaCancel { get; set; }
        public bool ChamaImportaNota { get; set; }
    }
}
