/*
 * Six plain strings, including PeriodoEmissao and Marca, with no validation; each stays null until
 * set.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRelatorioCompraPecasDadosGeraisModel
    {
        public string NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public string Titulo { get; set; }
        public string PeriodoEmissao { get; set; }
        public string NomeUsuario { get; set; }
        public string Marca { get; set; }
    }
}
