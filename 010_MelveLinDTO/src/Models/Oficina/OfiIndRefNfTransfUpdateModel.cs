/*
 * Holds a record's new values plus the four identifying fields it had before, kept in the
 * Original* properties.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiIndRefNfTransfUpdateModel : OfiIndRefNfTransfModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalTipoTransacao { get; set; }
        public string OriginalTipoTransacaoNf { get; set; }

        /// <summary>
        /// This is the only constructor, so both arguments are always needed. Each identifying
        /// field is read from registroOriginal into Original* and from registroBase into the
        /// inherited property, so changing TipoTransacaoNf keeps the old code in
        /// OriginalTipoTransacaoNf. The optional fields come from registroBase. A null argument
        /// throws NullReferenceException.
        /// </summary>
        public OfiIndRefNfTransfUpdateModel(OfiIndRefNfTransfModel registroBase, OfiIndRefNfTransfBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            Empresa = registroBase.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            Revenda = registroBase.Revenda;
            OriginalTipoTransacao = registroOriginal.TipoTransacao;
            TipoTransacao = registroBase.TipoTransacao;
            OriginalTipoTransacaoNf = registroOriginal.TipoTransacaoNf;
            TipoTransacaoNf = registroBase.TipoTransacaoNf;
            CondicaoPagto = registroBase.CondicaoPagto;
            ViaTransporte = registroBase.ViaTransporte;
            ModeloNf = registroBase.ModeloNf;
            Serie = registroBase.Serie;
            CfoVei = registroBase.CfoVei;
            ImprimeNf = registroBase.ImprimeNf;
        }
    }
}
