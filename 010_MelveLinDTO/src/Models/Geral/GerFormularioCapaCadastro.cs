/*
 * Holds an Empresa and Formulario number with DesFormulario and TipoFormulario text, with no
 * validation.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class GerFormularioCapaCadastro
    {
        public int Empresa { get; set; }
        public int Formulario { get; set; }
        public string DesFormulario { get; set; }
        public string TipoFormulario { get; set; }
    }
}
