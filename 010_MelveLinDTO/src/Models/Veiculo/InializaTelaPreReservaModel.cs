namespace MelveLin.DTO.Models.Veiculo
{
    public class InializaTelaPreReservaModel
    {
        public List<string> ListaSituacao { get; set; }
        public List<string> ListaTipoPgto { get; set; }
        public List<string> ListaEstadoVeiculo { get; set; }
        public List<string> ListaTipo { get; set; }
    }
}
