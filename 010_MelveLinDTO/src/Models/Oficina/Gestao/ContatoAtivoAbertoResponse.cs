using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    /// <summary>
    /// Identifies one record by CodigoEmpresa, CodigoRevenda, Chassi and a 64-bit CodigoContato;
    /// the Required attributes on the two int codes accept any value, including 0.
    /// </summary>
    public class ContatoAtivoAbertoResponse
    {
        [Required(ErrorMessage = "Código da empresa não informado!")]
        public int CodigoEmpresa { get; set; }
        [Required(ErrorMessage = "Código da revenda não informado!")]
        public int CodigoRevenda { get; set; }
        public string Chassi { get; set; }
        public long CodigoContato { get; set; }
    }
}
