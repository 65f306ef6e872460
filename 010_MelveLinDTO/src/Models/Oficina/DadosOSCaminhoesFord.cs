using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    /// <summary>
    /// Ford truck OS fields. All are nullable.
    /// </summary>
    public class DadosOSCaminhoesFord
    {
        public char? TipoOSFordCam { get; set; }
        public int? NumeroBOFordCam { get; set; }
        public string? MotivoOSFordCam { get; set; }
    }
}
