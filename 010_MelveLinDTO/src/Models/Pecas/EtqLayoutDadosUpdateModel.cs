/*
 * Update record for EtqLayoutDados. The constructor copies every property of the new values from
 * registroBase and stores the old IdLayout and IdDado from registroOriginal in OriginalIdLayout
 * and OriginalIdDado, so both the previous and the new key are carried together.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class EtqLayoutDadosUpdateModel : EtqLayoutDadosModel
    {
        public int OriginalIdLayout { get; set; }
        public int OriginalIdDado { get; set; }

        /// <summary>
        /// A null argument throws NullReferenceException on first access.
        /// </summary>
        public EtqLayoutDadosUpdateModel(EtqLayoutDadosModel registroBase, EtqLayoutDadosBaseModel registroOriginal)
        {

            OriginalIdLayout = registroOriginal.IdLayout;
            IdLayout = registroBase.IdLayout;
            OriginalIdDado = registroOriginal.IdDado;
            IdDado = registroBase.IdDado;
            PosicaoX = registroBase.PosicaoX;
            PosicaoY = registroBase.PosicaoY;
            IdCampo = registroBase.IdCampo;
            TipoCampo = registroBase.TipoCampo;
            NomeCampo = registroBase.NomeCampo;
            Largura = registroBase.Largura;
            Altura = registroBase.Altura;
            Decimais = registroBase.Decimais;
            SepararMilhar = registroBase.SepararMilhar;
            TipoCodigoBarras = registroBase.TipoCodigoBarras;
            QtdLinhas = registroBase.QtdLinhas;

        }
    }

}
