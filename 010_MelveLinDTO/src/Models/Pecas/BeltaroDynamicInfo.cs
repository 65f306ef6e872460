/*
 * Bundles a requested amount with operation type, contact and approval numbers, all set together
 * by the constructor.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class BeltaroDynamicInfo
    {
        /// <summary>
        /// The parameters share the property names, so this. is required; without it each parameter
        /// would be assigned to itself.
        /// </summary>
        public BeltaroDynamicInfo(decimal ValSolicitado, char TipoOperacao, long Contato, long Aprovacao)
        {
            this.ValSolicitado = ValSolicitado;
            this.TipoOperacao = TipoOperacao;
            this.Contato = Contato;
            this.Aprovacao = Aprovacao;
        }

        public decimal ValSolicitado { get; set; }
        public char TipoOperacao { get; set; }
        public long Contato { get; set; }
        public long Aprovacao { get; set; }
    }
}
