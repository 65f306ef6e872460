namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Options of the pre-reservation screen's selectors (value and caption); the lists start
    /// empty, for VeiPreReservaModulo.InicializaTelaPreReserva fills them.
    /// </summary>
    public class InializaTelaPreReservaModel
    {
        public List<CamposSelectorModel> ListaSituacao { get; set; } = new List<CamposSelectorModel>();
        public List<CamposSelectorModel> ListaTipoPgto { get; set; } = new List<CamposSelectorModel>();
        public List<CamposSelectorModel> ListaEstadoVeiculo { get; set; } = new List<CamposSelectorModel>();
        public List<CamposSelectorModel> ListaTipo { get; set; } = new List<CamposSelectorModel>();
    }
}
