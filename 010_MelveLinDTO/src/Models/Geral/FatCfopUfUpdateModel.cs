/*
 * Builds one flat record for changing a row whose key may itself change: the constructor copies
 * the old key from registroOriginal into the Original properties and takes everything else,
 * including the new key, from registroBase.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class FatCfopUfUpdateModel : FatCfopUfModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalCodfiscalOperacao { get; set; }
        public string OriginalUf { get; set; }

        /// <summary>
        /// Neither argument is checked, so null for either throws NullReferenceException. Example:
        /// registroOriginal.Uf "SP" and registroBase.Uf "RJ" give OriginalUf "SP" and Uf "RJ".
        /// </summary>
        public FatCfopUfUpdateModel(FatCfopUfModel registroBase, FatCfopUfBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;

            this.OriginalCodfiscalOperacao = registroOriginal.CodfiscalOperacao;
            this.CodfiscalOperacao = registroBase.CodfiscalOperacao;

            this.OriginalUf = registroOriginal.Uf;
            this.Uf = registroBase.Uf;

            this.AliqIcmsUfDestino = registroBase.AliqIcmsUfDestino;
            this.AliqIcmsUfEnvolvi = registroBase.AliqIcmsUfEnvolvi;
            this.AliqIcmsCombPobre = registroBase.AliqIcmsCombPobre;
            this.PctBase = registroBase.PctBase;
            this.PerAcrescimoPartilha = registroBase.PerAcrescimoPartilha;
            this.AliqFcpSt = registroBase.AliqFcpSt;
        }
    }
}
