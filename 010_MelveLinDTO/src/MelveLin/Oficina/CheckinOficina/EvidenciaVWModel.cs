/*
 * One piece of evidence: a sequence number, a note, a vehicle part code and an optional photo id.
 */
namespace MelveLin.Oficina.CheckinOficina;

public class EvidenciaVWModel
{
    public int SequenciaEvidencia { get; set; }

    public string Observacao { get; set; }
    public int CodigoParteVeiculo { get; set; }
    public long? IdFoto { get; set; }
}
