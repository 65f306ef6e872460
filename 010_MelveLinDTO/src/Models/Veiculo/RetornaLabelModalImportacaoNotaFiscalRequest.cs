/*
 * Input holding the transaction subtype and the flag for a reference to a cancelled note.
 */
using MelveLin.DTO;


namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaLabelModalImportacaoNotaFiscalRequest
    {
        public char SubtipoTransacao { get; set; }
        public bool NfRefNotaCancel { get; set; }
    }
}
