/*
 * Holds the full row for ScaPecItemSortimento. It adds descriptive, quantity and classification
 * fields to the inherited key, and carries two parallel sets of item attributes, one of them
 * suffixed Ixrano.
 */
namespace MelveLin.DTO.Generics
{
    public class ScaPecItemSortimentoModel : ScaPecItemSortimentoBaseModel
    {
        public string DesItemDenResumida { get; set; }
        public string DesItemDenCompleta { get; set; }
        public string DesStatus { get; set; }
        public int CodAnalise { get; set; }
        public int QtdEmbalagemScania { get; set; }
        /// <summary>
        /// Procedencia is an int in this set but a string in ProcedenciaIxrano. Likewise, the
        /// weight below is a string here and a decimal in PesoIxrano. Moving a value between the
        /// two sets therefore needs parsing or formatting.
        /// </summary>
        public int ProcedenciaScania { get; set; }
        public string PesoScania { get; set; }
        public string ModeloAplicScania { get; set; }
        public string ObsUtilScania { get; set; }
        public string ObsItemScania { get; set; }
        public decimal QtdSubstituicao { get; set; }
        public string ItemNovoObs { get; set; }
        public string ObsItemSubst { get; set; }
        public string CodComponenteScania { get; set; }
        public decimal QtdKitScania { get; set; }
        public string CodItemMaster { get; set; }
        public string CodItemSlave { get; set; }
        /// <summary>
        /// QtdeItem is an int and QtdItem is a decimal. They are separate properties, so setting
        /// one leaves the other untouched.
        /// </summary>
        public int QtdeItem { get; set; }
        public int ClasseItemScania { get; set; }
        public string AplicacaoItemScania { get; set; }
        public string AplicacaoItemIxrano { get; set; }
        /// <summary>
        /// ClasseItemIxrano is a string and CodComponenteIxrano is an int. This is the reverse of
        /// the int class and string component code in the other set.
        /// </summary>
        public string ClasseItemIxrano { get; set; }
        public int CodComponenteIxrano { get; set; }
        public int Empresa { get; set; }
        public string ItemEstoque { get; set; }
        public string ItemNovoIxrano { get; set; }
        public string ModeloAplicIxrano { get; set; }
        public string ObsItemIxrano { get; set; }
        public string ObsUtilIxrano { get; set; }
        public decimal PesoIxrano { get; set; }
        public string ProcedenciaIxrano { get; set; }
        public decimal QtdEmbalagemIxrano { get; set; }
        public decimal QtdItem { get; set; }
        public decimal QtdKitIxrano { get; set; }
        public int Revenda { get; set; }
    }
}
