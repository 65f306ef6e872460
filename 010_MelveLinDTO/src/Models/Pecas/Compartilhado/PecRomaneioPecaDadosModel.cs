namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    /// <summary>
    /// Holds a single char Origem, which reads '\0' until it is assigned.
    /// </summary>
    public class PecRomaneioPecaDadosModel
    {
        public char Origem { get; set; }
    }
}
