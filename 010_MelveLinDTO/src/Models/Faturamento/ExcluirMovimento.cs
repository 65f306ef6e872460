namespace MelveLin.DTO.Models.Faturamento
{
    /// <summary>
    /// The Humanus pay-movement import to delete, by the process identifier Humanus returned.
    /// </summary>
    public class ExcluirMovimento
    {
        public string IdentificacaoProcesso { get; set; }
    }
}
