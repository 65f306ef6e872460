namespace MelveLin.DTO.Models.Oficina
{
    public class SelecionadosDuplicarRevisoesRequest
    {
        public string Selecionados { get; set; }
    }
}
