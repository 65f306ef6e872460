namespace MelveLin.DTO.Models.Oficina
{
    public class InicializaDmsOficinaResponse
    {
        public ControleAbasDmsOficina ControleTabs { get; set; }
        public string ActiveRoute { get; set; }
    }
}
