namespace MelveLin.DTO.Models.Faturamento
{
    public class InicializaDropDownModel
    {
        public List<string> ListaTipoChavePix { get; set; }
        public List<string> ListaTipoConta { get; set; }
    }
}
