namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// One item of a vehicle checklist of a visit (OFI_CHECK_VEICULO_ITEM) with the description of
    /// its checklist entry (VEI_CHECK_LIST.DES_CHECKLIST); Situacao 'F' is a checked item.
    /// </summary>
    public class ItemCheckList
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public char? Tipo { get; set; }
        public int Ordem { get; set; }
        public int CheckList { get; set; }
        public char? Situacao { get; set; }
        public string Observacao { get; set; }
        public string Descricao { get; set; }
    }
}
