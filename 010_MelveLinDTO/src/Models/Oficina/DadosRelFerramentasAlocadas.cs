namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// One tool still lent to a mechanic (OFI_MOVIMENTO_FERRAMENTA with OFI_MECANICO and
    /// OFI_FERRAMENTA), as the allocated-tools report reads it: DtaMovimento comes formatted as
    /// text and DiasPoder is the whole days the mechanic has held it.
    /// </summary>
    public class DadosRelFerramentasAlocadas
    {
        public string DesFerramenta { get; set; }
        public string Ferramenta { get; set; }
        public string Mecanico { get; set; }
        public string Nome { get; set; }
        public int NroOs { get; set; }
        public decimal QtdDevolvida { get; set; }
        public decimal Quantidade { get; set; }
        public decimal Saldo { get; set; }
        public string DtaMovimento { get; set; }
        public decimal DiasPoder { get; set; }
    }
}
