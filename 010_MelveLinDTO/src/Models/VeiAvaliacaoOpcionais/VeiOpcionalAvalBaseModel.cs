namespace MelveLin.DTO.Models.VeiAvaliacaoOpcionais
{
    /// <summary>
    /// Key of a VEI_OPCIONAL_AVAL row (EMPRESA, OPCIONAL_AVAL).
    /// </summary>
    public class VeiOpcionalAvalBaseModel
    {
        public int Empresa { get; set; }
        public string OpcionalAval { get; set; }
    }
}
