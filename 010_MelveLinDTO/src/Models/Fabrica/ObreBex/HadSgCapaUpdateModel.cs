namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    /// <summary>
    /// Update payload: the new values from registroBase, and the key the row is stored under
    /// (the Original* fields) from registroOriginal, so the key itself may change.
    /// </summary>
    public class HadSgCapaUpdateModel : HadSgCapaModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalNroOs { get; set; }
        public int OriginalRevenda { get; set; }

        public HadSgCapaUpdateModel(HadSgCapaModel registroBase, HadSgCapaBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalNroOs = registroOriginal.NroOs;
            OriginalRevenda = registroOriginal.Revenda;
            Empresa = registroBase.Empresa;
            NroOs = registroBase.NroOs;
            Revenda = registroBase.Revenda;
            DtaConclusao = registroBase.DtaConclusao;
            DtaInicio = registroBase.DtaInicio;
            NumeroSolicitacao = registroBase.NumeroSolicitacao;
            Processada = registroBase.Processada;
            UltimoLancamento = registroBase.UltimoLancamento;
        }
    }
}
