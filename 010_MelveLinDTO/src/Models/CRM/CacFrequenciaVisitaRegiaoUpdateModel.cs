namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row,
    /// so an update can also change a key and still find the row by its old one.
    /// </summary>
    public class CacFrequenciaVisitaRegiaoUpdateModel : CacFrequenciaVisitaRegiaoModel
    {
        public int OriginalRegiao { get; set; }
        public string OriginalTamanhoFrota { get; set; }
        public long OriginalPropensaoCompra { get; set; }

        public CacFrequenciaVisitaRegiaoUpdateModel(CacFrequenciaVisitaRegiaoModel registroBase, CacFrequenciaVisitaRegiaoBaseModel registroOriginal)
        {
            OriginalRegiao = registroOriginal.Regiao;
            OriginalTamanhoFrota = registroOriginal.TamanhoFrota;
            OriginalPropensaoCompra = registroOriginal.PropensaoCompra;
            this.Regiao = registroBase.Regiao;
            this.TamanhoFrota = registroBase.TamanhoFrota;
            this.PropensaoCompra = registroBase.PropensaoCompra;
            this.Frequencia = registroBase.Frequencia;
        }
    }
}
