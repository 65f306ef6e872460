using MelveLin.DTO.Models.Fabrica.Selrozo;
namespace MelveLin.DTO.Enumeracoes
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row,
    /// so an update can also change a key and still find the row by its old one.
    /// </summary>
    public class ToyParametroRevalidacaoUpdateModel : ToyParametroRevalidacaoModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public string OriginalCodigoSerie { get; set; }

        public ToyParametroRevalidacaoUpdateModel(ToyParametroRevalidacaoModel registroBase, ToyParametroRevalidacaoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalCodigoSerie = registroOriginal.CodigoSerie;
            this.Empresa = registroBase.Empresa;
            this.Revenda = registroBase.Revenda;
            this.CodigoSerie = registroBase.CodigoSerie;
            this.DiasAvisoRevalidade = registroBase.DiasAvisoRevalidade;
            this.DiasAvisoValidade = registroBase.DiasAvisoValidade;
            this.DiasRevalidade = registroBase.DiasRevalidade;
            this.DiasValidade = registroBase.DiasValidade;
            this.DtaAtualizacao = registroBase.DtaAtualizacao;
        }
    }
}
