namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// A carrier (FAT_CLIENTE flagged TRANSPORTADORA) with the pick-up time of the towns it
    /// serves and its delivery town, for choosing the carrier of a parts order.
    /// </summary>
    public class SelecaoTransportadora
    {
        public long Cliente { get; set; }
        public string Nome { get; set; }
        public string HorarioColeta { get; set; }
        public string MunicipioEntrega { get; set; }
        public string UfEntrega { get; set; }
    }
}
