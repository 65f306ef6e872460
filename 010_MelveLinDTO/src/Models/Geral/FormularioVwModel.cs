/*
 * Pairs a numeric Codigo with a Formulario text, with no validation.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class FormularioVwModel
    {
        public int Codigo { get; set; }
        public string Formulario { get; set; }
    }
}
