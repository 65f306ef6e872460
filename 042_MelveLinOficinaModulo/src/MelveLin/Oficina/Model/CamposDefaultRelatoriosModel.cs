namespace MelveLin.Oficina.Model
{
    /// <summary>
    /// Default fields for a new applied-part line (OFI_REL_PECA_APLICADA) of a report: the next
    /// free sequence.
    /// </summary>
    public class CamposDefaultRelPecaAplicadaModel
    {
        public int Sequencia { get; set; }
    }

    /// <summary>
    /// Default fields for a new part-to-request line (OFI_REL_PECA_SOLICITAR) of a report: the
    /// next free sequence.
    /// </summary>
    public class CamposDefaultRelPecaSolicitarModel
    {
        public int Sequencia { get; set; }
    }

    /// <summary>
    /// Default fields for a new symptom (OFI_RELATORIO_VISITA_SINTOMA) of a visit report: the
    /// next free symptom number.
    /// </summary>
    public class CamposDefaultRelatorioVisitaSintomaModel
    {
        public int Sintoma { get; set; }
    }
}
