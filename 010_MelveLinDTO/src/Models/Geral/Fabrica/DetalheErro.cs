namespace MelveLin.DTO.Models.Geral.Fabrica
{
    /// <summary>
    /// One error detail of a rejected record in the Autoservice answer: the numeric code (as text)
    /// and its message.
    /// </summary>
    public class DetalheErro
    {
        public string CodigoErro { get; set; }
        public string Mensagem { get; set; }
    }
}
