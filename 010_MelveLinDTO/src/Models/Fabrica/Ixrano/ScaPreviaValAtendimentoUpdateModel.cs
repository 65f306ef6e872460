/*
 * Builds an update payload for a service value row, keeping the key as it was in the Original
 * fields next to the new key and values.
 */
namespace MelveLin.DTO.Models.Fabrica.Ixrano
{

    public class ScaPreviaValAtendimentoUpdateModel : ScaPreviaValAtendimentoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public int OriginalScaPedido { get; set; }

        /// <summary>
        /// A null registroOriginal throws at the first assignment. Example: changing ScaPedido 100
        /// to 101 leaves OriginalScaPedido 100 and ScaPedido 101.
        /// </summary>
        public ScaPreviaValAtendimentoUpdateModel(ScaPreviaValAtendimentoModel registroBase, ScaPreviaValAtendimentoBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.Empresa = registroBase.Empresa;

            this.OriginalRevenda = registroOriginal.Revenda;
            this.Revenda = registroBase.Revenda;

            this.ScaDesSegmento = registroBase.ScaDesSegmento;

            this.OriginalScaPedido = registroOriginal.ScaPedido;
            this.ScaPedido = registroBase.ScaPedido;

            this.ScaConces = registroBase.ScaConces;
            this.ScaValorAtendimento = registroBase.ScaValorAtendimento;
        }
    }
}
