/*
 * One photo evidence of a check-in item: vehicle part code, photo id, item id, note and sequence
 * number.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class EvidenciasModel
    {
        public int CodigoParteVeiculo { get; set; }
        public int IdFoto { get; set; }
        public string IdItemCheckin { get; set; }
        public string Observacao { get; set; }
        public int SequenciaEvidencia { get; set; }
    }
}
