namespace MelveLin.DTO.Models.Pecas
{
    public class PecParametroAuxiliarModel
    {
        /// <summary>
        /// PEC_PARAMETRO.CATEGORIA_PECAS_ST: the parts category that ICMS ST applies to; null means every category.
        /// </summary>
        public int? CategoriaPecasST { get; set; }

        /// <summary>
        /// PEC_PARAMETRO.PARA_BASE_ICMS_RETIDO: which value makes the base of the retained ICMS.
        /// </summary>
        public char? ParaBaseIcmsRetido { get; set; }
    }
}
