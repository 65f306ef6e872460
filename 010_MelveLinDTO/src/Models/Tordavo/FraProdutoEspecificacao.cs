namespace MelveLin.DTO.Models.Tordavo
{
    /// <summary>
    /// One specification of a catalogue product: its id and its value as the catalogue sends it.
    /// </summary>
    public class FraProdutoEspecificacao
    {
        public string EspecificacaoId { get; set; }
        public string Valor { get; set; }
    }
}
