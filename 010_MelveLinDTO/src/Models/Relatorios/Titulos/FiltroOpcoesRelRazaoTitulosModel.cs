/*
 * Three option flags for the RelRazaoTitulos report, plus ListaOrdenacao given as a string array.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FiltroOpcoesRelRazaoTitulosModel
    {
        public bool ConsiderarAcrescimoDesconto { get; set; }
        public string[] ListaOrdenacao { get; set; }
        public bool ListarDevolucoesTitulos { get; set; }
        public bool ListarAcrescimoDesconto { get; set; }
    }
}
