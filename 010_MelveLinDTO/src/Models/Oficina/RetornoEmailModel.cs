/*
 * Holds a report's destination address and send result; Enviado defaults to false and Retorno to
 * an empty string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class RetornoEmailModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroRelatorio { get; set; }
        public string EmailDestino { get; set; }
        public bool Enviado { get; set; } = false;
        public string Retorno { get; set; } = "";
    }
}
