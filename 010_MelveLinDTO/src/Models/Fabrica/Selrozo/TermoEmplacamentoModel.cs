/*
 * Customer identity, address and brand data for a vehicle plate registration term, all as text.
 */
namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class TermoEmplacamentoModel
    {
        public string Cliente { get; set; }
        public string RG { get;  set; }
        public string CPF { get; set; }
        public string Endereco { get; set; }
        public string Marca { get; set; }
    }
}
