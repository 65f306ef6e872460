namespace MelveLin.DTO.Models.Oficina.Checklist
{
    /// <summary>
    /// One checklist item of a vehicle check-in (OFI_CHECK_VEICULO_ITEM), with the item's text,
    /// its state ('F' done, anything else pending), the state as text and who is responsible.
    /// </summary>
    public class ItenCheckList
    {
        public int CheckList { get; set; }
        public int Ordem { get; set; }
        public string DescricaoCheckList { get; set; }
        public string IsCheck { get; set; }
        public string IsCheckDescricao { get; set; }
        public string Observacao { get; set; }
        public string NomeResponsavel { get; set; }
    }
}
