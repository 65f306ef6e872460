/*
 * A flat set of display values: text fields, SeqContagem, and the flags OcultaSaldoInventario and
 * OcultaDadosAssinatura, which default to false.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecRelatorioApoioContagemDadosGeralModel
    {
        public string NomeEmpresa { get; set; }
        public string RazaoSocial { get; set; }
        public int SeqContagem { get; set; }
        public string Titulo { get; set; }
        public string NomeUsuario { get; set; }
        public bool OcultaSaldoInventario { get; set; }
        public bool OcultaDadosAssinatura { get; set; }
    }
}
