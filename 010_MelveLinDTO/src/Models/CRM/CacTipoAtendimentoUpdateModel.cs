namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row,
    /// so an update can also change a key and still find the row by its old one.
    /// </summary>
    public class CacTipoAtendimentoUpdateModel : CacTipoAtendimentoModel
    {
        public int OriginalEmpresa { get; set; }
        public long OriginalCodTipoAtendimento { get; set; }

        public CacTipoAtendimentoUpdateModel(CacTipoAtendimentoModel registroBase, CacTipoAtendimentoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalCodTipoAtendimento = registroOriginal.CodTipoAtendimento;
            this.Empresa = registroBase.Empresa;
            this.CodTipoAtendimento = registroBase.CodTipoAtendimento;
            this.Descricao = registroBase.Descricao;
            this.Efetivo = registroBase.Efetivo;
        }
    }
}
