/*
 * Code-and-name pair for selection lists, plus a request carrying a selection string.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class SelRegistroDivisionCodeModel
    {
        public string Codigo { get; set; }
        public string Nome { get; set; }
    }

    public class SelRegistroDivisionCodeRequest
    {
        public string Selecionados { get; set; }
    }
}
