/*
 * Carries a Titulo number, the Duplicata and Historico texts, and a nullable decimal ValTitulo.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class DadosTitulos
    {
        public int Titulo { get; set; }
        public string Duplicata { get; set; }
        public string Historico { get; set; }
        public decimal? ValTitulo { get; set; }
    }
}
