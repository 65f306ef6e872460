namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Lorneren sale mode and installment count; both are optional.
    /// </summary>
    public class DadosLorneren
    {
        public int? ModalidadeVendaLorneren { get; set; }

        public int? QtdParcelas { get; set; }
    }
}
