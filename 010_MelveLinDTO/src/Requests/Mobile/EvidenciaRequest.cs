/*
 * Holds one photo evidence entry: a sequence number, the photo path, a note, a vehicle part code
 * and the check-in item id as a string.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class EvidenciaRequest
    {
        public int SequenciaEvidencia { get; set; }
        public string CaminhoFoto { get; set; }
        public string Observacao { get; set; }
        public int CodigoParteVeiculo { get; set; }
        public string IdItemCheckin { get; set; }
    }
}
