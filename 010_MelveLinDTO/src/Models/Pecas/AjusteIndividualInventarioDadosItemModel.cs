/*
 * Holds the DadosItem part of AjusteIndividualInventarioRelatorioRequest: three texts for the
 * description, type and reason.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class AjusteIndividualInventarioDadosItemModel
    {
        public string Descricao { get; set; }
        public string TextoTipo { get; set; }
        public string Motivo { get; set; }
    }

}
