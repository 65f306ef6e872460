/*
 * Carries two plain strings for an evaluation form's opening data.
 */
namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class FichaAvaliacaoDadosIniciais
    {
        public string NomeFantasia { get; set; }
        public string Usuario { get; set; }
    }
}
