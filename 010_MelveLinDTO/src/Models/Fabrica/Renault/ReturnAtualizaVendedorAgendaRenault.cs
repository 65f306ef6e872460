/*
 * Reply shape without JSON attributes, so keys match property names. It holds Portuguese-named
 * fields alongside lower-case message, errorCode and success.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class ReturnAtualizaVendedorAgendaRenault
    {
        public string Status { get; set; }
        public string Mensagem { get; set; }
        public string Id_Consultor_Tecnico { get; set; }
        public string Codigo_Retorno { get; set; }
        public string message { get; set; }
        public string errorCode { get; set; }
        public bool success { get; set; }
    }
}
