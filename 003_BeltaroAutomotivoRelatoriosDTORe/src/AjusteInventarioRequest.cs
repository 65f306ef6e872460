/*
 * Carries the fields inherited from Model.InfoRevendaModel plus two optional strings and one
 * optional ConsultaPecasAjusteIndividualModel item.
 */
namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class AjusteInventarioRequest : Model.InfoRevendaModel
    {
        public string? Descricao { get; set; }
        public string? TextoTipo { get; set; }
        public ConsultaPecasAjusteIndividualModel? InfoModel { get; set; }
    }
}
