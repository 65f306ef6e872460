/*
 * Marks Empresa and Pacote with [Key]; Val_Pacote is decimal here, whereas VeiPacoteAnoRequest
 * stores its ValPacote as double.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Veiculo
{
    public class VeiPacoteRequest
    {
        [Key]
        public int Empresa { get; set; }
        [Key]
        public string Pacote { get; set; }
        public string Modelo { get; set; }
        public string Des_Pacote { get; set; }
        public decimal Val_Pacote { get; set; }
        public string Alterado_Pacote { get; set; }
    }
}
