namespace MelveLin.DTO.Models.Cac
{
    /// <summary>
    /// Trigger log row: Tabela and Chave of the changed row, a Tipo char, Id, change date and
    /// Realizado text.
    /// </summary>
    public class GerLogTriggerModel
    {
        public string Realizado { get; set; }
        public char Tipo { get; set; }
        public int Id { get; set; }
        public string Chave { get; set; }
        public DateTime DataAlteracao { get; set; }
        public string Tabela { get; set; }
    }
}
