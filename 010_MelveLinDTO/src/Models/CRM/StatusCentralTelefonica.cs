namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Exchange status: char Status with its DesStatus text, Situacao and DispositivoAssociado.
    /// </summary>
    public class StatusCentralTelefonica
    {
        public char Status { get; set; }
        public string DesStatus { get; set; }
        public string Situacao { get; set; }
        public string DispositivoAssociado { get; set; }
    }
}
