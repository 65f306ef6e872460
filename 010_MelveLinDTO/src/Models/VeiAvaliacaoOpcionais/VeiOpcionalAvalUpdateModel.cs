namespace MelveLin.DTO.Models.VeiAvaliacaoOpcionais
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class VeiOpcionalAvalUpdateModel : VeiOpcionalAvalModel
    {
        public int OriginalEmpresa { get; set; }
        public string OriginalOpcionalAval { get; set; }

        public VeiOpcionalAvalUpdateModel(VeiOpcionalAvalModel registroBase, VeiOpcionalAvalBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalOpcionalAval = registroOriginal.OpcionalAval;
            Empresa = registroBase.Empresa;
            OpcionalAval = registroBase.OpcionalAval;
            InativoConsultas = registroBase.InativoConsultas;
        }
    }
}
